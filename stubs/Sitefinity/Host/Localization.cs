// Stand-in for Sitefinity CMS (the host program): resource classes, cultures and culture regions.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Localization.Configuration;
using Telerik.Sitefinity.Localization.Data;

namespace Telerik.Sitefinity.Localization
{
    /// <summary>
    /// Base of resource classes: each localizable string is a property marked with <see cref="ResourceEntryAttribute"/>.
    /// </summary>
    public class Resource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Resource"/> class.
        /// </summary>
        public Resource()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Resource"/> class (the values come from the class itself).
        /// </summary>
        public Resource(ResourceDataProvider dataProvider)
        {
        }

        /// <summary>
        /// Gets the value of the resource entry with the key.
        /// </summary>
        public string this[string key]
        {
            get
            {
                var entry = this.GetType()
                    .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Select(p => p.GetCustomAttribute<ResourceEntryAttribute>())
                    .FirstOrDefault(a => a != null && a.Key == key);
                if (entry == null)
                {
                    throw new KeyNotFoundException(string.Format("The resource class '{0}' has no entry '{1}'.", this.GetType().Name, key));
                }

                return entry.Value;
            }
        }
    }

    /// <summary>
    /// Gives resource values and keeps the registered resource classes.
    /// </summary>
    public static class Res
    {
        /// <summary>
        /// Gets the value of the entry with the key in the resource class.
        /// </summary>
        public static string Get<TRes>(string key)
            where TRes : Resource, new()
        {
            return new TRes()[key];
        }

        /// <summary>
        /// Registers a resource class (nothing to keep: <see cref="Get{TRes}"/> reads the class itself).
        /// </summary>
        public static void RegisterResource<TRes>()
            where TRes : Resource, new()
        {
        }
    }

    /// <summary>
    /// Declares a localizable string of a resource class: its key and value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ResourceEntryAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceEntryAttribute"/> class.
        /// </summary>
        public ResourceEntryAttribute(string key)
        {
            this.Key = key;
        }

        /// <summary>Gets the key.</summary>
        public string Key { get; private set; }

        /// <summary>Gets or sets the value.</summary>
        public string Value { get; set; }

        /// <summary>Gets or sets the description.</summary>
        public string Description { get; set; }

        /// <summary>Gets or sets the date of the last change.</summary>
        public string LastModified { get; set; }
    }

    /// <summary>
    /// Describes a resource class or configuration type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ObjectInfoAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectInfoAttribute"/> class.
        /// </summary>
        public ObjectInfoAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectInfoAttribute"/> class.
        /// </summary>
        public ObjectInfoAttribute(string resourceClassId)
        {
            this.ResourceClassId = resourceClassId;
        }

        /// <summary>Gets or sets the id of the resource class.</summary>
        public string ResourceClassId { get; set; }

        /// <summary>Gets or sets the title.</summary>
        public string Title { get; set; }

        /// <summary>Gets or sets the description.</summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// Descriptions of the common configuration properties.
    /// </summary>
    public class ConfigDescriptions : Resource
    {
        /// <summary>Gets the description of the default provider.</summary>
        [ResourceEntry("DefaultProvider", Value = "The name of the default data provider.")]
        public string DefaultProvider
        {
            get { return this["DefaultProvider"]; }
        }
    }

    /// <summary>
    /// Makes a culture the thread's culture and UI culture until disposed.
    /// </summary>
    public class CultureRegion : IDisposable
    {
        private readonly CultureInfo previousCulture;
        private readonly CultureInfo previousUICulture;

        /// <summary>
        /// Initializes a new instance of the <see cref="CultureRegion"/> class.
        /// </summary>
        public CultureRegion(CultureInfo culture)
        {
            this.previousCulture = Thread.CurrentThread.CurrentCulture;
            this.previousUICulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = this.previousCulture;
            Thread.CurrentThread.CurrentUICulture = this.previousUICulture;
        }
    }
}

namespace Telerik.Sitefinity.Localization.Data
{
    /// <summary>
    /// The data provider of resource classes (their values come from the <see cref="ResourceEntryAttribute"/>s).
    /// </summary>
    public class ResourceDataProvider
    {
    }
}

namespace Telerik.Sitefinity.Localization.Configuration
{
    /// <summary>
    /// The localization configuration: the cultures ("en", the default, and "de").
    /// </summary>
    public class ResourcesConfig : ConfigSection
    {
        /// <summary>
        /// Gets the cultures.
        /// </summary>
        [ConfigurationProperty("cultures")]
        public ConfigElementDictionary<string, CultureElement> Cultures
        {
            get { return (ConfigElementDictionary<string, CultureElement>)this["cultures"]; }
        }

        /// <inheritdoc />
        protected internal override void OnCreated()
        {
            base.OnCreated();
            foreach (var name in new[] { "en", "de" })
            {
                var culture = CultureInfo.GetCultureInfo(name);
                this.Cultures.Add(new CultureElement(this.Cultures) { Key = name, Culture = name, DisplayName = culture.DisplayName });
            }
        }
    }

    /// <summary>
    /// A culture of the application.
    /// </summary>
    public class CultureElement : ConfigElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CultureElement"/> class.
        /// </summary>
        public CultureElement(ConfigElement parent)
            : base(parent)
        {
        }

        /// <summary>Gets or sets the key.</summary>
        [ConfigurationProperty("key", IsKey = true)]
        public string Key
        {
            get { return (string)this["key"]; }
            set { this["key"] = value; }
        }

        /// <summary>Gets or sets the culture name.</summary>
        [ConfigurationProperty("culture")]
        public string Culture
        {
            get { return (string)this["culture"]; }
            set { this["culture"] = value; }
        }

        /// <summary>Gets or sets the display name.</summary>
        [ConfigurationProperty("displayName")]
        public string DisplayName
        {
            get { return (string)this["displayName"]; }
            set { this["displayName"] = value; }
        }
    }
}

namespace Telerik.Sitefinity.Configuration.Web
{
    /// <summary>
    /// A culture as shown in the backend: its name and display name.
    /// </summary>
    public class CultureViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CultureViewModel"/> class from a configured culture.
        /// </summary>
        public CultureViewModel(CultureElement culture)
        {
            this.Culture = culture.Culture;
            this.DisplayName = culture.DisplayName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CultureViewModel"/> class from a culture.
        /// </summary>
        public CultureViewModel(CultureInfo culture)
        {
            this.Culture = culture.Name;
            this.DisplayName = culture.DisplayName;
        }

        /// <summary>Gets or sets the culture name.</summary>
        public string Culture { get; set; }

        /// <summary>Gets or sets the display name.</summary>
        public string DisplayName { get; set; }
    }
}
