/*
 * Converts a GatherContent field into a one-element bool array for Sitefinity "YesNo" fields. It
 * reads either the field's option list or its text value. Text is cleaned with SanitizeString
 * before parsing.
 */
using GatherContentConnector.Interfaces;
using GatherContentConnector.Web.Services.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GatherContentConnector.Impl.PropertyTransformers
{
    public class BooleanTransformer : IGCPropertyTransformer
    {
        /// <summary>
        /// Names the Sitefinity field type this transformer serves; a new array is built on every
        /// read.
        /// </summary>
        public string[] SitefinityTypes => new string[] { "YesNo" };

        public virtual object[] Transform(GatherContent.API.Models.Item gcItem, string gcFieldName, ContentTypeField sfPropertyTypeInfo)
        {
            List<object> transformedValue = new List<object>();

            // Takes the first tab holding an element named gcFieldName, then the first element
            // with that name in it, so any later element with the same name is ignored.
            var gcProperty = gcItem.Config
                .FirstOrDefault(tab => tab.Elements
                    .Any(elmt => elmt.Name == gcFieldName))
                .Elements.FirstOrDefault(elmt => elmt.Name == gcFieldName);

            // Options take precedence over Value: one or more selected options give true and none
            // gives false, whatever the option labels say.
            if (gcProperty.Options != null)
            {
                var selectedValue = gcProperty.Options.Where(o => o.Selected == true).FirstOrDefault();

                if (selectedValue != null)
                {
                    transformedValue.Add(true);
                }
                else
                {
                    transformedValue.Add(false);
                }
            }
            else if (gcProperty.Value != null)
            {
                bool boolValue;
                // Zero-width spaces are removed, then the text goes through
                // Utilities.StripHtmlFromString before parsing; Boolean.TryParse accepts only
                // "true" or "false" in any case, so "yes" or "1" throws.
                string stringVal = this.SanitizeString(gcProperty.Value);

                if (Boolean.TryParse(Utilities.StripHtmlFromString(stringVal), out boolValue))
                {
                    transformedValue.Add(boolValue);
                }
                else
                {
                    throw new ArgumentException(string.Format("GC field '{0}' contains invalid boolean value and cannot be set to the '{1}' sitefinity field", gcFieldName, sfPropertyTypeInfo.FriendlyName));
                }
            }

            // With no options and a null Value, the array is empty.
            return transformedValue.ToArray();
        }
    }
}
