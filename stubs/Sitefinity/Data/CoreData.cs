// Stand-in for Sitefinity CMS (the host program): managers, data providers and their in-memory item stores.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Lifecycle;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.SitefinityExceptions;
using Telerik.Sitefinity.Utilities.TypeConverters;

namespace Telerik.Sitefinity.Data
{
    /// <summary>
    /// Returns the name of a manager's default provider.
    /// </summary>
    public delegate string GetDefaultProvider();

    /// <summary>
    /// A manager of the items of one or more types, working on one data provider.
    /// </summary>
    public interface IManager : IDisposable
    {
        /// <summary>
        /// Gets the provider the manager works on.
        /// </summary>
        DataProviderBase Provider { get; }

        /// <summary>
        /// Gets all providers of the manager.
        /// </summary>
        IEnumerable<DataProviderBase> Providers { get; }

        /// <summary>
        /// Creates an item of the given type.
        /// </summary>
        object CreateItem(Type itemType);

        /// <summary>
        /// Gets an item; throws ItemNotFoundException when it does not exist.
        /// </summary>
        object GetItem(Type itemType, Guid id);

        /// <summary>
        /// Gets an item or null.
        /// </summary>
        object GetItemOrDefault(Type itemType, Guid id);

        /// <summary>
        /// Deletes an item (with all its lifecycle versions).
        /// </summary>
        void DeleteItem(object item);

        /// <summary>
        /// Deletes one language of an item; the item goes when no language is left.
        /// </summary>
        void DeleteItem(object item, CultureInfo language);

        /// <summary>
        /// Commits the changes made since the last commit.
        /// </summary>
        void SaveChanges();

        /// <summary>
        /// Drops the items added and restores the items removed since the last commit.
        /// </summary>
        void CancelChanges();
    }

    /// <summary>
    /// Maps item types to their managers.
    /// </summary>
    public static partial class ManagerBase
    {
        private static readonly List<KeyValuePair<Func<Type, bool>, Func<string, IManager>>> MappedManagers = new List<KeyValuePair<Func<Type, bool>, Func<string, IManager>>>();

        /// <summary>
        /// Registers a manager factory (taking a provider name) for the item types it handles.
        /// </summary>
        internal static void RegisterMappedManager(Func<Type, bool> handles, Func<string, IManager> create)
        {
            lock (MappedManagers)
            {
                MappedManagers.Add(new KeyValuePair<Func<Type, bool>, Func<string, IManager>>(handles, create));
            }
        }

        /// <summary>
        /// Gets the manager of a type (by full name) with its default provider.
        /// </summary>
        public static IManager GetMappedManager(string typeName)
        {
            return GetMappedManager(typeName, null);
        }

        /// <summary>
        /// Gets the manager of a type (by full name) with the named provider.
        /// </summary>
        public static IManager GetMappedManager(string typeName, string providerName)
        {
            return GetMappedManager(TypeResolutionService.ResolveType(typeName), providerName);
        }

        /// <summary>
        /// Gets the manager of a type with the named provider.
        /// </summary>
        public static IManager GetMappedManager(Type itemType, string providerName)
        {
            Func<string, IManager> create;
            lock (MappedManagers)
            {
                create = MappedManagers.Where(m => m.Key(itemType)).Select(m => m.Value).FirstOrDefault();
            }

            if (create == null)
            {
                throw new ArgumentException(string.Format("No manager is mapped to the type '{0}'.", itemType.FullName));
            }

            return create(string.IsNullOrEmpty(providerName) ? null : providerName);
        }
    }

    /// <summary>
    /// The base of the managers: a manager works on one provider; providers are created once per manager type and name
    /// (from the module config's providers, or else the default provider of type TProvider) and keep their items in memory.
    /// </summary>
    public abstract partial class ManagerBase<TProvider> : IManager where TProvider : DataProviderBase
    {
        /// <summary>
        /// The default provider name of a manager that has no configured providers.
        /// </summary>
        internal const string DefaultProviderName = "OpenAccessDataProvider";

        private static readonly Dictionary<string, DataProviderBase> ProviderInstances = new Dictionary<string, DataProviderBase>();

        /// <summary>
        /// Creates the manager with the named provider.
        /// </summary>
        protected ManagerBase(string providerName)
            : this(providerName, null)
        {
        }

        /// <summary>
        /// Creates the manager with the named provider in a named transaction.
        /// </summary>
        protected ManagerBase(string providerName, string transactionName)
        {
            this.Provider = this.GetProvider(string.IsNullOrEmpty(providerName) ? this.GetDefaultProviderName() : providerName);
        }

        /// <summary>
        /// Gets the name of the module the manager belongs to.
        /// </summary>
        public abstract string ModuleName { get; }

        /// <summary>
        /// Gets the provider the manager works on.
        /// </summary>
        public TProvider Provider { get; private set; }

