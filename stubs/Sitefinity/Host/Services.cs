// Stand-in for Sitefinity CMS (the host program): the fluent module facade, the event hub, security, type resolution and virtual path settings.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using ServiceStack;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Localization;
using Telerik.Sitefinity.Services.Events;

namespace Telerik.Sitefinity.Fluent.Modules
{
    /// <summary>
    /// Entry point of the fluent API.
    /// </summary>
    public static class App
    {
        /// <summary>
        /// Starts a fluent chain.
        /// </summary>
        public static FluentSitefinity WorkWith()
        {
            return new FluentSitefinity();
        }
    }

    /// <summary>
    /// The root of the fluent API.
    /// </summary>
    public class FluentSitefinity
    {
        /// <summary>
        /// Works with the named module.
        /// </summary>
        public ModuleFacade Module(string moduleName)
        {
            return new ModuleFacade();
        }
    }

    /// <summary>
    /// Works with one module.
    /// </summary>
    public class ModuleFacade
    {
        /// <summary>
        /// Starts the registrations made when the module initializes.
        /// </summary>
        public ModuleInitializeFacade Initialize()
        {
            return new ModuleInitializeFacade();
        }
    }

    /// <summary>
    /// Registers what a module brings when it initializes.
    /// </summary>
    public class ModuleInitializeFacade
    {
        /// <summary>
        /// Registers the module's configuration section (created with its defaults).
        /// </summary>
        public ModuleInitializeFacade Configuration<TConfig>()
            where TConfig : ConfigSection, new()
        {
            Config.Get<TConfig>();
            return this;
        }

        /// <summary>
        /// Registers the module's resource class.
        /// </summary>
        public ModuleInitializeFacade Localization<TResource>()
            where TResource : Resource, new()
        {
            Res.RegisterResource<TResource>();
            return this;
        }

        /// <summary>
        /// Hands the plugin to the web-service app host mounted at /restapi.
        /// </summary>
        public ModuleInitializeFacade ServiceStackPlugin(IPlugin plugin, bool requireAuthentication)
        {
            AppHost.Instance.LoadPlugin(plugin);
            return this;
        }
    }
}

namespace Telerik.Sitefinity.Services.Events
{
    /// <summary>
    /// An event raised through the <see cref="EventHub"/>.
    /// </summary>
    public interface IEvent
    {
        /// <summary>Gets or sets the origin of the event.</summary>
        string Origin { get; set; }
    }
}

namespace Telerik.Sitefinity.Services
{
    /// <summary>
    /// Handles an event.
    /// </summary>
    public delegate void SitefinityEventHandler<in TEvent>(TEvent evt);

    /// <summary>
    /// Delivers raised events to the handlers subscribed to their type or to one of its base types or interfaces.
    /// </summary>
    public static class EventHub
    {
        private static readonly List<Subscription> Handlers = new List<Subscription>();

        /// <summary>
        /// Subscribes the handler to events of the type.
        /// </summary>
        public static void Subscribe<TEvent>(SitefinityEventHandler<TEvent> handler)
            where TEvent : IEvent
        {
            lock (Handlers)
            {
                Handlers.Add(new Subscription { EventType = typeof(TEvent), Handler = handler, Invoke = e => handler((TEvent)e) });
            }
        }

        /// <summary>
        /// Removes the handler's subscription to events of the type.
        /// </summary>
        public static void Unsubscribe<TEvent>(SitefinityEventHandler<TEvent> handler)
            where TEvent : IEvent
        {
            lock (Handlers)
            {
                Handlers.RemoveAll(h => h.EventType == typeof(TEvent) && Equals(h.Handler, handler));
            }
        }

        /// <summary>
        /// Delivers the event to each handler subscribed to its type, a base type or an interface of it.
        /// </summary>
        public static void Raise(IEvent evt)
        {
            List<Subscription> targets;
            lock (Handlers)
            {
                targets = Handlers.Where(h => h.EventType.IsInstanceOfType(evt)).ToList();
            }

            targets.ForEach(h => h.Invoke(evt));
        }

        private class Subscription
        {
            public Type EventType;
            public Delegate Handler;
            public Action<IEvent> Invoke;
        }
    }
}

namespace Telerik.Sitefinity.Security
{
    /// <summary>
    /// Security: the signed-in backend user is one fixed administrator.
    /// </summary>
    public static class SecurityManager
    {
        /// <summary>
        /// Gets the id of the current user (the administrator).
        /// </summary>
        public static Guid GetCurrentUserId()
        {
            return new Guid("F669D9A7-009D-4D83-DDAA-000000000020");
        }
    }
}

namespace Telerik.Sitefinity.Utilities.TypeConverters
{
    /// <summary>
    /// Resolves type names: types registered at run time first, then the loaded assemblies.
    /// </summary>
    public static class TypeResolutionService
    {
        private static readonly Dictionary<string, Type> Registered = new Dictionary<string, Type>();

        /// <summary>
        /// Resolves the (full or assembly qualified) type name; throws when no type has it.
        /// </summary>
        public static Type ResolveType(string typeName)
        {
            Type type = null;
            if (!string.IsNullOrWhiteSpace(typeName))
            {
                var fullName = typeName.Split(',')[0].Trim();
                lock (Registered)
                {
                    Registered.TryGetValue(fullName, out type);
                }

                type = type ?? Type.GetType(typeName, false) ?? AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType(fullName, false))
                    .FirstOrDefault(t => t != null);
            }

            if (type == null)
            {
                throw new TypeLoadException(string.Format("Could not resolve the type '{0}'.", typeName));
            }

            return type;
        }

        /// <summary>
        /// Registers a type made at run time so that its full name resolves to it.
        /// </summary>
        internal static void RegisterType(Type type)
        {
            lock (Registered)
            {
                Registered[type.FullName] = type;
            }
        }
    }
}

namespace Telerik.Sitefinity.Abstractions.VirtualPath.Configuration
{
    /// <summary>
    /// The virtual path settings: which resolver serves which virtual paths.
    /// </summary>
    public class VirtualPathSettingsConfig : ConfigSection
    {
        /// <summary>
        /// Gets the virtual paths.
        /// </summary>
        [ConfigurationProperty("virtualPaths")]
        public ConfigElementDictionary<string, VirtualPathElement> VirtualPaths
        {
            get { return (ConfigElementDictionary<string, VirtualPathElement>)this["virtualPaths"]; }
        }
    }

    /// <summary>
    /// A virtual path (a trailing "*" matches everything below it), the resolver that serves it and where the resolver looks.
    /// </summary>
    public class VirtualPathElement : ConfigElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualPathElement"/> class.
        /// </summary>
        public VirtualPathElement(ConfigElement parent)
            : base(parent)
        {
        }

        /// <summary>Gets or sets the virtual path.</summary>
        [ConfigurationProperty("virtualPath", IsKey = true, IsRequired = true)]
        public string VirtualPath
        {
            get { return (string)this["virtualPath"]; }
            set { this["virtualPath"] = value; }
        }

        /// <summary>Gets or sets the name of the resolver.</summary>
        [ConfigurationProperty("resolverName")]
        public string ResolverName
        {
            get { return (string)this["resolverName"]; }
            set { this["resolverName"] = value; }
        }

        /// <summary>Gets or sets where the resolver looks (for embedded resources: the assembly name).</summary>
        [ConfigurationProperty("resourceLocation")]
        public string ResourceLocation
        {
            get { return (string)this["resourceLocation"]; }
            set { this["resourceLocation"] = value; }
        }
    }
}
