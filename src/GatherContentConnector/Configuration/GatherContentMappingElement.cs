using System.Configuration;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;

namespace GatherContentConnector.Configuration
{
    public class GatherContentMappingElement
        : ConfigElement
    {
        public GatherContentMappingElement(ConfigElement parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Gets or sets the identifier of the GatherContent field.
        /// </summary>
        [DescriptionResource(typeof(GatherContentResources), "GatherContentFieldIdDescription")]
        [ConfigurationProperty("gatherContentField", IsRequired = true, IsKey = true)]
        public string GatherContentFieldId
        {
            get
            {
                return (string)this["gatherContentField"];
            }
            set
            {
                this["gatherContentField"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the friendly name of the GatherContent field.
        /// If specified this information will be used for the logging reports,
        /// otherwise the GatherContentFieldId value will be used.
        /// </summary>
        [DescriptionResource(typeof(GatherContentResources), "GatherContentMappingFieldFriendlyName")]
        [ConfigurationProperty("gatherContentFieldName")]
        public string GatherContentFieldFriendlyName
        {
            get
            {
                return (string)this["gatherContentFieldName"];
            }
            set
            {
                this["gatherContentFieldName"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the GatherContent field section name
        /// </summary>
        [ConfigurationProperty("gatherContentFieldSection")]
        [DescriptionResource(typeof(GatherContentResources), "GatherContentFieldSection")]
        public string GatherContentFieldSection
        {
            get
            {
                return (string)this["gatherContentFieldSection"];
            }
            set
            {
                this["gatherContentFieldSection"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the property on the dynamic type to which the element is mapped to.
        /// </summary>
        [DescriptionResource(typeof(GatherContentResources), "GatherContentMappingSitefinityField")]
        [ConfigurationProperty("sitefinityField")]
        public string SitefinityFieldName
        {
            get
            {
                return (string)this["sitefinityField"];
            }
            set
            {
                this["sitefinityField"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the transformer explicitly used for this field.
        /// </summary>
        [DescriptionResource(typeof(GatherContentResources), "GatherContentMappingExplicitTransformer")]
        [ConfigurationProperty("transformer")]
        public string Transformer
        {
            get
            {
                return (string)this["transformer"];
            }
            set
            {
                this["transformer"] = value;
            }
        }
    }
}
