// Stand-in for Sitefinity CMS (the host program): content lifecycle (master, temp and live versions of an item).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Model;

namespace Telerik.Sitefinity.Lifecycle
{
    /// <summary>
    /// An item with lifecycle versions: the master, a temp (checked out) and a live (published) version.
    /// </summary>
    public interface ILifecycleDataItem : IDataItem
    {
        /// <summary>
        /// Gets or sets which version the item is.
        /// </summary>
        ContentLifecycleStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the id of the master (empty on the master itself).
        /// </summary>
        Guid OriginalContentId { get; set; }
    }

    /// <summary>
    /// A manager whose items have a lifecycle.
    /// </summary>
    public interface ILifecycleManager : IManager
    {
        /// <summary>
        /// Gets the lifecycle operations.
        /// </summary>
        ILifecycleDecorator Lifecycle { get; }
    }

    /// <summary>
    /// The lifecycle operations on items.
    /// </summary>
    public interface ILifecycleDecorator
    {
        /// <summary>
        /// Returns the temp version to edit (a copy of the master).
        /// </summary>
        ILifecycleDataItem CheckOut(ILifecycleDataItem item);

        /// <summary>
        /// Copies a temp version back to its master, drops the temp and returns the master.
        /// </summary>
        ILifecycleDataItem CheckIn(ILifecycleDataItem item, CultureInfo culture = null, bool checkinFromBackend = false);

        /// <summary>
        /// Makes (or refreshes) the live version from the master and returns it.
        /// </summary>
        ILifecycleDataItem Publish(ILifecycleDataItem item, CultureInfo culture = null);

        /// <summary>
        /// Removes the live version and returns the master.
        /// </summary>
        ILifecycleDataItem Unpublish(ILifecycleDataItem item, CultureInfo culture = null);

        /// <summary>
        /// Returns the live version or null.
        /// </summary>
        ILifecycleDataItem GetLive(ILifecycleDataItem item, CultureInfo culture = null);

        /// <summary>
        /// Returns the master version.
        /// </summary>
        ILifecycleDataItem GetMaster(ILifecycleDataItem item);
    }

    /// <summary>
    /// The lifecycle operations on the items of one provider.
    /// </summary>
    internal partial class LifecycleDecorator : ILifecycleDecorator
    {
        private static readonly string[] NotCopied = { "Id", "Status", "OriginalContentId", "Provider" };

        private readonly DataProviderBase provider;

        internal LifecycleDecorator(DataProviderBase provider)
        {
            this.provider = provider;
        }

        public ILifecycleDataItem CheckOut(ILifecycleDataItem item)
        {
            var master = this.GetMaster(item);
            var temp = this.FindVersion(master, ContentLifecycleStatus.Temp) ?? this.CreateVersion(master, ContentLifecycleStatus.Temp);
            Copy(master, temp);
            return temp;
        }

        public ILifecycleDataItem CheckIn(ILifecycleDataItem item, CultureInfo culture = null, bool checkinFromBackend = false)
        {
            if (item.Status != ContentLifecycleStatus.Temp)
            {
                return this.GetMaster(item);
            }

            var master = this.GetMaster(item);
            Copy(item, master);
            this.provider.Store.Remove(item);
            return master;
        }

        public ILifecycleDataItem Publish(ILifecycleDataItem item, CultureInfo culture = null)
        {
            var master = item.Status == ContentLifecycleStatus.Temp ? this.CheckIn(item) : this.GetMaster(item);
            var live = this.GetLive(master) ?? this.CreateVersion(master, ContentLifecycleStatus.Live);
            Copy(master, live);
            return live;
        }

        public ILifecycleDataItem Unpublish(ILifecycleDataItem item, CultureInfo culture = null)
        {
            var live = this.GetLive(item);
            if (live != null)
            {
                this.provider.Store.Remove(live);
            }

            return this.GetMaster(item);
        }

        public ILifecycleDataItem GetLive(ILifecycleDataItem item, CultureInfo culture = null)
        {
            return item.Status == ContentLifecycleStatus.Live ? item : this.FindVersion(item, ContentLifecycleStatus.Live);
        }

