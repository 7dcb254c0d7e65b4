using GatherContentConnector.Interfaces;
using GatherContentConnector.Web.Services.Model;
using System.Linq;
using System;
using System.Net;
using Telerik.Sitefinity.Model;

namespace GatherContentConnector.Impl.PropertyTransformers
{
    /// <summary>
    /// Transforms a GatherContent field into the plain text of a Sitefinity short text field.
    /// </summary>
    public class ShortTextTransformer : IGCPropertyTransformer
    {
        /// <summary>
        /// Gets the Sitefinity field types this transformer is for.
        /// </summary>
        public string[] SitefinityTypes => new string[] { "ShortText" };

        /// <summary>
        /// Gets the text of the GatherContent field without its HTML markup.
        /// </summary>
        /// <param name="gcItem">The GatherContent item.</param>
        /// <param name="gcFieldName">The name of the GatherContent field.</param>
        /// <param name="sfPropertyTypeInfo">The Sitefinity field.</param>
        /// <returns>The text, as <see cref="Lstring"/> for a localizable field.</returns>
        public virtual object[] Transform(GatherContent.API.Models.Item gcItem, string gcFieldName, ContentTypeField sfPropertyTypeInfo)
        {
            var gcTabContainingField = gcItem.Config.FirstOrDefault(tab => tab.Elements.Any(elmt => elmt.Name == gcFieldName));
            if (gcTabContainingField == null)
            {
                throw new InvalidOperationException(string.Format("Cannot find a field with name '{0}'.", gcFieldName));
            }

            string stringVal = gcTabContainingField.Elements.FirstOrDefault(elmt => elmt.Name == gcFieldName).Value ?? string.Empty;
            stringVal = WebUtility.HtmlDecode(Utilities.StripHtmlFromString(this.SanitizeString(stringVal)));

            if (sfPropertyTypeInfo.ClrType == (typeof(Lstring).FullName) || sfPropertyTypeInfo.IsLocalizable)
            {
                return new object[] { new Lstring(stringVal) };
            }

            return new object[] { stringVal };
        }
    }
}
