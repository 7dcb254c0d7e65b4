/*
 * Declares the Sitefinity localization resource class that holds the labels, titles and field
 * descriptions used by the GatherContent connector module. Each public property pairs a
 * ResourceEntry attribute with a getter. The attribute declares the key, the default English
 * Value, a Description and a last-modified stamp, and the getter reads that same key back through
 * the base Resource string indexer. The class-level ObjectInfo attribute points its Title and
 * Description at two keys declared here, so those entries and that attribute must stay in step.
 * Instances are created with no arguments or with a ResourceDataProvider passed to the base class.
 */
using Telerik.Sitefinity.Localization;
using Telerik.Sitefinity.Localization.Data;

namespace GatherContentConnector
{
    /// <summary>
    /// Localizable strings for the <see cref="GatherContentResources"/> resource class.
    /// </summary>
    [ObjectInfo("GatherContentResources", ResourceClassId = "GatherContentResources", Title = "GatherContentResourcesTitlePlural", Description = "GatherContentResourcesDescription")]
    public class GatherContentResources : Resource
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="GatherContentResources"/> class.
        /// </summary>
        public GatherContentResources()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GatherContentResources"/> class.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        public GatherContentResources(ResourceDataProvider dataProvider)
            : base(dataProvider)
        { }
        #endregion

        // 
        // class localizable elements
        //  
        [ResourceEntry("GatherContentResourcesTitle",
            Value = "GatherContent module labels",
            Description = "The title of this class.",
            LastModified = "2016/05/31")]
        public string GatherContentResourcesTitle
        {
            // Like every getter in this class, it keeps no cached copy and has no fallback of its
            // own, so each read goes straight through the base indexer.
            get
            {
                // The literal here must equal the key in the ResourceEntry attribute above. If the
                // two drift apart, the property reads a different entry from the one whose default
                // Value was declared, and nothing in this class would catch the mismatch.
                return this["GatherContentResourcesTitle"];
            }
        }

        /// <summary>
        /// The class-level ObjectInfo attribute names this key as its Title, so renaming the key
        /// means changing that Title argument too. Its Value is word for word the same as the
        /// singular title entry, "GatherContent module labels", so both properties return the same
        /// default text.
        /// </summary>
        [ResourceEntry("GatherContentResourcesTitlePlural",
            Value = "GatherContent module labels",
            Description = "The title plural of this class.",
            LastModified = "2016/05/31")]
        public string GatherContentResourcesTitlePlural
        {
            // Read-only, like every property here; there is no setter, and changing the text goes
            // through the resource entry rather than through this class.
            get
            {
                // Uses the same key string as the attribute and the ObjectInfo Title argument; all
                // three must match exactly, including case.
                return this["GatherContentResourcesTitlePlural"];
            }
        }

        /// <summary>
        /// The ObjectInfo Description argument on the class points at this key, so it describes the
        /// resource class as a whole rather than one field.
        /// </summary>
        [ResourceEntry("GatherContentResourcesDescription",
            Value = "Contains localizable resources for GatherContent module.",
            Description = "The description of this class.",
            LastModified = "2016/05/31")]
        public string GatherContentResourcesDescription
        {
            get
            {
                // Returns the text stored under the description key; by default that is the
                // sentence declared in the attribute's Value.
                return this["GatherContentResourcesDescription"];
            }
        }

        /// <summary>
        /// The three entries that start here carry the title, URL name and description of the
        /// module's page, kept apart from the labels of the resource class itself.
        /// </summary>
        [ResourceEntry("GatherContentPageTitle",
            Value = "GatherContent Connector",
            Description = "The title of module's page.",
            LastModified = "2016/05/31")]
        public string GatherContentPageTitle
        {
            get
            {
                return this["GatherContentPageTitle"];
            }
        }

        /// <summary>
        /// The default Value is a lowercase, hyphen-separated slug rather than a display label. The
        /// getter still returns it as an ordinary resource string, so any text stored under this
        /// key is handed back unchanged.
        /// </summary>
        [ResourceEntry("GatherContentPageUrlName",
            Value = "gather-content-connector",
            Description = "The UrlName of module's page.",
            LastModified = "2016/05/31")]
        public string GatherContentPageUrlName
        {
            get
            {
                // No slug formatting or checking is done here; the indexer's result is returned as
                // it is.
                return this["GatherContentPageUrlName"];
            }
        }

