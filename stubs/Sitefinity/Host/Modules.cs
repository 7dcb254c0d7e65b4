// Stand-in for Sitefinity CMS (the host program): modules, their settings, the site initializer and the system configuration.
using System;
using System.Configuration;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Services;

namespace Telerik.Sitefinity.Services
{
    /// <summary>
    /// When a module starts.
    /// </summary>
    public enum StartupType
    {
        /// <summary>Started with the application.</summary>
        OnApplicationStart,

        /// <summary>Not started.</summary>
        Disabled
    }

    /// <summary>
    /// Options of a system restart.
    /// </summary>
    [Flags]
    public enum SystemRestartFlags
    {
        /// <summary>The default restart.</summary>
        Default = 0
    }

    /// <summary>
    /// The reason of an operation such as a restart.
    /// </summary>
    public class OperationReason
    {
        /// <summary>
        /// Gets the key of the reason.
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Creates a reason from its key.
        /// </summary>
        public static OperationReason FromKey(string key)
        {
            return new OperationReason { Key = key };
        }
    }

    /// <summary>
    /// A module of the application.
    /// </summary>
    public interface IModule
    {
        /// <summary>Gets when the module starts.</summary>
        StartupType Startup { get; }

        /// <summary>Gets the id of the module's backend page.</summary>
        Guid LandingPageId { get; }

        /// <summary>Initializes the module with its settings.</summary>
        void Initialize(ModuleSettings settings);

        /// <summary>Installs the module the first time it starts.</summary>
        void Install(SiteInitializer initializer);

        /// <summary>Upgrades the module installed with an older version.</summary>
        void Upgrade(SiteInitializer initializer, Version upgradeFrom);
    }

    /// <summary>
    /// Base class of modules.
    /// </summary>
    public abstract class ModuleBase : IModule
    {
        /// <inheritdoc />
        public StartupType Startup { get; private set; }

        /// <inheritdoc />
        public virtual Guid LandingPageId
        {
            get { return Guid.Empty; }
        }

        /// <summary>Gets the managers that the module uses.</summary>
        public virtual Type[] Managers
        {
            get { return new Type[0]; }
        }

        /// <inheritdoc />
        public virtual void Initialize(ModuleSettings settings)
        {
            this.Startup = settings.StartupType;
        }

        /// <inheritdoc />
        public virtual void Install(SiteInitializer initializer)
        {
        }

        /// <inheritdoc />
        public virtual void Upgrade(SiteInitializer initializer, Version upgradeFrom)
        {
        }

        /// <summary>
        /// Gets the module's configuration section.
        /// </summary>
        protected virtual ConfigSection GetModuleConfig()
        {
            return null;
        }
    }

    /// <summary>
    /// A built-in module that needs nothing beyond its name (its content lives in the managers).
    /// </summary>
    internal class BuiltInModule : ModuleBase
    {
    }

    /// <summary>
    /// Settings of a module: name, type, startup and the version it was installed with.
    /// </summary>
    public class ModuleSettings : ConfigElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleSettings"/> class.
        /// </summary>
        public ModuleSettings(ConfigElement parent)
            : base(parent)
        {
        }

        /// <summary>Gets or sets the module name.</summary>
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        /// <summary>Gets or sets the title.</summary>
        [ConfigurationProperty("title")]
        public string Title
        {
            get { return (string)this["title"]; }
            set { this["title"] = value; }
        }

        /// <summary>Gets or sets the description.</summary>
        [ConfigurationProperty("description")]
        public string Description
        {
            get { return (string)this["description"]; }
            set { this["description"] = value; }
        }

        /// <summary>Gets or sets the (assembly qualified) name of the module type.</summary>
        [ConfigurationProperty("type")]
        public string Type
        {
            get { return (string)this["type"]; }
            set { this["type"] = value; }
        }

        /// <summary>Gets or sets when the module starts.</summary>
        [ConfigurationProperty("startupType", DefaultValue = StartupType.OnApplicationStart)]
        public StartupType StartupType
        {
            get { return (StartupType)this["startupType"]; }
            set { this["startupType"] = value; }
        }

