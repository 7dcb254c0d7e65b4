/*
 * Returns the field's text for "LongText" fields in a one-element array. The element is an Lstring
 * when the Sitefinity field is localizable or declared as Lstring, otherwise a plain string.
 * Unlike the other transformers, it throws InvalidOperationException when no tab contains the
 * field.
 */
using GatherContentConnector.Interfaces;
using GatherContentConnector.Web.Services.Model;
using System.Linq;
using System;
using Telerik.Sitefinity.Model;

namespace GatherContentConnector.Impl.PropertyTransformers
{
    public class LongTextTransformer : IGCPropertyTransformer
    {
        public string[] SitefinityTypes => new string[] { "LongText" };

        public virtual object[] Transform(GatherContent.API.Models.Item gcItem, string gcFieldName, ContentTypeField sfPropertyTypeInfo)
        {
            var gcTabContainingField = gcItem.Config.FirstOrDefault(tab => tab.Elements.Any(elmt => elmt.Name == gcFieldName));
            if (gcTabContainingField == null)
            {
                throw new InvalidOperationException(string.Format("Cannot find a field with name '{0}'.", gcFieldName));
            }

            // A null Value becomes an empty string, so exactly one element is always returned;
            // HTML is kept, and only zero-width spaces are removed.
            string stringVal = gcTabContainingField.Elements.FirstOrDefault(elmt => elmt.Name == gcFieldName).Value ?? string.Empty;
            stringVal = this.SanitizeString(stringVal);

            // Either condition alone is enough to wrap the text.
            if (sfPropertyTypeInfo.ClrType == (typeof(Lstring).FullName) || sfPropertyTypeInfo.IsLocalizable)
            {
                return new object[] { new Lstring(stringVal) };
            }

            return new object[] { stringVal };
        }
    }
}
