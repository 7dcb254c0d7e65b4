// Stand-in for Sitefinity CMS (the host program): the metadata (custom fields) of content types.
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Sitefinity.Metadata.Model;

namespace Telerik.Sitefinity.Metadata.Model
{
    /// <summary>
    /// The custom fields of one content type.
    /// </summary>
    public class MetaType
    {
        private readonly List<MetaField> fields = new List<MetaField>();

        /// <summary>
        /// Gets or sets the namespace of the type.
        /// </summary>
        public string Namespace { get; set; }

        /// <summary>
        /// Gets or sets the class name of the type.
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// Gets the custom fields.
        /// </summary>
        public IList<MetaField> Fields
        {
            get { return this.fields; }
        }
    }

    /// <summary>
    /// One custom field.
    /// </summary>
    public class MetaField
    {
        private readonly List<MetaFieldAttribute> metaAttributes = new List<MetaFieldAttribute>();

        /// <summary>
        /// Gets or sets the field name.
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// Gets or sets the title shown to editors.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the full name of the field's CLR type.
        /// </summary>
        public string ClrType { get; set; }

        /// <summary>
        /// Gets or sets the taxonomy of a classification field (empty otherwise).
        /// </summary>
        public Guid TaxonomyId { get; set; }

        /// <summary>
        /// Gets or sets the choices of a choice field, as XML (&lt;choices&gt;&lt;choice value="" text="" /&gt;&lt;/choices&gt;).
        /// </summary>
        public string Choices { get; set; }

        /// <summary>
        /// Gets or sets the decimal places of a number field.
        /// </summary>
        public string DBScale { get; set; }

        /// <summary>
        /// Gets the attributes of the field (name/value pairs such as UserFriendlyDataType, IsBuiltIn, RelatedType).
        /// </summary>
        public IList<MetaFieldAttribute> MetaAttributes
        {
            get { return this.metaAttributes; }
        }
    }

    /// <summary>
    /// A name/value attribute of a custom field.
    /// </summary>
    public class MetaFieldAttribute
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; }
    }
}

namespace Telerik.Sitefinity.Data.Metadata
{
    /// <summary>
    /// Keeps the meta types (custom fields) of content types.
    /// </summary>
    public class MetadataManager
    {
        private static readonly List<MetaType> MetaTypes = new List<MetaType>();

        /// <summary>
        /// Gets the manager.
        /// </summary>
        public static MetadataManager GetManager()
        {
            return new MetadataManager();
        }

        /// <summary>
        /// Gets the meta type of a CLR type, or null.
        /// </summary>
        public MetaType GetMetaType(Type type)
        {
            return this.GetMetaType(type.Namespace, type.Name);
        }

        /// <summary>
        /// Gets the meta type of a type by namespace and name, or null.
        /// </summary>
        public MetaType GetMetaType(string typeNamespace, string className)
        {
            lock (MetaTypes)
            {
                return MetaTypes.FirstOrDefault(t => t.Namespace == typeNamespace && t.ClassName == className);
            }
        }

        /// <summary>
        /// Gets the meta type of a type, creating it when it does not exist.
        /// </summary>
        public MetaType CreateMetaType(string typeNamespace, string className)
        {
            lock (MetaTypes)
            {
                var metaType = this.GetMetaType(typeNamespace, className);
                if (metaType == null)
                {
                    metaType = new MetaType { Namespace = typeNamespace, ClassName = className };
                    MetaTypes.Add(metaType);
                }

                return metaType;
            }
        }

        /// <summary>
        /// Does nothing: meta types are kept as soon as they are created.
        /// </summary>
        public void SaveChanges()
        {
        }
    }
}
