/*
 * Configuration element that pairs a Sitefinity property type key with a property type name, so
 * the pair can be stored in and read from Sitefinity configuration.
 */
using System.Configuration;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;

namespace GatherContentConnector.Configuration
{
    public class GatherContentPropertyTransformerMapping : ConfigElement
    {
        public GatherContentPropertyTransformerMapping(ConfigElement parent) : base(parent)
        {
        }

        /// <summary>
        /// The key of the element, so entries in a parent collection are identified by this
        /// property type value.
        /// </summary>
        [ConfigurationProperty("sitefinityPropertyType", IsKey = true)]
        [DescriptionResourceAttribute(typeof(GatherContentResources), "sitefinityPropertyType")]
        public string SitefinityPropertyType
        {
            get
            {
                return (string)this["sitefinityPropertyType"];
            }
            set
            {
                this["sitefinityPropertyType"] = value;
            }
        }

        /// <summary>
        /// Kept as a plain string; nothing in this element resolves or checks the name.
        /// </summary>
        [ConfigurationProperty("propertyTypeName")]
        [DescriptionResourceAttribute(typeof(GatherContentResources), "propertyTypeName")]
        public string PropertyTypeName
        {
            get
            {
                return (string)this["propertyTypeName"];
            }
            set
            {
                this["propertyTypeName"] = value;
            }

        }
    }
}
