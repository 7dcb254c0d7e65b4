/*
 * Sitefinity configuration element that holds settings for one importer, keyed by its type name,
 * with a nested dictionary of per-field additional information elements. Each property reads and
 * writes the base ConfigElement indexer under the attribute name given in its
 * ConfigurationProperty.
 */
using System.Configuration;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;

namespace GatherContentConnector.Configuration
{
    public class GatherContentImporterMapping : ConfigElement
    {
        public GatherContentImporterMapping(ConfigElement parent)
            : base(parent)
        { }



        /// <summary>
        /// IsKey makes this name the key that identifies the element within its parent collection.
        /// </summary>
        [ConfigurationProperty("importerTypeName", IsKey = true)]
        [DescriptionResource(typeof(GatherContentResources), "ImporterTypeName")]
        public string ImporterTypeName
        {
            get
            {
                return (string)this["importerTypeName"];
            }
            set
            {
                this["importerTypeName"] = value;
            }
        }

        /// <summary>
        /// There is no setter, so callers change entries inside the returned dictionary rather than
        /// replacing it.
        /// </summary>
        [ConfigurationProperty("fieldInformation")]
        [DescriptionResource(typeof(GatherContentResources), "FieldInformation")]
        public ConfigElementDictionary<string, ImporterFieldAdditionalInformationElement> FieldInformation
        {
            get
            {
                return (ConfigElementDictionary<string, ImporterFieldAdditionalInformationElement>)this["fieldInformation"];
            }
        }
    }
}
