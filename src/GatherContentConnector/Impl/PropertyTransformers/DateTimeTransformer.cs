/*
 * Parses a GatherContent field into one UTC DateTime for Sitefinity "DateTime" and "DateAndTime"
 * fields. The format comes from GatherContentConfig.DateTimeFormat. The text is taken from Value,
 * or from the first selected option's label when Value is null. Missing or empty text gives an
 * empty array, and text that does not match the format throws.
 */
using GatherContentConnector.Configuration;
using GatherContentConnector.Interfaces;
using GatherContentConnector.Web.Services.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telerik.Sitefinity.Configuration;

namespace GatherContentConnector.Impl.PropertyTransformers
{
    public class DateTimeTransformer : IGCPropertyTransformer
    {
        public string[] SitefinityTypes => new string[] { "DateTime", "DateAndTime" };

        public virtual object[] Transform(GatherContent.API.Models.Item gcItem, string gcFieldName, ContentTypeField sfPropertyTypeInfo)
        {
            List<object> transformedValue = new List<object>();

            var gcProperty = gcItem.Config
                .FirstOrDefault(tab => tab.Elements
                    .Any(elmt => elmt.Name == gcFieldName))
                .Elements.FirstOrDefault(elmt => elmt.Name == gcFieldName);

            string dateValue = null;

            // An empty-string Value is still taken here, so Options are not consulted and the
            // result is empty.
            if (gcProperty.Value != null)
            {
                dateValue = gcProperty.Value;
            }
            else if (gcProperty.Options != null)
            {
                dateValue = gcProperty.Options.Where(o => o.Selected == true).Select(o => o.Label).FirstOrDefault();
            }

            if (!string.IsNullOrEmpty(dateValue))
            {
                dateValue = this.SanitizeString(dateValue);
                // The format is read from configuration on every call, and the cleaned text must
                // match it exactly under the invariant culture.
                var formatString = Config.Get<GatherContentConfig>().DateTimeFormat;
                DateTime dateTimeValue;

                // DateTimeStyles.None leaves the parsed Kind as Unspecified, so ToUniversalTime
                // treats the value as server local time and shifts it by the local offset.
                if (DateTime.TryParseExact(Utilities.StripHtmlFromString(dateValue), formatString, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeValue))
                {
                    transformedValue.Add(dateTimeValue.ToUniversalTime());
                }
                else
                {
                    throw new ArgumentException(string.Format("GC field '{0}' contains invalid DateTime value and cannot be set to the '{1}' sitefinity field", gcFieldName, sfPropertyTypeInfo.FriendlyName));
                }
            }

            return transformedValue.ToArray();
        }
    }
}
