/*
 * Maps a GatherContent field onto the keys of the Sitefinity field's Choices for "Choices" and
 * "MultipleChoice" fields. It uses the field's selected options, or its single Value when there
 * are none. Each cleaned label is compared with every choice's Value, and the matching Key is
 * returned. Labels with no matching choice are dropped silently, so the result may be empty.
 */
using GatherContentConnector.Interfaces;
using GatherContentConnector.Web.Services.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GatherContentConnector.Impl.PropertyTransformers
{
    public class ChoicesTransformer : IGCPropertyTransformer
    {
        public string[] SitefinityTypes => new string[] { "Choices", "MultipleChoice" };

        public virtual object[] Transform(GatherContent.API.Models.Item gcItem, string gcFieldName, ContentTypeField sfPropertyTypeInfo)
        {
            List<object> value = new List<object>();

            var gcProperty = gcItem.Config
                .FirstOrDefault(tab => tab.Elements
                    .Any(elmt => elmt.Name == gcFieldName))
                .Elements.FirstOrDefault(elmt => elmt.Name == gcFieldName);

            string choiceVal = null;

            // A non-null but empty options array falls through to the Value branch.
            if (gcProperty.Options != null && gcProperty.Options.Length > 0)
            {
                // GC has different classes for checkboxes (Options - when more than one option can be selected) and for dropdowns (Value)
                var values = gcProperty.Options.Where(o => o.Selected == true).ToList();

                // Each selected option adds at most one key, so two options that clean up to the
                // same label add the same key twice.
                values.ForEach(o => {
                    // The match is exact and case-sensitive after zero-width spaces and HTML are
                    // removed; the first matching choice wins.
                    choiceVal = sfPropertyTypeInfo.Choices.Where(c => c.Value == Utilities.StripHtmlFromString(this.SanitizeString(o.Label))).Select(c => c.Key).FirstOrDefault();
                    if (choiceVal != null)
                    {
                        value.Add(choiceVal);
                    }
                });
            }
            else
            {
                choiceVal = sfPropertyTypeInfo.Choices.Where(c => c.Value == Utilities.StripHtmlFromString(this.SanitizeString(gcProperty.Value))).Select(c => c.Key).FirstOrDefault();
                if (choiceVal != null)
                {
                    value.Add(choiceVal);
                }
            }

            return value.ToArray();
        }
    }
}