        /// <summary>
        /// The default Value "GatherContent Import/Export" contains a slash. It is plain text and
        /// nothing in this class parses it.
        /// </summary>
        [ResourceEntry("GatherContentPageDescription",
            Value = "GatherContent Import/Export",
            Description = "The description of module's page.",
            LastModified = "2016/05/31")]
        public string GatherContentPageDescription
        {
            get
            {
                return this["GatherContentPageDescription"];
            }
        }
        
        #region GatherContentGlobalConfig

        /// <summary>
        /// The entries in this region supply description texts for global settings. This one is the
        /// label that describes a DateTime format setting; it is not a format string, and nothing
        /// here formats dates with it.
        /// </summary>
        [ResourceEntry("DateTimeFormatDescription",
                    Value = "DateTime format string",
                    Description = "The DateTime format used to save values in sitefinity.",
                    LastModified = "2016/05/31")]
        public string DateTimeFormatDescription
        {
            get
            {
                return this["DateTimeFormatDescription"];
            }
        }

        /// <summary>
        /// Holds only the label text "GatherContent user"; no user name or email is stored in this
        /// class.
        /// </summary>
        [ResourceEntry("GatherContentUserDescription",
                    Value = "GatherContent user",
                    Description = "The GatherContent user/email.",
                    LastModified = "2016/05/31")]
        public string GatherContentUserDescription
        {
            get
            {
                return this["GatherContentUserDescription"];
            }
        }

        /// <summary>
        /// Holds only the label "GatherContent API key"; the key itself is not part of this
        /// resource class.
        /// </summary>
        [ResourceEntry("GatherContentApiKeyDescription",
                    Value = "GatherContent API key",
                    Description = "The GatherContent API key.",
                    LastModified = "2016/05/31")]
        public string GatherContentApiKeyDescription
        {
            get
            {
                return this["GatherContentApiKeyDescription"];
            }
        }

        #endregion

        #region Project Mapping
        #region description
        /// <summary>
        /// Starts the project-mapping descriptions. Each entry from here to the account id gives a
        /// label for one mapping setting, such as language, project id, template id or parent id.
        /// </summary>
        [ResourceEntry("GatherContentLanguageDescription",
                        Value = "Language to use for the mapping",
                        Description = "Language in Sitefinity to use for the mapping",
                        LastModified = "2016/05/31")]
        public string GatherContentLanguageDescription
        {
            get
            {
                return this["GatherContentLanguageDescription"];
            }
        }

        /// <summary>
        /// The Value and the Description carry the same text, "ProjectId in GatherContent"; only
        /// the Value is the default string the property returns.
        /// </summary>
        [ResourceEntry("GatherContentProjectIdDescription",
                        Value = "ProjectId in GatherContent",
                        Description = "ProjectId in GatherContent",
                        LastModified = "2016/05/31")]
        public string GatherContentProjectIdDescription
        {
            get
            {
                return this["GatherContentProjectIdDescription"];
            }
        }

        [ResourceEntry("GatherContentTemplateIdDescription",
                        Value = "TemplateId in GatherContent",
                        Description = "TemplateId in GatherContent",
                        LastModified = "2016/05/31")]
        public string GatherContentTemplateIdDescription
        {
            get
            {
                return this["GatherContentTemplateIdDescription"];
            }
        }

        /// <summary>
        /// The label text speaks of Sitefinity types rather than GatherContent ones, unlike the
        /// project and template id labels next to it.
        /// </summary>
        [ResourceEntry("GatherContentParentIdDescription",
                        Value = "ParentId for Sitefinity types",
                        Description = "ParentId for Sitefinity types",
                        LastModified = "2016/05/31")]
        public string GatherContentParentIdDescription
        {
            get
            {
                return this["GatherContentParentIdDescription"];
            }
        }

        /// <summary>
        /// A one-word default Value, "Mappings", which is the same text as its Description.
        /// </summary>
        [ResourceEntry("GatherContentMappingsDescription",
                        Value = "Mappings",
                        Description = "Mappings",
                        LastModified = "2016/05/31")]
        public string GatherContentMappingsDescription
        {
            get
            {
                return this["GatherContentMappingsDescription"];
            }
        }

