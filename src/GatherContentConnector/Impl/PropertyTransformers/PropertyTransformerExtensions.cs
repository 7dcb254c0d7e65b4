/*
 * Adds SanitizeString to every IGCPropertyTransformer. It removes each zero-width space from text
 * before the transformers strip HTML or compare values.
 */
using GatherContentConnector.Interfaces;
using System.Linq;

namespace GatherContentConnector.Impl.PropertyTransformers
{
    public static class PropertyTransformerExtensions
    {
        // this is unicode symbol for space character between words
        public const int ZERO_WIDTH_SPACE = 8203;

        public static string SanitizeString(this IGCPropertyTransformer transformer, string value)
        {
            var specialChars = new char[] { (char)ZERO_WIDTH_SPACE };
            // Every occurrence is removed, not just leading or trailing ones; value must be
            // non-null.
            specialChars.ToList().ForEach(ch => { value = value.Replace(ch.ToString(), string.Empty); });

            return value;
        }
    }
}