        /// <summary>
        /// Gets all providers of the manager.
        /// </summary>
        public IEnumerable<DataProviderBase> Providers
        {
            get
            {
                var settings = this.ProvidersSettings;
                return settings == null
                    ? new DataProviderBase[] { this.Provider }
                    : settings.Values.Select(s => (DataProviderBase)this.GetProvider(s.Name)).ToArray();
            }
        }

        DataProviderBase IManager.Provider
        {
            get { return this.Provider; }
        }

        /// <summary>
        /// Gets the delegate returning the default provider name (none: the first configured provider).
        /// </summary>
        protected virtual GetDefaultProvider DefaultProviderDelegate
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the configured providers (none: one default provider of type TProvider).
        /// </summary>
        protected virtual ConfigElementDictionary<string, DataProviderSettings> ProvidersSettings
        {
            get { return null; }
        }

        /// <summary>
        /// Creates a manager of type TManager with its default provider.
        /// </summary>
        public static TManager GetManager<TManager>() where TManager : ManagerBase<TProvider>
        {
            return GetManager<TManager>(null, null);
        }

        /// <summary>
        /// Creates a manager of type TManager with the named provider.
        /// </summary>
        public static TManager GetManager<TManager>(string providerName) where TManager : ManagerBase<TProvider>
        {
            return GetManager<TManager>(providerName, null);
        }

        /// <summary>
        /// Creates a manager of type TManager with the named provider in a named transaction.
        /// </summary>
        public static TManager GetManager<TManager>(string providerName, string transactionName) where TManager : ManagerBase<TProvider>
        {
            return (TManager)Activator.CreateInstance(typeof(TManager), string.IsNullOrEmpty(providerName) ? null : providerName, transactionName);
        }

        /// <summary>
        /// Creates an item of the given type.
        /// </summary>
        public virtual object CreateItem(Type itemType)
        {
            return this.Provider.CreateItem(itemType, Guid.NewGuid());
        }

        /// <summary>
        /// Creates an item of the given type with the given id.
        /// </summary>
        public virtual object CreateItem(Type itemType, Guid id)
        {
            return this.Provider.CreateItem(itemType, id);
        }

        /// <summary>
        /// Gets an item; throws ItemNotFoundException when it does not exist.
        /// </summary>
        public virtual object GetItem(Type itemType, Guid id)
        {
            var item = this.GetItemOrDefault(itemType, id);
            if (item == null)
            {
                throw new ItemNotFoundException(string.Format("No item of type '{0}' with id '{1}' exists.", itemType?.FullName, id));
            }

            return item;
        }

        /// <summary>
        /// Gets an item or null.
        /// </summary>
        public virtual object GetItemOrDefault(Type itemType, Guid id)
        {
            return this.Provider.GetItemOrDefault(itemType, id);
        }

        /// <summary>
        /// Queries the items of a type.
        /// </summary>
        public virtual IQueryable<TElement> GetItems<TElement>()
        {
            return this.Provider.GetItems<TElement>();
        }

        /// <summary>
        /// Deletes an item (with all its lifecycle versions).
        /// </summary>
        public virtual void DeleteItem(object item)
        {
            this.Provider.DeleteItem(item);
        }

        /// <summary>
        /// Deletes one language of an item; the item goes when no language is left.
        /// </summary>
        public virtual void DeleteItem(object item, CultureInfo language)
        {
            this.Provider.DeleteItem(item, language);
        }

        /// <summary>
        /// Commits the changes made since the last commit.
        /// </summary>
        public virtual void SaveChanges()
        {
            this.Provider.Store.SaveChanges();
        }

        /// <summary>
        /// Drops the items added and restores the items removed since the last commit.
        /// </summary>
        public virtual void CancelChanges()
        {
            this.Provider.Store.ClearChanges();
        }

        /// <summary>
        /// Does nothing: the items stay in memory.
        /// </summary>
        public virtual void Dispose()
        {
        }

        private string GetDefaultProviderName()
        {
            var name = this.DefaultProviderDelegate?.Invoke();
            if (string.IsNullOrEmpty(name))
            {
                name = this.ProvidersSettings?.Values.Select(s => s.Name).FirstOrDefault();
            }

            return string.IsNullOrEmpty(name) ? DefaultProviderName : name;
        }