        [ResourceEntry("GatherContentFieldIdDescription",
                        Value = "GatherContent field Id",
                        Description = "GatherContent field Id",
                        LastModified = "2016/05/31")]
        public string GatherContentFieldIdDescription
        {
            get
            {
                return this["GatherContentFieldIdDescription"];
            }
        }

        /// <summary>
        /// The default Value is a full sentence describing the target Sitefinity field name. It is
        /// returned exactly as declared, spelling included, because the getter does no text
        /// processing.
        /// </summary>
        [ResourceEntry("GatherContentMappingSitefinityField",
                        Value = "The Sitefinity field name to witch the GatherContent field will be mapped",
                        Description = "The Sitefinity field name to witch the GatherContent field will be mapped",
                        LastModified = "2016/05/31")]
        public string GatherContentMappingSitefinityField
        {
            get
            {
                return this["GatherContentMappingSitefinityField"];
            }
        }

        /// <summary>
        /// The Value quotes a full type name as an example. That name is display text only; nothing
        /// in this class loads, resolves or checks that the type exists.
        /// </summary>
        [ResourceEntry("GatherContentMappingExplicitTransformer",
                        Value = "Full type name of the explicit field transformer witch the importer will use to transform the value, e.g. GatherContentConnector.Impl.PropertyTransformers.ShortTextTransformer",
                        Description = "Full type name of the explicit field transformer witch the importer will use to transform the value, e.g. GatherContentConnector.Impl.PropertyTransformers.ShortTextTransformer",
                        LastModified = "2016/05/31")]
        public string GatherContentMappingExplicitTransformer
        {
            get
            {
                return this["GatherContentMappingExplicitTransformer"];
            }
        }

        /// <summary>
        /// Describes the collection of field mappings as a whole, while the field id and Sitefinity
        /// field entries above describe single values inside a mapping.
        /// </summary>
        [ResourceEntry("GatherContentMappingElementDescription",
                        Value = "GatherContent fields mappings",
                        Description = "GatherContent fields mappings",
                        LastModified = "2016/05/31")]
        public string GatherContentMappingElementDescription
        {
            get
            {
                return this["GatherContentMappingElementDescription"];
            }
        }

        /// <summary>
        /// The last entry of the description region; the region that follows adds labels for the
        /// properties of one mapping element.
        /// </summary>
        [ResourceEntry("GatherContentAccountIdDescription",
                        Value = "GatherContent account Id",
                        Description = "GatherContent account Id",
                        LastModified = "2016/05/31")]
        public string GatherContentAccountIdDescription
        {
            get
            {
                return this["GatherContentAccountIdDescription"];
            }
        }
        #endregion

        #region GatherContentMappingElement

        /// <summary>
        /// Labels the Sitefinity site id of a mapping. The entry is plain text, and no site id is
        /// read or checked here.
        /// </summary>
        [ResourceEntry("GatherContentMappingSitefinitySiteId",
                        Value = "Sitefinity site Id",
                        Description = "Sitefinity site Id",
                        LastModified = "2016/05/31")]
        public string GatherContentMappingSitefinitySiteId
        {
            get
            {
                return this["GatherContentMappingSitefinitySiteId"];
            }
        }

        [ResourceEntry("GatherContentMappingSitefinityProviderName",
                        Value = "Sitefinity provider name",
                        Description = "Sitefinity provider name",
                        LastModified = "2016/05/31")]
        public string GatherContentMappingSitefinityProviderName
        {
            get
            {
                return this["GatherContentMappingSitefinityProviderName"];
            }
        }

        /// <summary>
        /// The mapping name and mapping id entries that follow are two separate keys, so they can
        /// be localized on their own.
        /// </summary>
        [ResourceEntry("GatherContentMappingNameDescription",
                        Value = "GatherContent mapping name",
                        Description = "GatherContent mapping name",
                        LastModified = "2016/05/31")]
        public string GatherContentMappingNameDescription
        {
            get
            {
                return this["GatherContentMappingNameDescription"];
            }
        }

        [ResourceEntry("GatherContentMappingIdDescription",
                        Value = "GatherContent mapping Id",
                        Description = "GatherContent mapping Id",
                        LastModified = "2016/05/31")]
        public string GatherContentMappingIdDescription
        {
            get
            {
                return this["GatherContentMappingIdDescription"];
            }
        }

