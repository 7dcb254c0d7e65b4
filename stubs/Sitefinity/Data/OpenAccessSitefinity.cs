// Stand-in for Sitefinity CMS (the host program): its OpenAccess mapping bases and the query entry point of providers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telerik.OpenAccess.Metadata;
using Telerik.OpenAccess.Metadata.Fluent;
using Telerik.OpenAccess.Metadata.Fluent.Advanced;
using Telerik.Sitefinity.Model;

namespace Telerik.Sitefinity.Model
{
    /// <summary>
    /// The database the mappings are made for.
    /// </summary>
    public interface IDatabaseMappingContext
    {
    }

    /// <summary>
    /// A set of fluent mappings.
    /// </summary>
    public interface IOpenAccessFluentMapping
    {
        /// <summary>
        /// Gets the mappings.
        /// </summary>
        IList<MappingConfiguration> GetMapping();
    }

    /// <summary>
    /// The base of fluent mapping sets.
    /// </summary>
    public abstract class OpenAccessFluentMappingBase : IOpenAccessFluentMapping
    {
        /// <summary>
        /// Creates the mapping set for a database context.
        /// </summary>
        protected OpenAccessFluentMappingBase(IDatabaseMappingContext context)
        {
            this.Context = context;
        }

        /// <summary>
        /// Gets the database context.
        /// </summary>
        public IDatabaseMappingContext Context { get; private set; }

        /// <inheritdoc />
        public abstract IList<MappingConfiguration> GetMapping();
    }

    /// <summary>
    /// A dynamic type to map.
    /// </summary>
    public class DynamicTypeInfo
    {
    }

    /// <summary>
    /// Database-specific mapping helpers.
    /// </summary>
    public static class OpenAccessMappingExtensions
    {
        /// <summary>
        /// Sets the table of a mapped type.
        /// </summary>
        public static MappingConfiguration<T> SetTableName<T>(this MappingConfiguration<T> mapping, string tableName, IDatabaseMappingContext context)
        {
            return mapping;
        }

        /// <summary>
        /// Maps a property as text of the given length.
        /// </summary>
        public static PrimitivePropertyConfiguration IsText(this PrimitivePropertyConfiguration property, IDatabaseMappingContext context, int length, bool isUnicode)
        {
            return property;
        }

        /// <summary>
        /// Maps a property as unlimited text.
        /// </summary>
        public static PrimitivePropertyConfiguration IsLongText(this PrimitivePropertyConfiguration property, IDatabaseMappingContext context, bool isUnicode)
        {
            return property;
        }
    }
}

namespace Telerik.Sitefinity.Data.OA
{
    /// <summary>
    /// The base of Sitefinity metadata sources: the assemblies, dynamic types and custom fluent mappings of a provider.
    /// </summary>
    public abstract class SitefinityMetadataSourceBase : MetadataSource
    {
        /// <summary>
        /// Creates the metadata source for a database context.
        /// </summary>
        protected SitefinityMetadataSourceBase(IDatabaseMappingContext context)
        {
            this.Context = context;
        }

        /// <summary>
        /// Gets the database context.
        /// </summary>
        public IDatabaseMappingContext Context { get; private set; }

        /// <summary>
        /// Gets whether dynamic types are mapped.
        /// </summary>
        protected virtual bool SupportDynamicTypes
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the assemblies to map.
        /// </summary>
        public virtual Assembly[] Assemblies
        {
            get { return new Assembly[0]; }
        }

        /// <summary>
        /// Gets the dynamic types to map.
        /// </summary>
        public virtual DynamicTypeInfo[] DynamicTypes
        {
            get { return new DynamicTypeInfo[0]; }
        }

        /// <summary>
        /// Creates the custom fluent mapping sets.
        /// </summary>
        protected virtual IList<IOpenAccessFluentMapping> BuildCustomMappings()
        {
            return new List<IOpenAccessFluentMapping>();
        }
    }
}

namespace Telerik.Sitefinity.Data.Linq
{
    /// <summary>
    /// The query entry point of providers.
    /// </summary>
    public static class SitefinityQuery
    {
        /// <summary>
        /// Queries the items of type T that the provider keeps.
        /// </summary>
        public static IQueryable<T> Get<T>(DataProviderBase provider, MethodBase executionMethod)
        {
            return provider.GetItems<T>();
        }
    }
}
