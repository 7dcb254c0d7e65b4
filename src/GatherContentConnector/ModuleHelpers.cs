/*
 * Seeds the GatherContent connector's configuration section for module version 1.3.0.0. It
 * registers importer types, maps field-type names to property transformer type names, and writes
 * per-importer field metadata: section, label, order, hidden flag and an optional hint.
 * UpgradeModuleVersionTo1_3_0_0 drives the work: it loads the section once through ConfigManager,
 * passes that same cfg object to every helper, and saves after each of its three groups. The
 * add-if-missing helpers leave existing entries alone, while EnsurePropertyMappingReplace
 * overwrites them, so rerunning the upgrade keeps importer and transformer entries as found but
 * resets the listed field metadata. The metadata step needs the importer entries to exist first,
 * because each per-type method indexes cfg.ImporterMappings directly.
 */
using System;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;
using GatherContentConnector.Configuration;
using GatherContentConnector.Impl.Importers;
using GatherContentConnector.Impl.PropertyTransformers;
using GatherContentConnector.Versions;

namespace GatherContentConnector
{
    /// <summary>
    /// Holds no state of its own: each method works only on the config objects passed in or, for
    /// the upgrade method, loaded inside it.
    /// </summary>
    public class ModuleHelpers
    {
        /// <summary>
        /// Adds an importer mapping keyed by the full type name only when that key is absent, so an
        /// existing mapping and its FieldInformation stay untouched. The new element is constructed
        /// with the collection it joins.
        /// </summary>
        public void EnsureImporterMapping(string importerFullTypeName, GatherContentConfig cfg)
        {
            if (!cfg.ImporterMappings.ContainsKey(importerFullTypeName))
            {
                cfg.ImporterMappings.Add(new GatherContentImporterMapping(cfg.ImporterMappings) { ImporterTypeName = importerFullTypeName } );
            }
        }

        /// <summary>
        /// Add-if-missing field metadata keyed by sitefinityFieldKey. When the key is already
        /// present, the old category, label, ordinal and hidden flag stay even if the arguments
        /// differ. additionalFieldInfoMessage defaults to an empty string, and the caller shown
        /// passes importerMapping.FieldInformation as the target dictionary.
        /// </summary>
        public void EnsurePropertyMapping(string sitefinityFieldKey, string fieldSection, string friendlyName, int ordinalPosition, bool hideField, GatherContentConfig cfg, ConfigElementDictionary<string, ImporterFieldAdditionalInformationElement> fieldsMetadataSource, string additionalFieldInfoMessage = "")
        {
            if (!fieldsMetadataSource.ContainsKey(sitefinityFieldKey))
            {
                fieldsMetadataSource.Add(new ImporterFieldAdditionalInformationElement(fieldsMetadataSource) { SitefinityFieldId = sitefinityFieldKey, Category = fieldSection, FriendlyName = friendlyName, OrdinalPosition = ordinalPosition, HideField = hideField, AdditionalFieldInfoMessage = additionalFieldInfoMessage });
            }
        }

        /// <summary>
        /// Overwriting variant: any entry for the key is removed first, then a fresh element is
        /// added with the given values, so edits to that field's metadata are lost. Example: if
        /// Title sat at ordinal 5 under some other section, a call with "1. General" and 1 leaves
        /// it at ordinal 1 in "1. General".
        /// </summary>
        public void EnsurePropertyMappingReplace(string sitefinityFieldKey, string fieldSection, string friendlyName, int ordinalPosition, bool hideField, GatherContentConfig cfg, ConfigElementDictionary<string, ImporterFieldAdditionalInformationElement> fieldsMetadataSource, string additionalFieldInfoMessage = "")
        {
            if (fieldsMetadataSource.ContainsKey(sitefinityFieldKey))
            {
                fieldsMetadataSource.Remove(sitefinityFieldKey);
            }

            // After the removal above this check is expected to pass; it only guards against
            // adding a duplicate key.
            if (!fieldsMetadataSource.ContainsKey(sitefinityFieldKey))
            {
                fieldsMetadataSource.Add(new ImporterFieldAdditionalInformationElement(fieldsMetadataSource) { SitefinityFieldId = sitefinityFieldKey, Category = fieldSection, FriendlyName = friendlyName, OrdinalPosition = ordinalPosition, HideField = hideField, AdditionalFieldInfoMessage = additionalFieldInfoMessage });
            }
        }

