// Stand-in for Telerik OpenAccess ORM (used by Sitefinity CMS): metadata sources and fluent mapping types (nothing is mapped: items stay in memory).
using System;
using System.Linq.Expressions;
using Telerik.OpenAccess.Metadata.Fluent.Advanced;

namespace Telerik.OpenAccess.Metadata
{
    /// <summary>
    /// Describes the persistent types of a provider.
    /// </summary>
    public abstract class MetadataSource
    {
    }
}

namespace Telerik.OpenAccess.Metadata.Fluent
{
    /// <summary>
    /// The mapping of one persistent type.
    /// </summary>
    public abstract class MappingConfiguration
    {
    }

    /// <summary>
    /// The mapping of the persistent type T.
    /// </summary>
    public class MappingConfiguration<T> : MappingConfiguration
    {
        /// <summary>
        /// Maps the type; returns the mapping to set the table on.
        /// </summary>
        public MappingConfiguration<T> MapType(Expression<Func<T, object>> expression)
        {
            return this;
        }

        /// <summary>
        /// Maps a property.
        /// </summary>
        public PrimitivePropertyConfiguration HasProperty<TProperty>(Expression<Func<T, TProperty>> expression)
        {
            // The returned configuration is discarded, so IsIdentity and IsNotNullable map nothing
            // here, unlike OpenAccess, which records them in the mapping.
            return new PrimitivePropertyConfiguration();
        }
    }
}

namespace Telerik.OpenAccess.Metadata.Fluent.Advanced
{
    /// <summary>
    /// The mapping of one property.
    /// </summary>
    public class PrimitivePropertyConfiguration
    {
        /// <summary>
        /// Marks the property as the identity.
        /// </summary>
        public PrimitivePropertyConfiguration IsIdentity()
        {
            return this;
        }

        /// <summary>
        /// Marks the property as not nullable.
        /// </summary>
        public PrimitivePropertyConfiguration IsNotNullable()
        {
            return this;
        }
    }
}
