// Stand-in for Sitefinity CMS (the host program): the attributes that describe the fields of content types.
using System;

namespace Telerik.Sitefinity.Model
{
    /// <summary>
    /// The field kinds that the backend shows to editors.
    /// </summary>
    public enum UserFriendlyDataType
    {
        /// <summary>Short text.</summary>
        ShortText,

        /// <summary>Long (HTML) text.</summary>
        LongText,

        /// <summary>Date and time.</summary>
        DateTime,

        /// <summary>Yes / no.</summary>
        YesNo
    }

    /// <summary>
    /// Marks a property as a field of the given kind.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UserFriendlyDataTypeAttribute : Attribute
    {
        /// <summary>
        /// Creates the attribute.
        /// </summary>
        public UserFriendlyDataTypeAttribute(UserFriendlyDataType dataType)
        {
            this.DataType = dataType;
        }

        /// <summary>
        /// Gets the field kind.
        /// </summary>
        public UserFriendlyDataType DataType { get; private set; }
    }

    /// <summary>
    /// Marks a property as a common field, with its position.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CommonPropertyAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the position of the field.
        /// </summary>
        public float Ordinal { get; set; }
    }

    /// <summary>
    /// Describes how a property is stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MetadataMappingAttribute : Attribute
    {
        /// <summary>
        /// Creates the attribute.
        /// </summary>
        public MetadataMappingAttribute(bool isUnicode, int dbLength)
        {
            this.IsUnicode = isUnicode;
            this.DBLength = dbLength;
        }

        /// <summary>
        /// Gets whether the text is Unicode.
        /// </summary>
        public bool IsUnicode { get; private set; }

        /// <summary>
        /// Gets the stored length.
        /// </summary>
        public int DBLength { get; private set; }
    }

    /// <summary>
    /// Hides a property from the backend's field lists.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class HideFieldAttribute : Attribute
    {
    }

    /// <summary>
    /// Says whether a property is searchable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SearchableAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets whether the property is searchable.
        /// </summary>
        public bool IsSearchable { get; set; }
    }

    /// <summary>
    /// Places a property in a section of the backend's edit form.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ContentSectionAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the section name.
        /// </summary>
        public string SectionName { get; set; }

        /// <summary>
        /// Gets or sets the position in the section.
        /// </summary>
        public int PositionInSection { get; set; }
    }
}
