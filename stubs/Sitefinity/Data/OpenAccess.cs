// Stand-in for Telerik OpenAccess ORM (used by Sitefinity CMS): metadata sources and fluent mapping types, kept as descriptions only.
using System;
using System.Collections.Generic;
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
        /// <summary>
        /// Gets the mapped type.
        /// </summary>
        public abstract Type MappedType { get; }

        /// <summary>
        /// Gets or sets the table name.
        /// </summary>
        public string TableName { get; set; }
    }

    /// <summary>
    /// The mapping of the persistent type T: its table and its mapped properties.
    /// </summary>
    public class MappingConfiguration<T> : MappingConfiguration
    {
        private readonly List<PrimitivePropertyConfiguration> properties = new List<PrimitivePropertyConfiguration>();

        /// <inheritdoc />
        public override Type MappedType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// Gets the mapped properties.
        /// </summary>
        public IList<PrimitivePropertyConfiguration> Properties
        {
            get { return this.properties; }
        }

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
            var property = new PrimitivePropertyConfiguration(((MemberExpression)expression.Body).Member.Name);
            this.properties.Add(property);
            return property;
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
        /// Creates the mapping of the named property.
        /// </summary>
        public PrimitivePropertyConfiguration(string propertyName)
        {
            this.PropertyName = propertyName;
            this.IsNullable = true;
        }

        /// <summary>
        /// Gets the property name.
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// Gets whether the property is the identity.
        /// </summary>
        public bool Identity { get; private set; }

        /// <summary>
        /// Gets whether the property accepts null.
        /// </summary>
        public bool IsNullable { get; private set; }

        /// <summary>
        /// Gets or sets the stored length (0: unlimited).
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Marks the property as the identity.
        /// </summary>
        public PrimitivePropertyConfiguration IsIdentity()
        {
            this.Identity = true;
            return this;
        }

        /// <summary>
        /// Marks the property as not nullable.
        /// </summary>
        public PrimitivePropertyConfiguration IsNotNullable()
        {
            this.IsNullable = false;
            return this;
        }
    }
}
