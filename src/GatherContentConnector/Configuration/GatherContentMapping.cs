using System;
using System.Configuration;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;

namespace GatherContentConnector.Configuration
{
    public class GatherContentMapping
        : ConfigElement
    {
        public GatherContentMapping(ConfigElement parent)
            : base(parent)
        { }

        /// <summary>
        /// Gets or sets the name assigned to this mapping, used to identify the mapping in components that will use multiple mappings, like the GatherContent content provider.
        /// </summary>
        [DescriptionResource(typeof(GatherContentResources), "GatherContentMappingNameDescription")]
        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get
            {
                return (string)this["name"];
            }
            set
            {
                this["name"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the identifier of the mapping in GatherContent
        /// </summary>
        [ConfigurationProperty("id", IsKey = true, IsRequired = true)]
        [DescriptionResource(typeof(GatherContentResources), "GatherContentMappingIdDescription")]
        public string Id
        {
            get
            {
                return (string)this["id"];
            }
            set
            {
                this["id"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the language code associated with the current project in GatherContent.
        /// </summary>
        [ConfigurationProperty("language")]
        [DescriptionResource(typeof(GatherContentResources), "GatherContentLanguageDescription")]
        public string Language
        {
            get
            {
                return (string)this["language"];
            }
            set
            {
                this["language"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the project id associated with the current connection.
        /// </summary>
        [ConfigurationProperty("projectId")]
        [DescriptionResource(typeof(GatherContentResources), "GatherContentProjectIdDescription")]
        public string ProjectId
        {
            get
            {
                return (string)this["projectId"];
            }
            set
            {
                this["projectId"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the account id associated with the current connection.
        /// </summary>
        [DescriptionResource(typeof(GatherContentResources), "GatherContentAccountIdDescription")]
        [ConfigurationProperty("accounId")]
        public string AccountId
        {
            get
            {
                return (string)this["accounId"];
            }
            set
            {
                this["accounId"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the template id associated with the current connection.
        /// </summary>
        [ConfigurationProperty("templateId")]
        [DescriptionResource(typeof(GatherContentResources), "GatherContentTemplateIdDescription")]
        public string TemplateId
        {
            get
            {
                return (string)this["templateId"];
            }
            set
            {
                this["templateId"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the parent id associated with the current template.
        /// </summary>
        [ConfigurationProperty("parentId")]
        [DescriptionResource(typeof(GatherContentResources), "GatherContentParentIdDescription")]
        public string ParentId
        {
            get
            {
                return (string)this["parentId"];
            }
            set
            {
                this["parentId"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the mapping to this gather content mapping.
        /// </summary>
        [ConfigurationProperty("sitefinityType")]
        [DescriptionResource(typeof(GatherContentResources), "GatherContentMappingSitefinityTypeName")]
        public string SitefinityType
        {
            get
            {
                return (string)this["sitefinityType"];
            }
            set
            {
                this["sitefinityType"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the provider name associated with the current type to be imported.
        /// </summary>
        [ConfigurationProperty("sitefinityProvider")]
        [DescriptionResource(typeof(GatherContentResources), "GatherContentMappingSitefinityProviderName")]
        public string SitefinityProvider
        {
            get
            {
                return (string)this["sitefinityProvider"];
            }
            set
            {
                this["sitefinityProvider"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the SiteId which would be used for finding the approaripate provider for import.
        /// </summary>
        [ConfigurationProperty("sitefinitySiteId")]
        [DescriptionResource(typeof(GatherContentResources), "GatherContentMappingSitefinitySiteId")]
        public string SitefinitySiteId
        {
            get
            {
                return (string)this["sitefinitySiteId"];
            }
            set
            {
                this["sitefinitySiteId"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the additional information for the importer.
        /// </summary>
        [ConfigurationProperty("additionalImporterInfo")]
        [DescriptionResource(typeof(GatherContentResources), "AdditionalImporterInfo")]
        public string AdditionalImporterInfo
        {
            get
            {
                return (string)this["additionalImporterInfo"];
            }
            set
            {
                this["additionalImporterInfo"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the mapping date update.
        /// </summary>
        [ConfigurationProperty("lastUpdated")]
        public DateTime LastUpdated
        {
            get
            {
                return (DateTime)this["lastUpdated"];
            }
            set
            {
                this["lastUpdated"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the project name for the given mapping.
        /// </summary>
        [ConfigurationProperty("projectName")]
        public string ProjectName
        {
            get
            {
                return (string)this["projectName"];
            }
            set
            {
                this["projectName"] = value;
            }
        }


        /// <summary>
        /// Gets or sets the template name for the given mapping.
        /// </summary>
        [ConfigurationProperty("templateName")]
        public string TemplateName
        {
            get
            {
                return (string)this["templateName"];
            }
            set
            {
                this["templateName"] = value;
            }
        }

        /// <summary>
        /// Gets the collection of mappings for this particualar mapping.
        /// </summary>
        [DescriptionResource(typeof(GatherContentResources), "GatherContentMappingElementDescription")]
        [ConfigurationProperty("Mappings")]
        public ConfigElementDictionary<string, GatherContentMappingElement> Mappings
        {
            get
            {
                return (ConfigElementDictionary<string, GatherContentMappingElement>)this["Mappings"];
            }
        }

        /// <summary>
        /// Gets the collection of statuses mappings for this particualar mapping.
        /// </summary>
        [DescriptionResource(typeof(GatherContentResources), "GatherContentStatusesMappingElementDescription")]
        [ConfigurationProperty("StatusesMappings")]
        public ConfigElementDictionary<string, GatherContentStatusMappingElement> StatusesMappings
        {
            get
            {
                return (ConfigElementDictionary<string, GatherContentStatusMappingElement>)this["StatusesMappings"];
            }
        }
    }
}
