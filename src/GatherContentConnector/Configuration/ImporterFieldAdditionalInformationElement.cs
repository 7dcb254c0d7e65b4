/*
 * Configuration element describing how a single Sitefinity field is presented to importers. It is
 * keyed by a required Sitefinity field id. It also carries a required friendly name and ordinal
 * position, plus an optional category, a hide flag and an extra info message. All values are read
 * and written through the ConfigElement indexer under the attribute names given in the
 * ConfigurationProperty attributes.
 */
using System.Configuration;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;

namespace GatherContentConnector.Configuration
{
    /// <summary>
    /// Contains additional information about a single Sitefinity field which extends the <see cref="ConfigElement"/> 
    /// so it can be serialized/deserialized to/from configuration.
    /// </summary>
    public class ImporterFieldAdditionalInformationElement : ConfigElement
    {
        /// <summary>
        /// The parent is the configuration element or collection that owns this entry.
        /// </summary>
        public ImporterFieldAdditionalInformationElement(ConfigElement parent) : base(parent) { }

        /// <summary>
        /// Gets or sets the Sitefinity field id
        /// </summary>
        [ConfigurationProperty("sitefinityFieldId", IsKey = true, IsRequired=true)]
        [DescriptionResourceAttribute(typeof(GatherContentResources), "SitefinityFieldId")]
        public string SitefinityFieldId
        {
            // The element key and required, so a collection identifies each field by this id.
            get
            {
                return (string)this["sitefinityFieldId"];
            }
            set
            {
                this["sitefinityFieldId"] = value;
            }
        }

        [ConfigurationProperty("category")]
        [DescriptionResourceAttribute(typeof(GatherContentResources), "Category")]
        public string Category
        {
            // An optional grouping label stored as free text; no value is checked here.
            get
            {
                return (string)this["category"];
            }
            set
            {
                this["category"] = value;
            }
        }

        [ConfigurationProperty("friendlyName", IsRequired = true)]
        [DescriptionResourceAttribute(typeof(GatherContentResources), "FriendlyName")]
        public string FriendlyName
        {
            // Required, and shown in place of the raw field id.
            get
            {
                return (string)this["friendlyName"];
            }
            set
            {
                this["friendlyName"] = value;
            }
        }

        [ConfigurationProperty("ordinalPosition", IsRequired = true)]
        [DescriptionResourceAttribute(typeof(GatherContentResources), "OrdinalPosition")]
        public int OrdinalPosition
        {
            // Stored as an int and required. The indexer value is cast directly, so it must hold
            // an int.
            get
            {
                return (int)this["ordinalPosition"];
            }
            set
            {
                this["ordinalPosition"] = value;
            }
        }

        [ConfigurationProperty("hideField")]
        [DescriptionResourceAttribute(typeof(GatherContentResources), "HideField")]
        public bool HideField
        {
            // Stored as a bool flag and not required. The getter casts the indexer value directly.
            get
            {
                return (bool)this["hideField"];
            }
            set
            {
                this["hideField"] = value;
            }
        }

        [ConfigurationProperty("additionalFieldInfoMessage")]
        [DescriptionResourceAttribute(typeof(GatherContentResources), "AdditionalFieldInfoMessage")]
        public string AdditionalFieldInfoMessage
        {
            // Optional free text attached to the field.
            get
            {
                return (string)this["additionalFieldInfoMessage"];
            }
            set
            {
                this["additionalFieldInfoMessage"] = value;
            }
        }

    }
}
