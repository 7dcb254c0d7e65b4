// Stand-in for Sitefinity CMS (the host program): relations between items (related data fields), kept as content links.
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Sitefinity.ContentLinks;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.Data.ContentLinks;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Lifecycle;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Utilities.TypeConverters;

namespace Telerik.Sitefinity.ContentLinks
{
    /// <summary>
    /// A relation from a parent item's related data field to a child item.
    /// </summary>
    public class ContentLink
    {
        /// <summary>
        /// Gets or sets the id of the parent item (its master).
        /// </summary>
        public Guid ParentItemId { get; set; }

        /// <summary>
        /// Gets or sets the id of the child (related) item.
        /// </summary>
        public Guid ChildItemId { get; set; }

        /// <summary>
        /// Gets or sets the full type name of the child item.
        /// </summary>
        public string ChildItemType { get; set; }

        /// <summary>
        /// Gets or sets the provider of the child item.
        /// </summary>
        public string ChildItemProviderName { get; set; }

        /// <summary>
        /// Gets or sets the related data field of the parent.
        /// </summary>
        public string ComponentPropertyName { get; set; }

        /// <summary>
        /// Gets or sets the position among the field's relations.
        /// </summary>
        public float Ordinal { get; set; }
    }
}

namespace Telerik.Sitefinity.Data.ContentLinks
{
    /// <summary>
    /// Keeps the content links (relations) of all items.
    /// </summary>
    public class ContentLinksManager
    {
        private static readonly List<ContentLink> Links = new List<ContentLink>();

        /// <summary>
        /// Gets the manager.
        /// </summary>
        public static ContentLinksManager GetManager()
        {
            return new ContentLinksManager();
        }

        /// <summary>
        /// Queries the content links.
        /// </summary>
        public IQueryable<ContentLink> GetContentLinks()
        {
            lock (Links)
            {
                return Links.ToList().AsQueryable();
            }
        }

        /// <summary>
        /// Adds a content link.
        /// </summary>
        public void Add(ContentLink link)
        {
            lock (Links)
            {
                Links.Add(link);
            }
        }

        /// <summary>
        /// Removes a content link.
        /// </summary>
        public void Delete(ContentLink link)
        {
            lock (Links)
            {
                Links.Remove(link);
            }
        }
    }
}

namespace Telerik.Sitefinity.RelatedData
{
    /// <summary>
    /// Creates, removes and reads the relations of items' related data fields.
    /// </summary>
    public static class RelatedDataExtensions
    {
        /// <summary>
        /// Relates an item to a parent item's field (once).
        /// </summary>
        public static ContentLink CreateRelation(this IDataItem item, IDataItem relatedItem, string relatedItemFieldName)
        {
            var manager = ContentLinksManager.GetManager();
            var parentId = MasterId(item);
            var childId = MasterId(relatedItem);
            var links = manager.GetContentLinks().Where(l => l.ParentItemId == parentId && l.ComponentPropertyName == relatedItemFieldName).ToList();
            var link = links.FirstOrDefault(l => l.ChildItemId == childId);
            if (link == null)
            {
                var provider = (relatedItem as Content)?.Provider as DataProviderBase;
                link = new ContentLink
                {
                    ParentItemId = parentId,
                    ChildItemId = childId,
                    ChildItemType = relatedItem.GetType().FullName,
                    ChildItemProviderName = provider?.Name,
                    ComponentPropertyName = relatedItemFieldName,
                    Ordinal = links.Count
                };
                manager.Add(link);
            }

            return link;
        }

        /// <summary>
        /// Removes the relation of a parent item's field to a child item.
        /// </summary>
        public static void DeleteRelation(this IDataItem item, Guid childItemId, string childItemProviderName, string childItemType, string relatedItemFieldName)
        {
            var manager = ContentLinksManager.GetManager();
            var parentId = MasterId(item);
            manager.GetContentLinks()
                .Where(l => l.ParentItemId == parentId && l.ChildItemId == childItemId && l.ComponentPropertyName == relatedItemFieldName)
                .ToList()
                .ForEach(manager.Delete);
        }

        /// <summary>
        /// Gets the items related to a parent item's field, in order.
        /// </summary>
        public static IQueryable<IDataItem> GetRelatedItems(this IDataItem item, string fieldName)
        {
            var parentId = MasterId(item);
            return ContentLinksManager.GetManager().GetContentLinks()
                .Where(l => l.ParentItemId == parentId && l.ComponentPropertyName == fieldName)
                .OrderBy(l => l.Ordinal)
                .ToList()
                .Select(l => ManagerBase.GetMappedManager(l.ChildItemType, l.ChildItemProviderName).GetItemOrDefault(TypeResolutionService.ResolveType(l.ChildItemType), l.ChildItemId) as IDataItem)
                .Where(i => i != null)
                .AsQueryable();
        }

        private static Guid MasterId(IDataItem item)
        {
            var lifecycleItem = item as ILifecycleDataItem;
            return lifecycleItem != null && lifecycleItem.Status != ContentLifecycleStatus.Master && lifecycleItem.OriginalContentId != Guid.Empty
                ? lifecycleItem.OriginalContentId
                : item.Id;
        }
    }
}