        /// <summary>
        /// Describes the group of status mappings; the two entries after the Sitefinity status
        /// label cover the status names on each side of a mapping.
        /// </summary>
        [ResourceEntry("GatherContentStatusesMappingElementDescription",
                        Value = "GatherContent statuses mapping",
                        Description = "GatherContent statuses mapping",
                        LastModified = "2016/05/31")]
        public string GatherContentStatusesMappingElementDescription
        {
            get
            {
                return this["GatherContentStatusesMappingElementDescription"];
            }
        }

        [ResourceEntry("GatherContentMappingSitefinityStatus",
                        Value = "Sitefinity status name",
                        Description = "Sitefinity status name",
                        LastModified = "2016/05/31")]
        public string GatherContentMappingSitefinityStatus
        {
            get
            {
                return this["GatherContentMappingSitefinityStatus"];
            }
        }

        /// <summary>
        /// The key and property name, GatherContentStatusMapping, do not end in Description, but
        /// the default Value is still a label, "GatherContent status name".
        /// </summary>
        [ResourceEntry("GatherContentStatusMapping",
                        Value = "GatherContent status name",
                        Description = "GatherContent status name",
                        LastModified = "2016/05/31")]
        public string GatherContentStatusMapping
        {
            get
            {
                return this["GatherContentStatusMapping"];
            }
        }

        /// <summary>
        /// The Value asks for the full name of the Sitefinity type; that requirement lives only in
        /// the text, and no type lookup happens here.
        /// </summary>
        [ResourceEntry("GatherContentMappingSitefinityTypeName",
                        Value = "The full name of the Sitefinity type",
                        Description = "The full name of the Sitefinity type",
                        LastModified = "2016/05/31")]
        public string GatherContentMappingSitefinityTypeName
        {
            get
            {
                return this["GatherContentMappingSitefinityTypeName"];
            }
        }
        #endregion
        #endregion

        #region GatherContentImporterMappings

        /// <summary>
        /// Begins the importer-mappings labels. The region name appears twice in this class, but
        /// region markers only group code for the editor and do not affect the keys or properties.
        /// </summary>
        [ResourceEntry("AdditionalImporterInfo",
                        Value = "Additional info for the importer",
                        Description = "Additional importer info",
                        LastModified = "2016/05/31")]
        public string AdditionalImporterInfo
        {
            get
            {
                return this["AdditionalImporterInfo"];
            }
        }

        /// <summary>
        /// Labels the section name of a field; it is a separate key from Category further down,
        /// though both describe grouping.
        /// </summary>
        [ResourceEntry("GatherContentFieldSection",
                        Value = "Field section name",
                        Description = "Field section name",
                        LastModified = "2016/05/31")]
        public string GatherContentFieldSection
        {
            get
            {
                return this["GatherContentFieldSection"];
            }
        }

        /// <summary>
        /// Its Description, "Field friendly name", is shorter than its Value; the property returns
        /// the Value text by default.
        /// </summary>
        [ResourceEntry("GatherContentMappingFieldFriendlyName",
                        Value = "GatherContent field friendly name",
                        Description = "Field friendly name",
                        LastModified = "2016/05/31")]
        public string GatherContentMappingFieldFriendlyName
        {
            get
            {
                return this["GatherContentMappingFieldFriendlyName"];
            }
        }

        [ResourceEntry("GatherContentImporterMappings",
                        Value = "Available importer mappings types",
                        Description = "Available importer mappings types",
                        LastModified = "2016/05/31")]
        public string GatherContentImporterMappings
        {
            get
            {
                return this["GatherContentImporterMappings"];
            }
        }

        #region GatherContentImporterMapping

        /// <summary>
        /// Asks for the full name of the importer type. As with the transformer entry, this is
        /// descriptive text only.
        /// </summary>
        [ResourceEntry("ImporterTypeName",
                        Value = "Full name of the importer type",
                        Description = "Full name of the importer type",
                        LastModified = "2016/05/31")]
        public string ImporterTypeName
        {
            get
            {
                return this["ImporterTypeName"];
            }
        }

        [ResourceEntry("FieldInformation",
                        Value = "Field information for the current importer type",
                        Description = "Field information for the current importer type",
                        LastModified = "2016/05/31")]
        public string FieldInformation
        {
            get
            {
                return this["FieldInformation"];
            }
        }

