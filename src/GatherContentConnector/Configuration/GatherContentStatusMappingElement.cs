/*
 * Configuration element holding one GatherContent-status-to-Sitefinity-status pair. The mapping
 * manager adds these when saving a mapping and reads them back into MappingStatusProxy
 * dictionaries keyed by GatherContent status.
 */
using System.Configuration;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;

namespace GatherContentConnector.Configuration
{
    /// <summary>
    /// Contains mapping for a statuses from GatherContent to Sitefinity
    /// </summary>
    public class GatherContentStatusMappingElement : ConfigElement
    {
        /// <summary>
        /// The parent is the StatusesMappings collection of the owning mapping.
        /// </summary>
        public GatherContentStatusMappingElement(ConfigElement parent) : base(parent) { }

        /// <summary>
        /// Sitefinity status
        /// </summary>
        [ConfigurationProperty("sitefinityStatus")]
        [DescriptionResourceAttribute(typeof(GatherContentResources), "GatherContentMappingSitefinityStatus")]
        public string SitefinityStatus
        {
            // Not required, although the mapping manager only stores pairs where this value is
            // non-blank.
            get
            {
                return (string)this["sitefinityStatus"];
            }
            set
            {
                this["sitefinityStatus"] = value;
            }
        }

        /// <summary>
        /// GatherContent status
        /// </summary>
        [ConfigurationProperty("gatherContentStatus", IsKey = true, IsRequired=true)]
        [DescriptionResourceAttribute(typeof(GatherContentResources), "GatherContentStatusMapping")]
        public string GatherContentStatus
        {
            // Required and the element key, so each GatherContent status has one entry. This
            // matches the dictionary keyed by it when the pairs are read back.
            get
            {
                return (string)this["gatherContentStatus"];
            }
            set
            {
                this["gatherContentStatus"] = value;
            }
        }
    }
}
