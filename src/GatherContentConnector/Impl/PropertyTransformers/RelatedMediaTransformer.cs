namespace GatherContentConnector.Impl.PropertyTransformers
{
    /// <summary>
    /// Uploads the GatherContent files of a field into the Sitefinity media libraries, to relate them to the imported item:
    /// the work of <see cref="PageMediaTransformer"/>, registered for related media fields.
    /// </summary>
    internal class RelatedMediaTransformer : PageMediaTransformer
    {
    }
}