        /// <summary>Gets or sets the version the module was installed or last upgraded with; null when not installed.</summary>
        [ConfigurationProperty("version")]
        public Version Version
        {
            get { return (Version)this["version"]; }
            set { this["version"] = value; }
        }
    }
}

namespace Telerik.Sitefinity.Configuration
{
    /// <summary>
    /// Settings of an application module.
    /// </summary>
    public class AppModuleSettings : ModuleSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AppModuleSettings"/> class.
        /// </summary>
        public AppModuleSettings(ConfigElement parent)
            : base(parent)
        {
        }
    }

    /// <summary>
    /// The system configuration: the application modules (the built-in ones listed by default).
    /// </summary>
    public class SystemConfig : ConfigSection
    {
        /// <summary>
        /// Gets the application modules.
        /// </summary>
        [ConfigurationProperty("applicationModules")]
        public ConfigElementDictionary<string, AppModuleSettings> ApplicationModules
        {
            get { return (ConfigElementDictionary<string, AppModuleSettings>)this["applicationModules"]; }
        }

        /// <inheritdoc />
        protected internal override void OnCreated()
        {
            base.OnCreated();
            this.AddModule("News", typeof(Telerik.Sitefinity.Modules.News.NewsModule));
            this.AddModule("Blogs", typeof(Telerik.Sitefinity.Modules.Blogs.BlogsModule));
            this.AddModule("Events", typeof(Telerik.Sitefinity.Modules.Events.EventsModule));
            this.AddModule("Lists", typeof(Telerik.Sitefinity.Modules.Lists.ListsModule));
            this.AddModule("GenericContent", typeof(Telerik.Sitefinity.Modules.GenericContent.ContentModule));
            this.AddModule("Libraries", typeof(Telerik.Sitefinity.Modules.Libraries.LibrariesModule));
            this.AddModule("Pages", typeof(BuiltInModule));
            this.AddModule("Taxonomies", typeof(Telerik.Sitefinity.Modules.Taxonomies.TaxonomyModule));
            this.AddModule("ModuleBuilder", typeof(BuiltInModule));
        }

        private void AddModule(string name, Type type)
        {
            this.ApplicationModules.Add(new AppModuleSettings(this.ApplicationModules) { Name = name, Title = name, Type = type.FullName });
        }
    }
}

namespace Telerik.Sitefinity.Abstractions
{
    /// <summary>
    /// Ids of the common backend page groups.
    /// </summary>
    public static class CommonNode
    {
        /// <summary>The "Content" group of backend pages.</summary>
        public static readonly Guid TypesOfContent = new Guid("8B4A2D3C-1F3E-4A57-9C3B-0D5E6F7A8B91");
    }

    /// <summary>
    /// Passed to modules when they are installed or upgraded.
    /// </summary>
    public partial class SiteInitializer
    {
        /// <summary>The id of the backend HTML5 page template.</summary>
        public static readonly Guid BackendHtml5TemplateId = new Guid("F669D9A7-009D-4D83-DDAA-000000000002");

        /// <summary>
        /// Initializes a new instance of the <see cref="SiteInitializer"/> class.
        /// </summary>
        public SiteInitializer()
        {
            this.Context = new InstallContext();
        }

        /// <summary>
        /// Gets the id of the current site's front-end root page node.
        /// </summary>
        public static Guid CurrentFrontendRootNodeId { get; } = new Guid("F669D9A7-009D-4D83-DDAA-000000000001");

        /// <summary>
        /// Gets the installation context.
        /// </summary>
        public InstallContext Context { get; private set; }
    }

    /// <summary>
    /// The context of an installation: the configuration being installed.
    /// </summary>
    public class InstallContext
    {
        /// <summary>
        /// Gets the configuration section of the type.
        /// </summary>
        public T GetConfig<T>()
            where T : ConfigSection, new()
        {
            return Config.Get<T>();
        }
    }
}
