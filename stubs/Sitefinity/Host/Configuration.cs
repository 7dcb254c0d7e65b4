// Stand-in for Sitefinity CMS (the host program): configuration elements, sections, dictionaries and the in-memory config store.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Reflection;

namespace Telerik.Sitefinity.Configuration
{
    /// <summary>
    /// A configuration element: its values are read and written by name, falling back to the
    /// <see cref="ConfigurationPropertyAttribute"/> defaults of the properties that declare them.
    /// </summary>
    public class ConfigElement
    {
        private static readonly ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>> Declared =
            new ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>>();

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly ConfigElement parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigElement"/> class.
        /// </summary>
        /// <param name="parent">The parent element.</param>
        public ConfigElement(ConfigElement parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Gets the section that holds this element.
        /// </summary>
        public ConfigSection Section
        {
            get { return this as ConfigSection ?? this.parent?.Section; }
        }

        /// <summary>
        /// Gets or sets the value of the named configuration property.
        /// </summary>
        public object this[string name]
        {
            get
            {
                lock (this.values)
                {
                    object value;
                    if (!this.values.TryGetValue(name, out value))
                    {
                        value = this.DefaultValue(name);
                        if (value is ConfigElement)
                        {
                            this.values[name] = value;
                        }
                    }

                    return value;
                }
            }

            set
            {
                lock (this.values)
                {
                    this.values[name] = value;
                }
            }
        }

        /// <summary>
        /// Gets the value of the property marked as key (<see cref="ConfigurationPropertyAttribute.IsKey"/>).
        /// </summary>
        public object GetKey()
        {
            var key = Properties(this.GetType()).FirstOrDefault(p => p.Value.GetCustomAttribute<ConfigurationPropertyAttribute>().IsKey);
            return key.Key == null ? null : this[key.Key];
        }

        private object DefaultValue(string name)
        {
            PropertyInfo property;
            if (!Properties(this.GetType()).TryGetValue(name, out property))
            {
                return null;
            }

            var type = property.PropertyType;
            if (typeof(ConfigElement).IsAssignableFrom(type))
            {
                return Activator.CreateInstance(type, this);
            }

            var value = property.GetCustomAttribute<ConfigurationPropertyAttribute>().DefaultValue;
            if (value == null || value.GetType() == typeof(object))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            return type.IsInstanceOfType(value) ? value : TypeDescriptor.GetConverter(type).ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, value);
        }

        private static Dictionary<string, PropertyInfo> Properties(Type type)
        {
            return Declared.GetOrAdd(type, t =>
            {
                var map = new Dictionary<string, PropertyInfo>();
                foreach (var property in t.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    var attribute = property.GetCustomAttribute<ConfigurationPropertyAttribute>();
                    if (attribute != null && !map.ContainsKey(attribute.Name))
                    {
                        map.Add(attribute.Name, property);
                    }
                }

                return map;
            });
        }
    }

    /// <summary>
    /// A configuration section: the root element of one configuration type.
    /// </summary>
    public class ConfigSection : ConfigElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigSection"/> class.
        /// </summary>
        public ConfigSection()
            : base(null)
        {
        }