        private TProvider GetProvider(string name)
        {
            lock (ProviderInstances)
            {
                var key = this.GetType().FullName + "|" + name;
                DataProviderBase provider;
                if (!ProviderInstances.TryGetValue(key, out provider))
                {
                    var settings = this.ProvidersSettings;
                    if (settings != null)
                    {
                        var providerSettings = settings[name];
                        if (providerSettings == null)
                        {
                            throw new ArgumentException(string.Format("The provider '{0}' is not configured for '{1}'.", name, this.GetType().FullName));
                        }

                        provider = (DataProviderBase)Activator.CreateInstance(providerSettings.ProviderType);
                        provider.Title = providerSettings.Title;
                        provider.ApplicationName = providerSettings.Parameters?["applicationName"];
                    }
                    else if (name == this.GetDefaultProviderName())
                    {
                        provider = (DataProviderBase)Activator.CreateInstance(typeof(TProvider), true);
                        provider.Title = "Default";
                    }
                    else
                    {
                        throw new ArgumentException(string.Format("The provider '{0}' is not configured for '{1}'.", name, this.GetType().FullName));
                    }

                    provider.Name = name;
                    provider.ApplicationName = provider.ApplicationName ?? "/" + this.ModuleName;
                    var openAccessProvider = provider as IOpenAccessDataProvider;
                    if (openAccessProvider != null)
                    {
                        openAccessProvider.Context = provider.Store;
                    }

                    ProviderInstances[key] = provider;
                }

                return (TProvider)provider;
            }
        }
    }

    /// <summary>
    /// The base of the managers of content items with a lifecycle (master, temp and live versions).
    /// </summary>
    public abstract partial class ContentManagerBase<TProvider> : ManagerBase<TProvider>, ILifecycleManager where TProvider : DataProviderBase
    {
        private ILifecycleDecorator lifecycle;

        /// <summary>
        /// Creates the manager with the named provider in a named transaction.
        /// </summary>
        protected ContentManagerBase(string providerName, string transactionName)
            : base(providerName, transactionName)
        {
        }

        /// <summary>
        /// Gets the lifecycle operations of the manager's items.
        /// </summary>
        public ILifecycleDecorator Lifecycle
        {
            get { return this.lifecycle ?? (this.lifecycle = new LifecycleDecorator(this.Provider)); }
        }
    }

    /// <summary>
    /// The base of data providers: each keeps its items in an in-memory store.
    /// </summary>
    public abstract partial class DataProviderBase
    {
        internal readonly OpenAccessProviderContext Store = new OpenAccessProviderContext();

        /// <summary>
        /// Gets the provider name.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets or sets the provider title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the application name that the provider's items carry.
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// Gets the root key of the provider.
        /// </summary>
        public virtual string RootKey
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// Gets the item types the provider keeps.
        /// </summary>
        public virtual Type[] GetKnownTypes()
        {
            return new Type[0];
        }

        /// <summary>
        /// Creates an item of the given type, adds it to the store and returns it.
        /// </summary>
        public virtual object CreateItem(Type itemType, Guid id)
        {
            var item = Activator.CreateInstance(itemType, true);
            var content = item as Content;
            if (content != null)
            {
                content.Id = id;
                content.Provider = this;
            }
            else
            {
                var idProperty = itemType.GetProperty("Id");
                if (idProperty != null && idProperty.CanWrite)
                {
                    idProperty.SetValue(item, id, null);
                }
            }

            this.Store.Add(item);
            return item;
        }

        /// <summary>
        /// Gets an item of the given type (or a subtype) by id, or null.
        /// </summary>
        public virtual object GetItemOrDefault(Type itemType, Guid id)
        {
            return this.Store.Items.FirstOrDefault(i => (itemType == null || itemType.IsInstanceOfType(i)) && OpenAccessProviderContext.GetId(i) == id);
        }

        /// <summary>
        /// Queries the items of a type.
        /// </summary>
        public virtual IQueryable<TElement> GetItems<TElement>()
        {
            return this.Store.GetAll<TElement>();
        }

        /// <summary>
        /// Deletes an item with its lifecycle versions.
        /// </summary>
        public virtual void DeleteItem(object item)
        {
            foreach (var version in this.GetVersions(item))
            {
                this.Store.Remove(version);
            }
        }

        /// <summary>
        /// Deletes one language of an item and its versions; the item goes when no language is left.
        /// </summary>
        public virtual void DeleteItem(object item, CultureInfo language)
        {
            foreach (var version in this.GetVersions(item))
            {
                LifecycleDecorator.RemoveCulture(version, language);
            }

            var localizable = item as ILocalizable;
            if (localizable == null || localizable.AvailableLanguages.Length == 0)
            {
                this.DeleteItem(item);
            }
        }

        internal IEnumerable<object> GetVersions(object item)
        {
            var lifecycleItem = item as ILifecycleDataItem;
            if (lifecycleItem == null)
            {
                return new[] { item };
            }

            var masterId = lifecycleItem.Status == ContentLifecycleStatus.Master || lifecycleItem.OriginalContentId == Guid.Empty ? lifecycleItem.Id : lifecycleItem.OriginalContentId;
            return this.Store.Items.OfType<ILifecycleDataItem>().Where(i => i.Id == masterId || i.OriginalContentId == masterId).Cast<object>().Concat(new[] { item }).Distinct().ToList();
        }
    }
}
