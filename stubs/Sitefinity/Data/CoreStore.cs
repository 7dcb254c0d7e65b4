// Stand-in for Sitefinity CMS (the host program): the in-memory item store of a provider (OpenAccess context).
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.OpenAccess.Metadata;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.SitefinityExceptions;

namespace Telerik.Sitefinity.Data
{
    /// <summary>
    /// A provider working on an OpenAccess context.
    /// </summary>
    public interface IOpenAccessDataProvider
    {
        /// <summary>
        /// Gets or sets the provider's context (set by the manager that creates the provider).
        /// </summary>
        OpenAccessProviderContext Context { get; set; }

        /// <summary>
        /// Gets the metadata source describing the provider's persistent types.
        /// </summary>
        MetadataSource GetMetaDataSource(IDatabaseMappingContext context);
    }

    /// <summary>
    /// The items of a provider, kept in memory; additions and removals are pending until SaveChanges.
    /// </summary>
    public partial class OpenAccessProviderContext
    {
        private readonly List<object> items = new List<object>();
        private readonly List<object> added = new List<object>();
        private readonly List<object> removed = new List<object>();

        /// <summary>
        /// Adds an item.
        /// </summary>
        public void Add(object entity)
        {
            lock (this.items)
            {
                if (!this.items.Contains(entity))
                {
                    this.items.Add(entity);
                    this.added.Add(entity);
                }
            }
        }

        /// <summary>
        /// Removes an item.
        /// </summary>
        public void Remove(object entity)
        {
            lock (this.items)
            {
                if (this.items.Remove(entity) && !this.added.Remove(entity))
                {
                    this.removed.Add(entity);
                }
            }
        }

        /// <summary>
        /// Gets an item by its id; throws ItemNotFoundException when there is none.
        /// </summary>
        public T GetItemById<T>(string id)
        {
            var item = this.GetAll<T>().FirstOrDefault(i => string.Equals(GetId(i).ToString(), id, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                throw new ItemNotFoundException(string.Format("No item of type '{0}' with id '{1}' exists.", typeof(T).FullName, id));
            }

            return item;
        }

        /// <summary>
        /// Queries the items of a type.
        /// </summary>
        public IQueryable<T> GetAll<T>()
        {
            return this.Items.OfType<T>().AsQueryable();
        }

        /// <summary>
        /// Commits the pending additions and removals; an added item's LastModified is set when it is committed.
        /// </summary>
        public void SaveChanges()
        {
            lock (this.items)
            {
                foreach (var item in this.added)
                {
                    var property = item.GetType().GetProperty("LastModified");
                    if (property != null && property.CanWrite && property.PropertyType == typeof(DateTime) && (DateTime)property.GetValue(item, null) == default(DateTime))
                    {
                        property.SetValue(item, DateTime.UtcNow, null);
                    }
                }

                this.added.Clear();
                this.removed.Clear();
            }
        }

        /// <summary>
        /// Drops the pending additions and restores the pending removals.
        /// </summary>
        public void ClearChanges()
        {
            lock (this.items)
            {
                this.added.ForEach(i => this.items.Remove(i));
                this.items.AddRange(this.removed);
                this.added.Clear();
                this.removed.Clear();
            }
        }

        internal List<object> Items
        {
            get { lock (this.items) { return this.items.ToList(); } }
        }

        internal static Guid GetId(object item)
        {
            var dataItem = item as IDataItem;
            if (dataItem != null)
            {
                return dataItem.Id;
            }

            var property = item?.GetType().GetProperty("Id");
            return property != null && property.PropertyType == typeof(Guid) ? (Guid)property.GetValue(item, null) : Guid.Empty;
        }
    }

    /// <summary>
    /// Access to the context of OpenAccess providers.
    /// </summary>
    public static partial class OpenAccessProviderExtensions
    {
        /// <summary>
        /// Gets the provider's context.
        /// </summary>
        public static OpenAccessProviderContext GetContext(this IOpenAccessDataProvider provider)
        {
            return provider.Context;
        }
    }
}
