using System.Collections.Generic;
using System.Reflection;
using Telerik.Sitefinity.Data.OA;
using Telerik.Sitefinity.Model;

namespace GatherContentConnector.Data.OpenAccess
{
    /// <summary>
    /// Provides custom metadata source for GatherContent Provider.
    /// </summary>
    public class ImportLogStorageMetadataSource : SitefinityMetadataSourceBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportLogStorageMetadataSource"/> class.
        /// </summary>
        public ImportLogStorageMetadataSource()
            : base(null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportLogStorageMetadataSource"/> class.
        /// </summary>
        public ImportLogStorageMetadataSource(IDatabaseMappingContext context)
            : base(context) { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether dynamic types are supported.
        /// </summary>
        /// <value>
        /// Returns false.
        /// </value>
        protected override bool SupportDynamicTypes
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Gets the list of all assemblies that should be mapped.
        /// </summary>
        /// <value>
        /// Returns a list containing the assembly of this metadata source.
        /// </value>
        public override Assembly[] Assemblies
        {
            get
            {
                // GetType() returns the runtime type, so a subclass declared in another assembly
                // would map that assembly instead of this one.
                return new Assembly[] { this.GetType().Assembly };
            }
        }

        /// <summary>
        /// Gets the list of all types that should be mapped.
        /// </summary>
        public override DynamicTypeInfo[] DynamicTypes
        {
            get
            {
                // No dynamic types are declared, which matches SupportDynamicTypes returning
                // false.
                return null;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates and gets the fluent mappings that customize the metadata source.
        /// </summary>
        protected override IList<IOpenAccessFluentMapping> BuildCustomMappings()
        {
            // Only the import log mapping is registered, so any other persistent type needs its
            // mapping added here. The parameterless constructor passes null to the base.
            return new List<IOpenAccessFluentMapping>()
            {
                new ImportLogFluentMapping(this.Context)
            };
        }
        #endregion
    }
}
