/*
 * Resolves GatherContent labels to Sitefinity taxa for "Classification" fields, creating any taxon
 * that does not exist yet. It loads the target taxonomy, collects either the field's Value or its
 * selected option labels, and looks each one up by title. The Taxon objects it finds or creates
 * are returned. Creating taxa is a side effect: each new taxon is saved at once, so it persists
 * even if the caller later fails.
 */
using GatherContentConnector.Interfaces;
using GatherContentConnector.Web.Services.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.Taxonomies;
using Telerik.Sitefinity.Taxonomies.Model;

namespace GatherContentConnector.Impl.PropertyTransformers
{
    public class ClassificationTransformer : IGCPropertyTransformer
    {
        public string[] SitefinityTypes => new string[] { "Classification" };

        public virtual object[] Transform(GatherContent.API.Models.Item gcItem, string gcFieldName, ContentTypeField sfPropertyTypeInfo)
        {
            TaxonomyManager taxMngr = TaxonomyManager.GetManager();
            Taxonomy taxonomy = null;

            // In multisite mode the taxonomy id is resolved for the current site.
            if (SystemManager.CurrentContext.IsMultisiteMode)
            {
                var siteId = (Guid?)SystemManager.CurrentContext.CurrentSite.Id;
                taxonomy = taxMngr.GetSiteTaxonomy<Taxonomy>(sfPropertyTypeInfo.TaxonomyId, siteId);
            }
            else
            {
                taxonomy = taxMngr.GetTaxonomy<Taxonomy>(sfPropertyTypeInfo.TaxonomyId);
            }


            List<object> value = new List<object>();

            var gcProperty = gcItem.Config
                .FirstOrDefault(tab => tab.Elements
                    .Any(elmt => elmt.Name == gcFieldName))
                .Elements.FirstOrDefault(elmt => elmt.Name == gcFieldName);

            var classifications = new List<string>();

            // A non-empty Value wins over Options; selected option labels are used only when Value
            // is null or empty, so a single-value field yields at most one taxon.
            if (!string.IsNullOrEmpty(gcProperty.Value))
            {
                classifications.Add(Utilities.StripHtmlFromString(gcProperty.Value));
            }
            else if (gcProperty.Options != null)
            {
                classifications.AddRange(gcProperty.Options.Where(o => o.Selected == true).Select(o => Utilities.StripHtmlFromString(o.Label)).ToList());
            }

            classifications.ForEach(val => {
                val = this.SanitizeString(val);

                // The title match ignores case and surrounding whitespace, so " News " finds a
                // taxon titled "news"; the first match wins.
                Taxon taxon = taxonomy.Taxa.Where(t => t.GetString("Title").Trim().ToLower() == val.Trim().ToLower()).FirstOrDefault();
                if (taxon == null)
                {
                    // Create a new Taxon
                    if (sfPropertyTypeInfo.ClrType == typeof(FlatTaxonomy).FullName)
                    {
                        taxon = taxMngr.CreateTaxon<FlatTaxon>();
                    }
                    else if (sfPropertyTypeInfo.ClrType == typeof(HierarchicalTaxonomy).FullName)
                    {
                        taxon = taxMngr.CreateTaxon<HierarchicalTaxon>();
                    }

                    taxon.Taxonomy = taxonomy;
                    // Lowercases the label and replaces each run of characters outside word
                    // characters and -!$'()=@ with one hyphen, so "Big News & Events" becomes
                    // "big-news-events"; Title keeps the original casing.
                    taxon.Name = Regex.Replace(val.ToLower(), @"[^\w\-\!\$\'\(\)\=\@\d_]+", "-");
                    taxon.UrlName = taxon.Name;
                    taxon.Title = val;
                    taxonomy.Taxa.Add(taxon);

                    // Saved before the next label is looked up, and the taxon is already in
                    // taxonomy.Taxa, so a repeated label matches it instead of creating another.
                    taxMngr.SaveChanges();
                }

                value.Add(taxon);
            });

            return value.ToArray();
        }
    }
}