        #region GatherContentFieldAdditionalInformationElement

        /// <summary>
        /// The Value says the identifier must not contain spaces. No validation is done in this
        /// class; the text only tells the reader of the label.
        /// </summary>
        [ResourceEntry("SitefinityFieldId",
                        Value = "Identification name of the Sitefinity field, without spaces.",
                        Description = "Identification name of the Sitefinity field, without spaces.",
                        LastModified = "2016/05/31")]
        public string SitefinityFieldId
        {
            get
            {
                return this["SitefinityFieldId"];
            }
        }

        /// <summary>
        /// This entry and SitefinityFieldId form a pair: the identifier must have no spaces, while
        /// this title may contain them.
        /// </summary>
        [ResourceEntry("FriendlyName",
                        Value = "Title of the field, can contain spaces.",
                        Description = "Title of the field, can contain spaces.",
                        LastModified = "2016/05/31")]
        public string FriendlyName
        {
            get
            {
                return this["FriendlyName"];
            }
        }

        [ResourceEntry("Category",
                        Value = "The category name to which the current field belongs",
                        Description = "The category name to which the current field belongs",
                        LastModified = "2016/05/31")]
        public string Category
        {
            get
            {
                return this["Category"];
            }
        }

        /// <summary>
        /// Describes a numeric position index, yet the property returns a string like every other
        /// member, since all of them return the indexer's text.
        /// </summary>
        [ResourceEntry("OrdinalPosition",
                        Value = "The position index of the field in the category",
                        Description = "The position index of the field in the category",
                        LastModified = "2016/05/31")]
        public string OrdinalPosition
        {
            get
            {
                return this["OrdinalPosition"];
            }
        }

        /// <summary>
        /// Labels a yes/no choice, but it is still exposed as a label string rather than a boolean.
        /// </summary>
        [ResourceEntry("HideField",
                        Value = "Whether or not the field should be hidden",
                        Description = "Whether or not the field should be hidden",
                        LastModified = "2016/05/31")]
        public string HideField
        {
            get
            {
                return this["HideField"];
            }
        }
        #endregion

        #endregion

        #endregion

        #region GatherContentImporterMappings
        #region GatherContentPropertyTransformerMapping

        /// <summary>
        /// Starts the property-transformer mapping labels; this entry describes the whole
        /// collection of transformer mappings.
        /// </summary>
        [ResourceEntry("GatherContentPropertyTransformerMappings",
                        Value = "Available property transformer mappings",
                        Description = "Available property transformer mappings",
                        LastModified = "2016/05/31")]
        public string GatherContentPropertyTransformerMappings
        {
            get
            {
                return this["GatherContentPropertyTransformerMappings"];
            }
        }

        /// <summary>
        /// The property name starts with a lowercase letter and matches its key exactly. Changing
        /// the case of either one changes which entry the indexer reads.
        /// </summary>
        [ResourceEntry("sitefinityPropertyType",
                        Value = "Sitefinity property type name",
                        Description = "Sitefinity property type name",
                        LastModified = "2016/05/31")]
        public string sitefinityPropertyType
        {
            get
            {
                // The lowercase key is passed on as written, so the stored entry must use this
                // exact spelling and case.
                return this["sitefinityPropertyType"];
            }
        }

        /// <summary>
        /// Also lowercase, and paired with sitefinityPropertyType above: one labels the Sitefinity
        /// property type and this one the GatherContent property type.
        /// </summary>
        [ResourceEntry("propertyTypeName",
                        Value = "GatherContent property type name",
                        Description = "GatherContent property type name",
                        LastModified = "2016/05/31")]
        public string propertyTypeName
        {
            get
            {
                return this["propertyTypeName"];
            }
        }

        /// <summary>
        /// The last entry in the class. Its Value and Description are the same text, "Additional
        /// field info message".
        /// </summary>
        [ResourceEntry("AdditionalFieldInfoMessage",
                        Value = "Additional field info message",
                        Description = "Additional field info message",
                        LastModified = "2016/05/31")]
        public string AdditionalFieldInfoMessage
        {
            get
            {
                // Returns the indexer's text for this key, in the same way as every other getter
                // in the class.
                return this["AdditionalFieldInfoMessage"];
            }
        }
        #endregion
        #endregion
    }
}
