/*
 * Converts a GatherContent field into a single decimal for Sitefinity "Number" or "Currency"
 * fields. Transform finds the named element in the item's tabs, then takes its text value or else
 * the label of its first selected option. The text is sanitized, stripped of HTML and parsed as a
 * decimal. It returns an empty array when there is no text, a one-element array when the number
 * parses and fits the field's decimal places, and throws otherwise.
 */
using GatherContentConnector.Interfaces;
using GatherContentConnector.Web.Services.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GatherContentConnector.Impl.PropertyTransformers
{
    public class NumberTransformer : IGCPropertyTransformer
    {
        public string[] SitefinityTypes => new string[] { "Number", "Currency" };

        public virtual object[] Transform(GatherContent.API.Models.Item gcItem, string gcFieldName, ContentTypeField sfPropertyTypeInfo)
        {
            var transformedValue = new List<object>();

            // Picks the first tab that has an element with this name, then that element within the
            // tab.
            var gcProperty = gcItem.Config
                .FirstOrDefault(tab => tab.Elements
                    .Any(elmt => elmt.Name == gcFieldName))
                .Elements.FirstOrDefault(elmt => elmt.Name == gcFieldName);

            string numberValue = null;

            // A direct value wins over options, so selected options are read only for elements
            // without one.
            if (gcProperty.Value != null)
            {
                numberValue = gcProperty.Value;
            }
            else if (gcProperty.Options != null)
            {
                numberValue = gcProperty.Options.Where(o => o.Selected == true).Select(o => o.Label).FirstOrDefault();
            }

            if (!string.IsNullOrEmpty(numberValue))
            {
                numberValue = this.SanitizeString(numberValue);
                decimal parsedValue;

                // NumberStyles.Any with the invariant culture reads '.' as the decimal point and
                // ',' as a group separator, so "1,234.5" parses as 1234.5.
                if (decimal.TryParse(Utilities.StripHtmlFromString(numberValue), NumberStyles.Any, CultureInfo.InvariantCulture, out parsedValue))
                {
                    // The invariant string keeps the decimal's scale, so with DecimalPlacesCount
                    // 2, "12.345" splits into "12" and "345" and throws, and "1.500" also throws
                    // because its trailing zeros count.
                    var numberParts = parsedValue.ToString(CultureInfo.InvariantCulture).Split('.');

                    if (numberParts.Length > 1 && numberParts[1].Length > sfPropertyTypeInfo.DecimalPlacesCount)
                    {
                        throw new ArgumentException(
                            string.Format("GC field '{0}' contains number with more decimal places than allowed in the '{1}' sitefinity field", gcFieldName, sfPropertyTypeInfo.FriendlyName));
                    }

                    transformedValue.Add(parsedValue);
                }
                else
                {
                    throw new ArgumentException(string.Format("GC field '{0}' contains invalid number value and cannot be set to the '{1}' sitefinity field", gcFieldName, sfPropertyTypeInfo.FriendlyName));
                }
            }

            return transformedValue.ToArray();
        }
    }
}
