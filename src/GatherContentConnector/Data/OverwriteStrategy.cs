/*
 * Defines five named strategy values; None, listed first, is the zero default.
 */
namespace GatherContentConnector.Data
{
    public enum OverwriteStrategy
    {
        None,
        Skip,
        Overwrite,
        FillEmptyFields,
        StoreInHive
    }
}
