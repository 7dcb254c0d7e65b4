// Stand-in for Sitefinity CMS (the host program): core model contracts, localized strings and field access.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Telerik.Sitefinity.Model
{
    /// <summary>
    /// An item kept by a data provider.
    /// </summary>
    public interface IDataItem
    {
        /// <summary>
        /// Gets the identity of the item.
        /// </summary>
        Guid Id { get; }
    }

    /// <summary>
    /// An item whose string fields hold a value per culture.
    /// </summary>
    public interface ILocalizable
    {
        /// <summary>
        /// Gets the names of the cultures that got values.
        /// </summary>
        string[] AvailableLanguages { get; }
    }

    /// <summary>
    /// An item whose fields (properties and custom fields) are read and written by name.
    /// </summary>
    public interface IDynamicFieldsContainer
    {
    }

    /// <summary>
    /// An item with a title.
    /// </summary>
    public interface IHasTitle
    {
        /// <summary>
        /// Gets the title in the current culture.
        /// </summary>
        string GetTitle(CultureInfo culture = null);
    }

    /// <summary>
    /// An item with an URL.
    /// </summary>
    public interface ILocatable
    {
        /// <summary>
        /// Gets or sets the URL name.
        /// </summary>
        Lstring UrlName { get; set; }
    }

    /// <summary>
    /// An item that takes part in the approval workflow.
    /// </summary>
    public interface IApprovalWorkflowItem
    {
        /// <summary>
        /// Gets or sets the workflow state per culture.
        /// </summary>
        Lstring ApprovalWorkflowState { get; set; }
    }

    /// <summary>
    /// The per-item store of custom (meta) fields; localized values are kept as culture/value dictionaries.
    /// </summary>
    internal interface IFieldStore
    {
        Dictionary<string, object> Fields { get; }
    }

    /// <summary>
    /// A string with a value per culture (keyed by culture name).
    /// </summary>
    public partial class Lstring
    {
        internal readonly Dictionary<string, string> Values;

        /// <summary>
        /// Creates an empty localized string.
        /// </summary>
        public Lstring()
            : this(new Dictionary<string, string>())
        {
        }

        /// <summary>
        /// Creates a localized string with the value for the current UI culture.
        /// </summary>
        public Lstring(string value)
            : this()
        {
            this.Value = value;
        }

        internal Lstring(Dictionary<string, string> values)
        {
            this.Values = values;
        }

        /// <summary>
        /// Gets or sets the value in the current UI culture.
        /// </summary>
        public string Value
        {
            get { return this.GetString(CultureInfo.CurrentUICulture, true); }
            set { this.SetString(CultureInfo.CurrentUICulture, value); }
        }

        /// <summary>
        /// Gets the value of a culture; with fallback, the invariant value or else the first value set.
        /// </summary>
        public string GetString(CultureInfo culture, bool useFallback)
        {
            lock (this.Values)
            {
                string value;
                if (this.Values.TryGetValue((culture ?? CultureInfo.CurrentUICulture).Name, out value))
                {
                    return value;
                }

                if (useFallback && (this.Values.TryGetValue(string.Empty, out value) || this.Values.Count > 0))
                {
                    return value ?? this.Values.Values.First();
                }

                return null;
            }
        }

        /// <summary>
        /// Sets the value of a culture.
        /// </summary>
        public void SetString(CultureInfo culture, string value)
        {
            lock (this.Values)
            {
                this.Values[(culture ?? CultureInfo.CurrentUICulture).Name] = value;
            }
        }

        internal void CopyFrom(Lstring other)
        {
            if (other == null)
            {
                return;
            }

            lock (other.Values)
            {
                lock (this.Values)
                {
                    foreach (var pair in other.Values)
                    {
                        this.Values[pair.Key] = pair.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value in the current UI culture, or an empty string.
        /// </summary>
        public override string ToString()
        {
            return this.Value ?? string.Empty;
        }

        /// <summary>
        /// Converts a string to a localized string with that value in the current UI culture.
        /// </summary>
        public static implicit operator Lstring(string value)
        {
            return new Lstring(value);
        }

        /// <summary>
        /// Converts a localized string to its value in the current UI culture.
        /// </summary>
        public static implicit operator string(Lstring value)
        {
            return value?.Value;
        }
    }

    /// <summary>
    /// Reads and writes the fields of items by name: CLR properties first, then custom (meta) fields.
    /// </summary>
    public static partial class DataExtensions
    {
        /// <summary>
        /// Gets the value of a property or custom field (null when there is none).
        /// </summary>
        public static object GetValue(this object item, string fieldName)
        {
            var property = FindProperty(item, fieldName);
            if (property != null)
            {
                return property.GetValue(item, null);
            }

            var store = item as IFieldStore;
            if (store == null)
            {
                return null;
            }

            lock (store.Fields)
            {
                object value;
                store.Fields.TryGetValue(fieldName, out value);
                var localized = value as Dictionary<string, string>;
                return localized != null ? new Lstring(localized) : value;
            }
        }

        /// <summary>
        /// Sets a property or custom field; strings and localized strings set the value of the current UI culture.
        /// </summary>
        public static void SetValue(this object item, string fieldName, object value)
        {
            var property = FindProperty(item, fieldName);
            if (property != null)
            {
                if (property.PropertyType == typeof(Lstring))
                {
                    var target = (Lstring)property.GetValue(item, null);
                    if (target != null)
                    {
                        target.Value = value?.ToString();
                    }
                    else
                    {
                        property.SetValue(item, new Lstring(value?.ToString()), null);
                    }

                    return;
                }

                property.SetValue(item, value == null ? null : ConvertTo(value, property.PropertyType), null);
                return;
            }

            var store = item as IFieldStore;
            if (store == null)
            {
                throw new ArgumentException(string.Format("The item of type '{0}' has no field '{1}'.", item.GetType().FullName, fieldName));
            }

            lock (store.Fields)
            {
                object existing;
                store.Fields.TryGetValue(fieldName, out existing);
                if (value is Lstring || existing is Dictionary<string, string>)
                {
                    var localized = existing as Dictionary<string, string> ?? new Dictionary<string, string>();
                    new Lstring(localized).Value = value?.ToString();
                    store.Fields[fieldName] = localized;
                }
                else
                {
                    store.Fields[fieldName] = value;
                }
            }
        }

        /// <summary>
        /// Gets a field as a string in the current UI culture (empty when not set).
        /// </summary>
        public static string GetString(this object item, string fieldName)
        {
            return item.GetString(fieldName, true);
        }

        /// <summary>
        /// Gets a field as a string in the current UI culture, optionally without falling back to another culture.
        /// </summary>
        public static string GetString(this object item, string fieldName, bool useFallback)
        {
            var value = item.GetValue(fieldName);
            var localized = value as Lstring;
            if (localized != null)
            {
                return localized.GetString(CultureInfo.CurrentUICulture, useFallback) ?? string.Empty;
            }

            return value?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Sets a string field in the current UI culture.
        /// </summary>
        public static void SetString(this object item, string fieldName, Lstring value)
        {
            item.SetValue(fieldName, value ?? new Lstring(string.Empty));
        }

        internal static PropertyInfo FindProperty(object item, string fieldName)
        {
            return item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.Name == fieldName && p.GetIndexParameters().Length == 0)
                .OrderBy(p => p.DeclaringType == item.GetType() ? 0 : 1)
                .FirstOrDefault();
        }

        internal static object ConvertTo(object value, Type type)
        {
            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying == typeof(Lstring))
            {
                return new Lstring(value.ToString());
            }

            if (underlying == typeof(string))
            {
                return value.ToString();
            }

            if (underlying == typeof(Guid))
            {
                return Guid.Parse(value.ToString());
            }

            if (underlying.IsEnum)
            {
                return Enum.Parse(underlying, value.ToString(), true);
            }

            if (underlying.IsArray && value is IEnumerable)
            {
                var items = ((IEnumerable)value).Cast<object>().Select(v => ConvertTo(v, underlying.GetElementType())).ToArray();
                var array = Array.CreateInstance(underlying.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }

            return Convert.ChangeType(value is Lstring ? value.ToString() : value, underlying, CultureInfo.InvariantCulture);
        }
    }
}