        /// <summary>
        /// Maps a property type name to its transformer's full type name, adding only when the name
        /// is absent. An existing mapping for a name is never replaced, and several names may point
        /// at the same transformer type.
        /// </summary>
        public void EnsurePropertyTransformer(string name, string type, GatherContentConfig cfg)
        {
            if (!cfg.PropertyTransformerMappings.ContainsKey(name))
            {
                cfg.PropertyTransformerMappings.Add(new GatherContentPropertyTransformerMapping(cfg.PropertyTransformerMappings) { SitefinityPropertyType = name, PropertyTypeName = type });
            }
        }

        /// <summary>
        /// Adds Category at ordinal 1 and Tags at ordinal 2 in "2. Categories and Tags". Because
        /// this uses the add-if-missing helper, these two entries keep earlier values on reruns,
        /// unlike the fields the type-specific methods replace.
        /// </summary>
        public void AddStandardCategoriesAndTagsSection(GatherContentConfig cfg, GatherContentImporterMapping importerMapping)
        {
            EnsurePropertyMapping("Category", "2. Categories and Tags", "Category", 1, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMapping("Tags", "2. Categories and Tags", "Tags", 2, false, cfg, importerMapping.FieldInformation);
        }

        public void UpgradeModuleVersionTo1_3_0_0(SiteInitializer initializer)
        {
            // One section instance is loaded and shared by all later steps, so each SaveSection
            // writes everything accumulated in it so far.
            var configManager = ConfigManager.GetManager();
            var cfg = configManager.GetSection<GatherContentConfig>();

            // Importer entries must exist before the metadata methods run, since those index
            // cfg.ImporterMappings by these same full type names. DynamicContentImporter,
            // ListImporter and ListItemImporter get an entry here but no field metadata from this
            // method.
            EnsureImporterMapping(typeof(DynamicContentImporter).FullName, cfg);
            EnsureImporterMapping(typeof(EventImporter).FullName, cfg);
            EnsureImporterMapping(typeof(NewsItemImporter).FullName, cfg);
            EnsureImporterMapping(typeof(PageImporter).FullName, cfg);
            EnsureImporterMapping(typeof(BlogPostImporter).FullName, cfg);
            EnsureImporterMapping(typeof(SharedContentBlockImporter).FullName, cfg);
            EnsureImporterMapping(typeof(ListImporter).FullName, cfg);
            EnsureImporterMapping(typeof(ListItemImporter).FullName, cfg);

            // Persists the importer entries before any transformer mappings are added.
            configManager.SaveSection(cfg);

            // Some transformers serve several names: Choices and MultipleChoice share
            // ChoicesTransformer, Number and Currency share NumberTransformer, and DateAndTime and
            // DateTime share DateTimeTransformer.
            EnsurePropertyTransformer("LongText", typeof(LongTextTransformer).FullName, cfg);
            EnsurePropertyTransformer("ShortText", typeof(ShortTextTransformer).FullName, cfg);
            EnsurePropertyTransformer("RelatedMedia", typeof(RelatedMediaTransformer).FullName, cfg);
            EnsurePropertyTransformer("Classification", typeof(ClassificationTransformer).FullName, cfg);
            EnsurePropertyTransformer("Choices", typeof(ChoicesTransformer).FullName, cfg);
            EnsurePropertyTransformer("MultipleChoice", typeof(ChoicesTransformer).FullName, cfg);
            EnsurePropertyTransformer("Number", typeof(NumberTransformer).FullName, cfg);
            EnsurePropertyTransformer("Currency", typeof(NumberTransformer).FullName, cfg);
            EnsurePropertyTransformer("YesNo", typeof(BooleanTransformer).FullName, cfg);
            EnsurePropertyTransformer("DateAndTime", typeof(DateTimeTransformer).FullName, cfg);
            EnsurePropertyTransformer("DateTime", typeof(DateTimeTransformer).FullName, cfg);
            // CLR full type names are keys too: System.String, System.DateTime and System.Boolean
            // map to the long-text, date-time and boolean transformers.
            EnsurePropertyTransformer(typeof(String).FullName, typeof(LongTextTransformer).FullName, cfg);
            EnsurePropertyTransformer(typeof(DateTime).FullName, typeof(DateTimeTransformer).FullName, cfg);
            EnsurePropertyTransformer(typeof(Boolean).FullName, typeof(BooleanTransformer).FullName, cfg);

            configManager.SaveSection(cfg);

            // These calls replace each listed field's metadata, so rerunning the upgrade resets
            // labels, sections, order and visibility for news items, events, blog posts, shared
            // content blocks and pages.
            EnsureNewsTypeMetadataVersion1_3_0_0(cfg);
            EnsureEventsMetadataVersion1_3_0_0(cfg);
            EnsureBlogPostMetadataVersion1_3_0_0(cfg);
            EnsureSharedContentPostMetadataVersion1_3_0_0(cfg);
            EnsurePagesTypeMetadataVersion1_3_0_0(cfg);

            configManager.SaveSection(cfg);
        }

        /// <summary>
        /// News ordinals restart in each section: General 1-4, Additional Info 1-3 and Categories
        /// and Tags 1-2. Both hidden entries carry ordinal 1 with hideField true.
        /// </summary>
        private void EnsureNewsTypeMetadataVersion1_3_0_0(GatherContentConfig cfg)
        {
            var importerMapping = cfg.ImporterMappings[typeof(NewsItemImporter).FullName];

            EnsurePropertyMappingReplace("Title", "1. General", "Title", 1, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Content", "1. General", "Content", 2, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Summary", "1. General", "Summary", 3, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("UrlName", "1. General", "Url", 4, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Author", "3. Additional Info", "Author", 1, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("SourceSite", "3. Additional Info", "Source site", 2, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("SourceName", "3. Additional Info", "Source name", 3, false, cfg, importerMapping.FieldInformation);

            // Ordinals are passed explicitly, so placing this call between the visible and hidden
            // fields does not change any stored ordinal.
            this.AddStandardCategoriesAndTagsSection(cfg, importerMapping);

            EnsurePropertyMappingReplace("ItemDefaultUrl", "Hidden", "ItemDefaultUrl", 1, true, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Description", "Hidden", "Description", 1, true, cfg, importerMapping.FieldInformation);
        }

        /// <summary>
        /// Event ordinals run from 1 to 23 across General, Location, Contact Information and
        /// Hidden, while the category and tag entries added in the middle keep their own 1 and 2.
        /// </summary>
        private void EnsureEventsMetadataVersion1_3_0_0(GatherContentConfig cfg)
        {
            var importerMapping = cfg.ImporterMappings[typeof(EventImporter).FullName];

            EnsurePropertyMappingReplace("Title", "1. General", "Title", 1, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Content", "1. General", "Content", 2, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Summary", "1. General", "Summary", 3, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("TimeZoneId", "1. General", "Time Zone", 4, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("AllDayEvent", "1. General", "All Day", 5, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("RecurrenceExpression", "1. General", "Repeat Event", 6, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("EventStart", "1. General", "Event Start", 7, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("EventEnd", "1. General", "Event End", 8, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("UrlName", "1. General", "Url", 9, false, cfg, importerMapping.FieldInformation);
            this.AddStandardCategoriesAndTagsSection(cfg, importerMapping);
            EnsurePropertyMappingReplace("Country", "3. Location", "Country", 11, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("State", "3. Location", "State", 12, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("City", "3. Location", "City", 13, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Street", "3. Location", "Street", 14, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Location", "3. Location", "Location", 15, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("ContactEmail", "4. Contact Information", "Contact Email", 16, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("ContactWeb", "4. Contact Information", "Contact Website", 17, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("ContactName", "4. Contact Information", "Contact Name", 18, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("ContactCell", "4. Contact Information", "Contact Cell", 19, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("ContactPhone", "4. Contact Information", "Contact Phone", 20, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Description", "Hidden", "Description", 21, true, cfg, importerMapping.FieldInformation);
            // The field id and label come from ConstantsVersion1_3_0_0, so the stored key is
            // whatever EventFieldIdentifiers.ITEM_DEFAULT_URL_FIELD holds.
            EnsurePropertyMappingReplace(ConstantsVersion1_3_0_0.EventFieldIdentifiers.ITEM_DEFAULT_URL_FIELD, "Hidden", ConstantsVersion1_3_0_0.EventFriendlyNames.ITEM_DEFAULT_URL, 22, true, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("IsRecurrent", "Hidden", "IsRecurrentEvent", 23, true, cfg, importerMapping.FieldInformation);
        }

        /// <summary>
        /// Blog posts get four visible General fields, two hidden ones at ordinals 5 and 6, and
        /// then the standard category and tag entries.
        /// </summary>
        private void EnsureBlogPostMetadataVersion1_3_0_0(GatherContentConfig cfg)
        {
            var importerMapping = cfg.ImporterMappings[typeof(BlogPostImporter).FullName];

            EnsurePropertyMappingReplace("Title", "1. General", "Title", 1, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Content", "1. General", "Content", 2, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Summary", "1. General", "Summary", 3, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("UrlName", "1. General", "Url", 4, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Description", "Hidden", "Description", 5, true, cfg, importerMapping.FieldInformation);
            // The same field identifier constant serves as both the key and the friendly name.
            EnsurePropertyMappingReplace(ConstantsVersion1_3_0_0.BlogPostFieldIdentifiers.ITEM_DEFAULT_URL_FIELD, "Hidden", ConstantsVersion1_3_0_0.BlogPostFieldIdentifiers.ITEM_DEFAULT_URL_FIELD, 6, true, cfg, importerMapping.FieldInformation);
            this.AddStandardCategoriesAndTagsSection(cfg, importerMapping);
        }

        /// <summary>
        /// Only Title and Content are visible general fields for shared content blocks. Author,
        /// Description, Name and UrlName are stored as hidden, each with ordinal 2.
        /// </summary>
        private void EnsureSharedContentPostMetadataVersion1_3_0_0(GatherContentConfig cfg)
        {
            var importerMapping = cfg.ImporterMappings[typeof(SharedContentBlockImporter).FullName];

            EnsurePropertyMappingReplace("Title", "1. General", "Title", 1, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Content", "1. General", "Content", 2, false, cfg, importerMapping.FieldInformation);
            this.AddStandardCategoriesAndTagsSection(cfg, importerMapping);

            EnsurePropertyMappingReplace("Author", "Hidden", "Author", 2, true, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Description", "Hidden", "Description", 2, true, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("Name", "Hidden", "Name", 2, true, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("UrlName", "Hidden", "Url", 2, true, cfg, importerMapping.FieldInformation);
        }

        /// <summary>
        /// Page keys carry a PageNode or PageData prefix, and the sections "1. Page Node" and "2.
        /// Page Data" each number their fields from 1.
        /// </summary>
        private void EnsurePagesTypeMetadataVersion1_3_0_0(GatherContentConfig cfg)
        {
            var importerMapping = cfg.ImporterMappings[typeof(PageImporter).FullName];

            // The optional last argument is stored as AdditionalFieldInfoMessage; calls without it
            // store the empty default.
            EnsurePropertyMappingReplace("PageNode.Title", "1. Page Node", "Title", 1, false, cfg, importerMapping.FieldInformation, "Note that in Sitefinity Page Editor this field is labeled as \"Name\"");
            EnsurePropertyMappingReplace("PageNode.UrlName", "1. Page Node", "Url", 2, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("PageNode.RedirectUrl", "1. Page Node", "Redirect Url", 3, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("PageNode.EnableDefaultCanonicalUrl", "1. Page Node", "Enable Default Canonical Url", 4, false, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("PageData.Description", "2. Page Data", "Description", 1, false, cfg, importerMapping.FieldInformation, "Less than 150 characters are recommended.");
            EnsurePropertyMappingReplace("PageData.Keywords", "2. Page Data", "Keywords", 2, false, cfg, importerMapping.FieldInformation, "Separate keywords with comma. Example: music, guitar, song");
            EnsurePropertyMappingReplace("PageData.HtmlTitle", "2. Page Data", "SEO Title", 3, false, cfg, importerMapping.FieldInformation, "Note that in Sitefinity Page Editor this field is labeled as \"Title for search engines\"");
            // The hidden page node fields take ordinals 1 to 3, with hideField true.
            EnsurePropertyMappingReplace("PageNode.Description", "Hidden", "Description", 1, true, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("PageNode.ApplicationName", "Hidden", "Application Name", 2, true, cfg, importerMapping.FieldInformation);
            EnsurePropertyMappingReplace("PageNode.Name", "Hidden", "Name", 3, true, cfg, importerMapping.FieldInformation);
        }
    }
}
