// Stand-in for Sitefinity CMS (the host program): start-up of the data area (mapped managers, taxonomies, meta fields).
using System;
using Telerik.Sitefinity.Blogs.Model;
using Telerik.Sitefinity.Data.Metadata;
using Telerik.Sitefinity.Events.Model;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Libraries.Model;
using Telerik.Sitefinity.Lists.Model;
using Telerik.Sitefinity.Metadata.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Modules.Blogs;
using Telerik.Sitefinity.Modules.Events;
using Telerik.Sitefinity.Modules.GenericContent;
using Telerik.Sitefinity.Modules.Libraries;
using Telerik.Sitefinity.Modules.Lists;
using Telerik.Sitefinity.Modules.News;
using Telerik.Sitefinity.News.Model;
using Telerik.Sitefinity.Taxonomies;
using Telerik.Sitefinity.Taxonomies.Model;

namespace Telerik.Sitefinity.Data
{
    /// <summary>
    /// Sets up the data area once: the managers of the built-in content types, the Categories and Tags taxonomies
    /// and the Category and Tags fields of the content types.
    /// </summary>
    internal static class StandInData
    {
        private static readonly object Sync = new object();

        private static bool initialized;

        /// <summary>
        /// Sets up the data area (a second call does nothing).
        /// </summary>
        internal static void Initialize()
        {
            lock (Sync)
            {
                if (initialized)
                {
                    return;
                }

                Map<NewsItem>(NewsManager.GetManager);
                Map<Blog>(BlogsManager.GetManager);
                Map<BlogPost>(BlogsManager.GetManager);
                Map<Calendar>(EventsManager.GetManager);
                Map<Event>(EventsManager.GetManager);
                Map<List>(ListsManager.GetManager);
                Map<ListItem>(ListsManager.GetManager);
                Map<ContentItem>(ContentManager.GetManager);
                Map<MediaContent>(LibrariesManager.GetManager);
                Map<Library>(LibrariesManager.GetManager);
                Map<ITaxonomy>(TaxonomyManager.GetManager);
                Map<Taxon>(TaxonomyManager.GetManager);

                var taxonomies = TaxonomyManager.GetManager();
                CreateTaxonomy<HierarchicalTaxonomy>(taxonomies, TaxonomyManager.CategoriesTaxonomyId, "Categories");
                CreateTaxonomy<FlatTaxonomy>(taxonomies, TaxonomyManager.TagsTaxonomyId, "Tags");
                taxonomies.SaveChanges();

                foreach (var type in new[] { typeof(NewsItem), typeof(BlogPost), typeof(Event), typeof(ListItem), typeof(ContentItem) })
                {
                    var metaType = MetadataManager.GetManager().CreateMetaType(type.Namespace, type.Name);
                    AddTaxonomyField(metaType, "Category", TaxonomyManager.CategoriesTaxonomyId);
                    AddTaxonomyField(metaType, "Tags", TaxonomyManager.TagsTaxonomyId);
                }

                initialized = true;
            }
        }

        private static void Map<T>(Func<string, IManager> create)
        {
            ManagerBase.RegisterMappedManager(t => typeof(T).IsAssignableFrom(t), create);
        }

        private static void CreateTaxonomy<T>(TaxonomyManager manager, Guid id, string name) where T : Taxonomy
        {
            if (manager.GetItemOrDefault(typeof(T), id) == null)
            {
                manager.CreateTaxonomy<T>(id).Name = name;
            }
        }

        private static void AddTaxonomyField(MetaType metaType, string fieldName, Guid taxonomyId)
        {
            var field = new MetaField { FieldName = fieldName, Title = fieldName, ClrType = typeof(TrackedList<Guid>).FullName, TaxonomyId = taxonomyId };
            field.MetaAttributes.Add(new MetaFieldAttribute { Name = "IsBuiltIn", Value = "true" });
            metaType.Fields.Add(field);
        }
    }
}