        /// <summary>
        /// Called once after the section is created, to fill in its default content.
        /// </summary>
        protected internal virtual void OnCreated()
        {
        }
    }

    /// <summary>
    /// A dictionary of configuration elements keyed by their key property, in insertion order.
    /// </summary>
    public class ConfigElementDictionary<TKey, TElement> : ConfigElement
        where TElement : ConfigElement
    {
        private readonly List<TElement> elements = new List<TElement>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigElementDictionary{TKey, TElement}"/> class.
        /// </summary>
        /// <param name="parent">The parent element.</param>
        public ConfigElementDictionary(ConfigElement parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Gets the elements.
        /// </summary>
        public IEnumerable<TElement> Elements
        {
            get { return this.Values; }
        }

        /// <summary>
        /// Gets a snapshot of the elements.
        /// </summary>
        public ICollection<TElement> Values
        {
            get
            {
                lock (this.elements)
                {
                    return this.elements.ToList();
                }
            }
        }

        /// <summary>
        /// Gets a snapshot of the keys.
        /// </summary>
        public ICollection<TKey> Keys
        {
            get { return this.Values.Select(e => (TKey)e.GetKey()).ToList(); }
        }

        /// <summary>
        /// Gets the element with the key, or null; setting replaces the element with that key (or adds it).
        /// </summary>
        public TElement this[TKey key]
        {
            get
            {
                lock (this.elements)
                {
                    var index = this.IndexOf(key);
                    return index < 0 ? null : this.elements[index];
                }
            }

            set
            {
                lock (this.elements)
                {
                    var index = this.IndexOf(key);
                    if (index < 0)
                    {
                        this.elements.Add(value);
                    }
                    else
                    {
                        this.elements[index] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the element under its own key.
        /// </summary>
        public void Add(TElement element)
        {
            this.Add((TKey)element.GetKey(), element);
        }

        /// <summary>
        /// Adds the element under the key.
        /// </summary>
        public void Add(TKey key, TElement element)
        {
            lock (this.elements)
            {
                if (this.IndexOf(key) >= 0)
                {
                    throw new ArgumentException(string.Format("An element with the key '{0}' already exists.", key));
                }

                this.elements.Add(element);
            }
        }

        /// <summary>
        /// Removes the element with the key.
        /// </summary>
        public bool Remove(TKey key)
        {
            lock (this.elements)
            {
                var index = this.IndexOf(key);
                if (index >= 0)
                {
                    this.elements.RemoveAt(index);
                }

                return index >= 0;
            }
        }

        /// <summary>
        /// Removes all elements.
        /// </summary>
        public void Clear()
        {
            lock (this.elements)
            {
                this.elements.Clear();
            }
        }

        /// <summary>
        /// Tells whether an element has the key.
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            lock (this.elements)
            {
                return this.IndexOf(key) >= 0;
            }
        }

        private int IndexOf(TKey key)
        {
            return this.elements.FindIndex(e => object.Equals(e.GetKey(), key));
        }
    }

    /// <summary>
    /// Gives the configuration sections: one in-memory instance per section type.
    /// </summary>
    public static class Config
    {
        private static readonly Dictionary<Type, ConfigSection> Sections = new Dictionary<Type, ConfigSection>();

        /// <summary>
        /// Gets the section of the type, creating it with its defaults the first time.
        /// </summary>
        public static T Get<T>()
            where T : ConfigSection, new()
        {
            lock (Sections)
            {
                ConfigSection section;
                if (!Sections.TryGetValue(typeof(T), out section))
                {
                    section = new T();
                    Sections.Add(typeof(T), section);
                    section.OnCreated();
                }

                return (T)section;
            }
        }

        internal static void Set(ConfigSection section)
        {
            lock (Sections)
            {
                Sections[section.GetType()] = section;
            }
        }
    }

    /// <summary>
    /// Reads and saves configuration sections.
    /// </summary>
    public class ConfigManager
    {
        /// <summary>
        /// Gets the configuration manager.
        /// </summary>
        public static ConfigManager GetManager()
        {
            return new ConfigManager();
        }

        /// <summary>
        /// Gets the section of the type.
        /// </summary>
        public T GetSection<T>()
            where T : ConfigSection, new()
        {
            return Config.Get<T>();
        }

        /// <summary>
        /// Saves the section: it becomes the section that <see cref="Config.Get{T}"/> returns.
        /// </summary>
        public void SaveSection(ConfigSection section)
        {
            Config.Set(section);
        }
    }

    /// <summary>
    /// Names the resource entry that describes a configuration property.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DescriptionResourceAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptionResourceAttribute"/> class.
        /// </summary>
        public DescriptionResourceAttribute(Type resourceClass, string resourceName)
        {
            this.ResourceClass = resourceClass;
            this.ResourceName = resourceName;
        }

        /// <summary>
        /// Gets the resource class.
        /// </summary>
        public Type ResourceClass { get; private set; }

        /// <summary>
        /// Gets the name of the resource entry.
        /// </summary>
        public string ResourceName { get; private set; }
    }

    /// <summary>
    /// Settings of one data provider of a module.
    /// </summary>
    public class DataProviderSettings : ConfigElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataProviderSettings"/> class.
        /// </summary>
        public DataProviderSettings(ConfigElement parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Gets or sets the provider name.
        /// </summary>
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        [ConfigurationProperty("title")]
        public string Title
        {
            get { return (string)this["title"]; }
            set { this["title"] = value; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [ConfigurationProperty("description")]
        public string Description
        {
            get { return (string)this["description"]; }
            set { this["description"] = value; }
        }

        /// <summary>
        /// Gets or sets the provider type.
        /// </summary>
        [ConfigurationProperty("type")]
        public Type ProviderType
        {
            get { return (Type)this["type"]; }
            set { this["type"] = value; }
        }

        /// <summary>
        /// Gets or sets the provider parameters.
        /// </summary>
        [ConfigurationProperty("parameters")]
        public NameValueCollection Parameters
        {
            get { return (NameValueCollection)this["parameters"]; }
            set { this["parameters"] = value; }
        }
    }

    /// <summary>
    /// Base of a module's configuration: its data providers and the default one.
    /// </summary>
    public abstract class ModuleConfigBase : ConfigSection
    {
        /// <summary>
        /// Gets or sets the name of the default provider.
        /// </summary>
        [ConfigurationProperty("defaultProvider")]
        public virtual string DefaultProvider
        {
            get { return (string)this["defaultProvider"]; }
            set { this["defaultProvider"] = value; }
        }

        /// <summary>
        /// Gets the providers.
        /// </summary>
        [ConfigurationProperty("providers")]
        public virtual ConfigElementDictionary<string, DataProviderSettings> Providers
        {
            get { return (ConfigElementDictionary<string, DataProviderSettings>)this["providers"]; }
        }

        /// <summary>
        /// Adds the module's default providers.
        /// </summary>
        protected virtual void InitializeDefaultProviders(ConfigElementDictionary<string, DataProviderSettings> providers)
        {
        }

        /// <inheritdoc />
        protected internal override void OnCreated()
        {
            base.OnCreated();
            this.InitializeDefaultProviders(this.Providers);
        }
    }
}