        public ILifecycleDataItem GetMaster(ILifecycleDataItem item)
        {
            if (item.Status == ContentLifecycleStatus.Master)
            {
                return item;
            }

            return this.provider.Store.Items.OfType<ILifecycleDataItem>().FirstOrDefault(i => i.Id == item.OriginalContentId);
        }

        private ILifecycleDataItem FindVersion(ILifecycleDataItem item, ContentLifecycleStatus status)
        {
            var masterId = item.Status == ContentLifecycleStatus.Master ? item.Id : item.OriginalContentId;
            return this.provider.Store.Items.OfType<ILifecycleDataItem>().FirstOrDefault(i => i.OriginalContentId == masterId && i.Status == status);
        }

        private ILifecycleDataItem CreateVersion(ILifecycleDataItem master, ContentLifecycleStatus status)
        {
            var version = (ILifecycleDataItem)this.provider.CreateItem(master.GetType(), Guid.NewGuid());
            version.Status = status;
            version.OriginalContentId = master.Id;
            return version;
        }

        /// <summary>
        /// Copies the fields (custom fields and writable properties) of one version to another.
        /// </summary>
        internal static void Copy(object source, object target)
        {
            var sourceStore = source as IFieldStore;
            var targetStore = target as IFieldStore;
            if (sourceStore != null && targetStore != null)
            {
                lock (sourceStore.Fields)
                {
                    lock (targetStore.Fields)
                    {
                        targetStore.Fields.Clear();
                        foreach (var pair in sourceStore.Fields)
                        {
                            targetStore.Fields[pair.Key] = CloneValue(pair.Value);
                        }
                    }
                }
            }

            var properties = source.GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && !NotCopied.Contains(p.Name));
            foreach (var property in properties)
            {
                var value = property.GetValue(source, null);
                var localized = value as Lstring;
                if (localized != null)
                {
                    if (!IsStoreBacked(source, property.Name, localized))
                    {
                        property.SetValue(target, new Lstring((Dictionary<string, string>)CloneValue(localized.Values)), null);
                    }
                }
                else
                {
                    property.SetValue(target, CloneValue(value), null);
                }
            }
        }

        /// <summary>
        /// Removes the values of one culture from an item's localized fields.
        /// </summary>
        internal static void RemoveCulture(object item, CultureInfo culture)
        {
            foreach (var values in GetLocalizedValues(item))
            {
                lock (values)
                {
                    values.Remove((culture ?? CultureInfo.CurrentUICulture).Name);
                }
            }
        }

        /// <summary>
        /// Gets the culture/value dictionaries of an item's localized fields.
        /// </summary>
        internal static IEnumerable<Dictionary<string, string>> GetLocalizedValues(object item)
        {
            var result = new List<Dictionary<string, string>>();
            var store = item as IFieldStore;
            if (store != null)
            {
                lock (store.Fields)
                {
                    result.AddRange(store.Fields.Values.OfType<Dictionary<string, string>>());
                }
            }

            var properties = item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.PropertyType == typeof(Lstring) && p.GetIndexParameters().Length == 0);
            foreach (var property in properties)
            {
                var value = (Lstring)property.GetValue(item, null);
                if (value != null && !result.Contains(value.Values))
                {
                    result.Add(value.Values);
                }
            }

            return result;
        }

        private static bool IsStoreBacked(object item, string name, Lstring value)
        {
            var store = item as IFieldStore;
            if (store == null)
            {
                return false;
            }

            lock (store.Fields)
            {
                object values;
                return store.Fields.TryGetValue(name, out values) && ReferenceEquals(values, value.Values);
            }
        }

        private static object CloneValue(object value)
        {
            var localized = value as Dictionary<string, string>;
            if (localized != null)
            {
                lock (localized)
                {
                    return new Dictionary<string, string>(localized);
                }
            }

            var list = value as IList;
            if (list != null && !(value is Array) && value.GetType().GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var element in list)
                {
                    copy.Add(element);
                }

                return copy;
            }

            var array = value as Array;
            return array != null ? array.Clone() : value;
        }
    }
}
