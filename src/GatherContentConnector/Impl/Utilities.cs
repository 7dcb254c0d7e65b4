/*
 * Static helpers that let the GatherContent connector describe Sitefinity content types and import
 * GatherContent items into them. Reflection and Sitefinity metadata are read to list importable
 * fields, with their type, category and order. The per-importer field settings in
 * GatherContentConfig override those values where present. Other helpers resolve providers, parent
 * items, templates and importers for a type, set the import order of a GatherContent item
 * hierarchy, and find earlier mappings from import logs. The rest download, upload and publish
 * media files. No state is kept between calls, but several methods read the current site from
 * SystemManager.CurrentContext, so they need a site context to run in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using Telerik.Sitefinity;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Libraries.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Multisite;
using Telerik.Sitefinity.Multisite.Model;
using Telerik.Sitefinity.Localization;
using Telerik.Sitefinity.Workflow;
using Telerik.Sitefinity.Lists.Model;
using Telerik.Sitefinity.Metadata.Model;
using Telerik.Sitefinity.Modules.Libraries;
using Telerik.Sitefinity.Modules.Libraries.Configuration;
using Telerik.Sitefinity.Modules.Pages;
using Telerik.Sitefinity.Pages.Model;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.Utilities.TypeConverters;
using System.Net.Http;
using Telerik.Sitefinity.DynamicModules.Builder;
using Telerik.Sitefinity.DynamicModules;
using GatherContent.API.Models;
using GatherContentConnector.Configuration;
using GatherContentConnector.Interfaces;
using GatherContentConnector.Models;
using System.Dynamic;
using GatherContentConnector.Web.Services.Model;
using GatherContentConnector.Web.Services;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.Data.Metadata;
using Telerik.Sitefinity.Lifecycle;
using Telerik.Sitefinity.Blogs.Model;
using Telerik.Sitefinity.Taxonomies;
using Telerik.Sitefinity.Taxonomies.Model;
using Telerik.Sitefinity.Versioning.Serialization.Attributes;
using GatherContent.API;
using System.Threading;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.DynamicModules.Builder.Model;
using Telerik.Sitefinity.Events.Model;
using Telerik.Sitefinity.Modules.Blogs;
using Telerik.Sitefinity.Modules.Events;
using Telerik.Sitefinity.Modules.Lists;

namespace GatherContentConnector.Impl
{
    /// <summary>
    /// Stateless holder of static helpers; every member reads Sitefinity managers or configuration
    /// on each call.
    /// </summary>
    public class Utilities
    {
        public static IEnumerable<PropertyInfo> GetClrProperties(Type sitefinityType)
        {

            // A property is kept when it has UserFriendlyDataType or CommonProperty, or when it is
            // Keywords or HtmlTitle with a MetadataMapping attribute. It is then dropped if it is
            // hidden, marked non-serializable, or carries a Searchable attribute whose
            // IsSearchable is false.
            return sitefinityType.GetProperties().Where(property => (property.CustomAttributes.Any(attr => attr.AttributeType == typeof(UserFriendlyDataTypeAttribute))
            || (property.CustomAttributes.Any(attr => attr.AttributeType == typeof(CommonPropertyAttribute)))
            || ((property.Name == "Keywords" || property.Name == "HtmlTitle") && property.CustomAttributes.Any(attr => attr.AttributeType == typeof(MetadataMappingAttribute)))
            )&& (!property.CustomAttributes.Any(attr => attr.AttributeType == typeof(HideFieldAttribute))
            && (!property.CustomAttributes.Any(attr => attr.AttributeType == typeof(NonSerializableProperty)))
            && (!property.CustomAttributes.Any(attr => attr.AttributeType == typeof(SearchableAttribute) && !GetAttributeFromProperty<SearchableAttribute>(property).IsSearchable))));
        }

        public static string GetFriendlyType(PropertyInfo property)
        {
            // Keywords and HtmlTitle have no user-friendly data type, so their kind comes from the
            // metadata column mapping.
            if (property.Name == "Keywords" || property.Name == "HtmlTitle")
            {
                MetadataMappingAttribute attribute = GetAttributeFromProperty<MetadataMappingAttribute>(property);

                if (attribute.IsUnicode)
                {
                    // Unicode columns up to 500 characters count as short text. For example,
                    // DBLength 255 gives "ShortText" and DBLength 2000 gives "LongText".
                    if (attribute.DBLength <= 500)
                    {
                        return "ShortText";
                    }
                    else
                    {
                        return "LongText";
                    }
                }

                // A non-Unicode Keywords or HtmlTitle column falls back to the CLR type name, the
                // same as properties with no friendly type.
                return property.PropertyType.FullName;
            }

            var friendlyDataTypeAttribute = GetAttributeFromProperty<UserFriendlyDataTypeAttribute>(property);

            if (friendlyDataTypeAttribute == null)
            {
                return property.PropertyType.FullName;
            }

            return friendlyDataTypeAttribute.DataType.ToString();
        }

        public static T GetAttributeFromProperty<T>(PropertyInfo property) where T : Attribute
        {
            // Returns null when the property lacks the attribute, and callers test for that.
            return (T)Attribute.GetCustomAttribute(property, typeof(T));
        }

        /// <summary>
        /// Builds field descriptions from the dynamic metadata of a type. Only taxonomy fields and
        /// fields tagged UserFriendlyDataType are returned; any other meta field is left out.
        /// </summary>
        public static List<ContentTypeField> GetMetaFields(Type contentType)
        {
            var metaFields = new List<ContentTypeField>();
            // A type with no meta type yields an empty list rather than null.
            var currContentMetaType = MetadataManager.GetManager().GetMetaType(contentType);

            if (currContentMetaType != null)
            {
                currContentMetaType.Fields.ToList().ForEach(metaField =>
                {
                    // Taxonomy
                    if (metaField.TaxonomyId != Guid.Empty)
                    {
                        // Taxonomy fields are reported as "Classification" and carry the taxonomy
                        // id, so an importer can later resolve terms against that taxonomy.
                        ITaxonomy taxonomy = TaxonomyManager.GetManager().GetTaxonomy(metaField.TaxonomyId);

                        // Built-in fields get an empty category and the rest go under "Custom
                        // Fields". Index int.MaxValue sorts these fields after ordered CLR
                        // properties.
                        var field = new ContentTypeField()
                        {
                            Category = metaField.MetaAttributes.Any((MetaFieldAttribute a) => a.Name == "IsBuiltIn" && a.Value.ToLower() == "true") ? string.Empty : "Custom Fields",
                            Index = int.MaxValue,
                            ClrType = taxonomy.GetType().FullName,
                            FriendlyName = !string.IsNullOrWhiteSpace(metaField.Title) ? metaField.Title : metaField.FieldName,
                            SitefinityType = "Classification",
                            TaxonomyId = taxonomy.Id,
                            Identifier = metaField.FieldName,
                        };

                        metaFields.Add(field);

                    }

                    // Custom Fields
                    else if (metaField.MetaAttributes.Any((MetaFieldAttribute a) => a.Name == "UserFriendlyDataType"))
                    {
                        // Choices come from the field's XML choice list, and DecimalPlacesCount
                        // from the DB scale string. For example, "2" gives 2, and an empty scale
                        // gives 0.
                        var field = new ContentTypeField()
                        {
                            Category = metaField.MetaAttributes.Any((MetaFieldAttribute a) => a.Name == "IsBuiltIn" && a.Value.ToLower() == "true") ? string.Empty : "Custom Fields",
                            Index = int.MaxValue,
                            ClrType = metaField.ClrType,
                            FriendlyName = !string.IsNullOrWhiteSpace(metaField.Title) ? metaField.Title : metaField.FieldName,
                            SitefinityType = metaField.MetaAttributes.FirstOrDefault((MetaFieldAttribute a) => a.Name == "UserFriendlyDataType").Value,
                            Identifier = metaField.FieldName,
                            Choices = !string.IsNullOrWhiteSpace(metaField.Choices) ? ParseChoices(metaField.Choices) : new List<KeyValuePair<string, string>>(),
                            DecimalPlacesCount = !string.IsNullOrWhiteSpace(metaField.DBScale) ? int.Parse(metaField.DBScale) : 0,
                        };

                        // Related Media --> set File types
                        if (metaField.MetaAttributes.Any((MetaFieldAttribute a) => a.Name == "UserFriendlyDataType" && a.Value == "RelatedMedia"))
                        {
                            // For related media, ClrType is swapped from the field's own type to
                            // the related media type, such as an image or document type. That
                            // related type also selects the allowed extensions.
                            field.ClrType = metaField.MetaAttributes.Where((MetaFieldAttribute a) => a.Name == "RelatedType").FirstOrDefault().Value;
                            field.FileExtensions = GetRelatedMediaAllowedExtensions(metaField.MetaAttributes.Where((MetaFieldAttribute a) => a.Name == "RelatedType").FirstOrDefault().Value);
                            // The provider the media is taken from comes from the RelatedProviders
                            // meta attribute.
                            field.Provider = metaField.MetaAttributes.Where((MetaFieldAttribute a) => a.Name == "RelatedProviders").FirstOrDefault().Value;
                        }

                        metaFields.Add(field);
                    }
                });
            }

            return metaFields;
        }

        /// <summary>
        /// Maps a media type name to the allowed extensions of its library from LibrariesConfig.
        /// </summary>
        public static string[] GetRelatedMediaAllowedExtensions(string type)
        {
            var librariesConfig = Config.Get<LibrariesConfig>();

            if (typeof(Image).FullName == type && (librariesConfig.Images.AllowedExensionsSettings != null))
            {
                // The setting is split on commas and each part is trimmed, so ".jpg, .png" becomes
                // [".jpg", ".png"].
                return librariesConfig.Images.AllowedExensionsSettings.Split(',').Select(e => e.Trim()).ToArray();
            }

            if (typeof(Telerik.Sitefinity.Libraries.Model.Video).FullName == type && (librariesConfig.Videos.AllowedExensionsSettings != null))
            {
                return librariesConfig.Videos.AllowedExensionsSettings.Split(',').Select(e => e.Trim()).ToArray();
            }

            if (typeof(Document).FullName == type && (librariesConfig.Documents.AllowedExensionsSettings != null))
            {
                return librariesConfig.Documents.AllowedExensionsSettings.Split(',').Select(e => e.Trim()).ToArray();
            }

            // Any other type name, or a library with no extension setting, gives an empty array.
            return new string[] { };

        }

        /// <summary>
        /// Picks a sort position: first a positive CommonProperty ordinal, then a positive position
        /// in the content section, else int.MaxValue so the property sorts last. For example,
        /// Ordinal 0 with PositionInSection 3 returns 3.
        /// </summary>
        public static int TryGetIndexForProperty(PropertyInfo property)
        {
            var commonPropertyAttribute = GetAttributeFromProperty<CommonPropertyAttribute>(property);
            if (commonPropertyAttribute != null)
            {
                if (commonPropertyAttribute.Ordinal > 0)
                {
                    return (int)commonPropertyAttribute.Ordinal;
                }
            }

            var contentSectionAttribute = GetAttributeFromProperty<ContentSectionAttribute>(property);
            if (contentSectionAttribute != null)
            {
                if (contentSectionAttribute.PositionInSection > 0)
                {
                    return contentSectionAttribute.PositionInSection;
                }
            }

            return int.MaxValue;
        }

        /// <summary>
        /// Properties without a ContentSection attribute get an empty category.
        /// </summary>
        public static string TryGetCategoryForProperty(PropertyInfo property)
        {
            var contentSectionAttribute = GetAttributeFromProperty<ContentSectionAttribute>(property);
            if (contentSectionAttribute == null)
            {
                return string.Empty;
            }

            return contentSectionAttribute.SectionName;
        }

        public static string StripHtmlFromString(string value)
        {

            if (value == null)
                return string.Empty;

            // Removes every "<...>" run, then drops carriage returns, tabs and line feeds and
            // trims. For example, "<p>Hi\n there</p>" becomes "Hi there". Line breaks are removed,
            // not replaced with spaces, so words on either side of them join.
            return Regex.Replace(value, @"<[^>]*>", String.Empty).Replace("\r", "").Replace("\t", "").Replace("\n", "").Trim();
        }

        /// <summary>
        /// Reads XML of the form &lt;choices&gt;&lt;choice value=".."
        /// text=".."/&gt;&lt;/choices&gt;. Each choice becomes a pair whose key is the value and
        /// whose value is the display text, in document order.
        /// </summary>
        public static List<KeyValuePair<string, string>> ParseChoices(string choices)
        {
            var doc = new XmlDocument();
            doc.LoadXml(choices);

            var parsedChoices = new List<KeyValuePair<string, string>>();
            var nodes = doc.SelectNodes("/choices/choice");

            foreach (XmlElement node in nodes)
            {
                parsedChoices.Add(new KeyValuePair<string, string>(
                    node.Attributes["value"].Value,
                    node.Attributes["text"].Value
                    ));
            }

            return parsedChoices;
        }

        /// <summary>
        /// Returns the provider name when it is linked to the current site, and throws
        /// ArgumentException when it is not. The default provider name, or a site with no data
        /// source links, gives an empty string instead.
        /// </summary>
        public static string CheckSourceProvider(string provider)
        {
            if (provider != "sf-site-default-provider" && (SystemManager.CurrentContext.CurrentSite.SiteDataSourceLinks != null))
            {

                if (!SystemManager.CurrentContext.CurrentSite.SiteDataSourceLinks.Any((MultisiteContext.SiteDataSourceLinkProxy ds) => ds.ProviderName == provider))
                {
                    throw new ArgumentException(String.Format("The provider '{0}' not exist in the current site", provider));
                }

                return provider;
            }

            return string.Empty;
        }

        /// <summary>
        /// Root items are those whose GatherContent parent is not in the given item list. Each root
        /// starts a depth-first walk that gives every descendant its ImportOrder.
        /// </summary>
        public static void LoadRootItemsGraph(GatherContentImportItemInfo[] gatherContentImportItemInfo, List<Item> gatherContentItems)
        {
            var itemInfos = gatherContentImportItemInfo.Where((GatherContentImportItemInfo itm) =>
            {
                var gcItem = gatherContentItems.FirstOrDefault((Item gcCandidate) => gcCandidate.Id == itm.Id);
                return !gatherContentItems.Any((Item gcParentItemCandidate) => gcParentItemCandidate.Id == gcItem.ParentId);
            });
            // i is passed by value into OrderItem, so each root starts again from 0. The order a
            // node gets is its depth plus one.
            var i = 0;
            itemInfos.ToList().ForEach((GatherContentImportItemInfo itm) =>
            {
                OrderItem(itm, gatherContentImportItemInfo.ToList(), gatherContentItems, i);
            });
        }

        public static IEnumerable<SiteDataSourceProxy> GetDataSourceProviders(string type)
        {
            // Only the part of the type name before the first underscore is used to find the
            // manager. For example, "A_B" uses "A".
            var typeName = type.Split(new[] {'_'}, StringSplitOptions.RemoveEmptyEntries).First();
            var manager = ManagerBase.GetMappedManager(typeName);

            if (SystemManager.CurrentContext.IsMultisiteMode)
            {
                MultisiteManager multisiteManager = MultisiteManager.GetManager();
                List<string> providerIds = new List<string>();

                // In multisite mode, site data source links are named after dynamic module names
                // for dynamic content, and after the manager type name for built-in modules.
                if (manager is DynamicModuleManager)
                {
                    var moduleBuilderManager = ModuleBuilderManager.GetManager();
                    providerIds = moduleBuilderManager.Provider.GetDynamicModules().Select(module => module.Name).ToList();
                }
                else
                {
                    providerIds.Add(manager.GetType().FullName);
                }

                // Keeps only links of the current site whose data source name matches one of those
                // names.
                var siteDataSourceLinks = multisiteManager.GetSiteDataSourceLinks().Where(link => link.SiteId == SystemManager.CurrentContext.CurrentSite.Id).ToList()
                    .Where(link => providerIds.Contains(link.DataSourceName));
                var providers = manager.Providers;

                // Titles come from the manager's own providers. A link to a provider that the
                // manager does not expose gets an empty title.
                return siteDataSourceLinks.Select((SiteDataSourceLink link) => new SiteDataSourceProxy()
                {
                    Name = link.ProviderName,
                    Title = providers.FirstOrDefault((DataProviderBase provider) => provider.Name == link.ProviderName) != null ? providers.FirstOrDefault((DataProviderBase provider) => provider.Name == link.ProviderName).Title : string.Empty,
                    IsDefault = link.IsDefault,

                });
            }


            // Outside multisite mode, every provider of the manager is returned, and the manager's
            // current default provider is flagged IsDefault.
            return manager.Providers.Select((DataProviderBase provider) => new SiteDataSourceProxy()
            {
                Name = provider.Name,
                Title = string.Format(provider.Title),
                IsDefault = manager.Provider.Name == provider.Name
            });
        }

        /// <summary>
        /// Builds the content type description for a saved mapping as seen from the mapping's site.
        /// Each Sitefinity field is annotated with the GatherContent field ids mapped to it.
        /// </summary>
        public static ContentTypeProxy LoadSitefinityType(GatherContentMapping mapping, GatherContentConfig config, string sitefinitySiteId)
        {
            // The region switches the current site to the given one while the content types are
            // read, and restores it on dispose.
            using (SiteRegion.FromSiteId(Guid.Parse(sitefinitySiteId), SiteContextResolutionTypes.All))
            {
                var retVal = ContentTypeManager.GetContentTypes().FirstOrDefault((ContentTypeProxy t) => t.FullTypeName == mapping.SitefinityType);

                retVal.AdditionalInformation = mapping.AdditionalImporterInfo;
                retVal.Fields.ForEach((ContentTypeField f) =>
                {
                    var mappingElement = mapping.Mappings.Values.FirstOrDefault((GatherContentMappingElement fieldMapping) => fieldMapping.SitefinityFieldName == f.Identifier);
                    if (mappingElement != null)
                    {
                        // Several GatherContent fields can feed one Sitefinity field through a
                        // comma-separated id list. Empty entries are dropped, so "12,,34" gives
                        // ["12", "34"].
                        f.GCFields = mappingElement.GatherContentFieldId.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
                    }
                });

                return retVal;
            }
        }

        /// <summary>
        /// Gets the items that can be the parent of an item of the given type: blogs for blog posts, calendars for events,
        /// lists for list items, pages of the current site for pages, items of the parent type for a child dynamic type.
        /// </summary>
        /// <param name="type">The full name of the content type.</param>
        /// <param name="provider">The provider of the parent items.</param>
        /// <param name="skip">The count of items to skip.</param>
        /// <param name="take">The count of items to take; all when 0.</param>
        /// <returns>The parent items.</returns>
        public static IEnumerable<ParentItemProxy> GetParentItems(string type, string provider, int skip, int take)
        {
            // As with providers, any suffix after the first underscore is ignored when choosing
            // the kind of parent.
            var typeName = type.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries).First();
            IEnumerable<ParentItemProxy> items = new List<ParentItemProxy>();

            if (typeName == typeof(BlogPost).FullName)
            {
                items = BlogsManager.GetManager(provider).GetBlogs().ToList().Select(b => new ParentItemProxy { Id = b.Id, Title = b.Title.ToString() });
            }
            else if (typeName == typeof(Event).FullName)
            {
                items = EventsManager.GetManager(provider).GetCalendars().ToList().Select(c => new ParentItemProxy { Id = c.Id, Title = c.Title.ToString() });
            }
            else if (typeName == typeof(ListItem).FullName)
            {
                // Only master copies of lists are offered, so the live and temp versions of one
                // list do not appear as duplicates.
                items = ListsManager.GetManager(provider).GetLists().Where(l => l.Status == ContentLifecycleStatus.Master).ToList().Select(l => new ParentItemProxy { Id = l.Id, Title = l.Title.ToString() });
            }
            else if (typeName == typeof(PageNode).FullName)
            {
                var rootNodeId = SystemManager.CurrentContext.CurrentSite.SiteMapRootNodeId;
                // Parents for pages are limited to non-deleted nodes under the current site's site
                // map root.
                items = PageManager.GetManager().GetPageNodes().Where(pn => pn.RootNodeId == rootNodeId && !pn.IsDeleted).ToList().Select(pn => new ParentItemProxy { Id = pn.Id, Title = pn.Title.ToString() });
            }
            else
            {
                // Any other type is treated as a dynamic module type. Only a type with a parent
                // module type has parent items, and otherwise the list stays empty.
                var moduleType = GetDynamicModuleType(TypeResolutionService.ResolveType(typeName));
                if (moduleType != null && moduleType.ParentModuleTypeId != Guid.Empty)
                {
                    var parentType = ModuleBuilderManager.GetManager().Provider.GetDynamicModuleTypes().First(t => t.Id == moduleType.ParentModuleTypeId);
                    // The parent CLR type is rebuilt from the module builder's namespace and type
                    // name, then its master items are listed.
                    var parentClrType = TypeResolutionService.ResolveType(string.Format("{0}.{1}", parentType.TypeNamespace, parentType.TypeName));
                    items = DynamicModuleManager.GetManager(provider).GetDataItems(parentClrType).Where(i => i.Status == ContentLifecycleStatus.Master).ToList()
                        .Select(i => new ParentItemProxy { Id = i.Id, Title = ((IHasTitle)i).GetTitle() });
                }
            }

            // Paging runs in memory after the queries above have been materialized. For example,
            // skip 20 with take 10 returns the 21st to 30th items.
            items = items.Skip(skip);
            if (take > 0)
            {
                items = items.Take(take);
            }

            return items.ToList();
        }

        /// <summary>
        /// Gets the module builder's dynamic-module type of a CLR type.
        /// </summary>
        /// <param name="type">The CLR type.</param>
        /// <returns>The dynamic-module type, or null when the type is not a dynamic one.</returns>
        internal static DynamicModuleType GetDynamicModuleType(Type type)
        {
            // Matches on namespace and simple name, because the module builder stores those
            // separately rather than a full name.
            return ModuleBuilderManager.GetManager().Provider.GetDynamicModuleTypes()
                .FirstOrDefault(t => t.TypeNamespace == type.Namespace && t.TypeName == type.Name);
        }

        public static IQueryable<PageTemplate> GetSfTemplatesBySite(PageManager manager, Guid siteId)
        {
            IQueryable<PageTemplate> templates = manager.GetTemplates();

            // Filter by site if in MutliSite mode
            if (SystemManager.CurrentContext.IsMultisiteMode)
            {
                // In multisite mode, templates are kept only when a site item link ties them to
                // the given site. Otherwise every template is returned.
                templates =
                    from c in templates
                    join l in manager.Provider.GetSiteItemLinks() on c.Id equals l.ItemId
                    where l.SiteId == siteId && l.ItemType == typeof(PageTemplate).FullName
                    select c;
            }

            return templates;
        }


        public static IGCImporter CreateImporterForType(string importTypeName)
        {
            // Each configured importer type is instantiated just to ask which content types it
            // handles. The first one that lists importTypeName is then created again as a fresh
            // instance and returned.
            return (IGCImporter)Activator.CreateInstance(TypeResolutionService.ResolveType(Config.Get<GatherContentConfig>().ImporterMappings.Values.ToList().FirstOrDefault((GatherContentImporterMapping mapping) =>
            {
                if (((IGCImporter)Activator.CreateInstance(TypeResolutionService.ResolveType(mapping.ImporterTypeName))).GetContentTypes().Any((ContentTypeProxy t) => t.FullTypeName == importTypeName))
                {
                    return true;
                }

                return false;
            }).ImporterTypeName));
        }

        public static string GetTypeFriendlyName(string typeFullName, string sitefinitySiteId)
        {
            // The full content type list is fetched through the connector's own service for the
            // given site, then searched by full type name.
            var contentService = new GatherContentService();
            var allContentTypesRequest = new ContentTypeMessage()
            {
                SitefinitySiteId = Guid.Parse(sitefinitySiteId)
            };

            var allContentTypes = contentService.Get(allContentTypesRequest);

            var retVal = allContentTypes.Items.FirstOrDefault((ContentTypeProxy t) => t.FullTypeName == typeFullName);

            return retVal.FriendlyName;
        }

        public static string GetProviderFriendlyName(string sitefinityType)
        {
            var providers = GetDataSourceProviders(sitefinityType);

            // Uses the title of the first provider returned for the type, or "N/A" when the type
            // has none.
            return providers.Any() ? providers.FirstOrDefault().Title : "N/A";
        }

        /// <summary>
        /// Sets the item's order one higher than its parent's, then recurses into each
        /// GatherContent child. Each child's import info is looked up by id in allItems.
        /// </summary>
        private static void OrderItem(GatherContentImportItemInfo item, List<GatherContentImportItemInfo> allItems, List<Item> gatherContentItems, int i)
        {
            // ++i changes only this call's copy, so all siblings get the same value. For example,
            // a root gets 1, its children get 2 and their children get 3.
            item.ImportOrder = ++i;
            var itemChildren = gatherContentItems.Where((Item childCandidate) => childCandidate.ParentId == item.Id).ToList();
            itemChildren.ForEach((Item child) =>
            {
                OrderItem(allItems.FirstOrDefault((GatherContentImportItemInfo childImportInfo) => childImportInfo.Id == child.Id), allItems, gatherContentItems, i);
            });

        }

        /// <summary>
        /// Checks whether the specified property should be hidden from the backend interface.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="importerType">Type of the gather content importer.</param>
        /// <returns></returns>
        public static bool ShouldHideProperty(string propertyName, Type importerType)
        {
            var config = Config.Get<GatherContentConfig>();
            // Field settings are keyed by the importer's full type name. The importer must have an
            // entry in ImporterMappings, and a field with no settings is never hidden.
            var mapping = config.ImporterMappings[importerType.FullName];
            return mapping.FieldInformation.ContainsKey(propertyName) && mapping.FieldInformation[propertyName].HideField;
        }

        /// <summary>
        /// The property argument is either a PropertyInfo or a ContentTypeField. The same name rule
        /// is used by the sibling Property...OrDefault helpers below: a CLR property uses its name,
        /// a meta field its identifier.
        /// </summary>
        public static string PropertyFriendlyNameOrDefault(object property, Type importerType)
        {
            var propertyName = property is PropertyInfo ? ((PropertyInfo)property).Name : ((ContentTypeField)property).Identifier;

            var config = Config.Get<GatherContentConfig>();
            var mapping = config.ImporterMappings[importerType.FullName];

            if (mapping.FieldInformation.ContainsKey(propertyName))
            {
                // A friendly name set in the configuration takes priority over the property's own
                // name or the meta field's title.
                return mapping.FieldInformation[propertyName].FriendlyName;
            }

            return property is PropertyInfo ? propertyName : ((ContentTypeField)property).FriendlyName;
        }

        public static string PropertyCategoryOrDefault(object property, Type importerType)
        {
            var propertyName = property is PropertyInfo ? ((PropertyInfo)property).Name : ((ContentTypeField)property).Identifier;

            var config = Config.Get<GatherContentConfig>();
            var mapping = config.ImporterMappings[importerType.FullName];

            if (mapping.FieldInformation.ContainsKey(propertyName))
            {
                return mapping.FieldInformation[propertyName].Category;
            }

            // Meta fields without configured settings always go under "Custom Fields". CLR
            // properties use their content section name.
            if (!(property is PropertyInfo))
            {
                return "Custom Fields";
            }

            return TryGetCategoryForProperty((PropertyInfo)property);
        }

        public static string PropertyAdditionalInfoMessageOrDefault(object property, Type importerType)
        {
            var propertyName = property is PropertyInfo ? ((PropertyInfo)property).Name : ((ContentTypeField)property).Identifier;

            var config = Config.Get<GatherContentConfig>();
            var mapping = config.ImporterMappings[importerType.FullName];

            if (mapping.FieldInformation.ContainsKey(propertyName))
            {
                // A missing message is returned as an empty string, so callers never get null.
                return mapping.FieldInformation[propertyName].AdditionalFieldInfoMessage == null ? "" : mapping.FieldInformation[propertyName].AdditionalFieldInfoMessage;
            }

            return string.Empty;
        }

        public static int PropertyOrdinalOrDefault(object property, Type importerType)
        {
            var propertyName = property is PropertyInfo ? ((PropertyInfo)property).Name : ((ContentTypeField)property).Identifier;

            var config = Config.Get<GatherContentConfig>();
            var mapping = config.ImporterMappings[importerType.FullName];

            if (mapping.FieldInformation.ContainsKey(propertyName))
            {
                return mapping.FieldInformation[propertyName].OrdinalPosition;
            }

            // Meta fields without a configured ordinal sort after everything else.
            if (!(property is PropertyInfo))
            {
                return int.MaxValue;
            }

            return TryGetIndexForProperty((PropertyInfo)property);
        }

        public static void LocatePropertyInGCItem()
        {

        }

        public static bool IsModuleInstalled(string moduleName)
        {
            // Module type names are compared ignoring case. A module counts as installed only when
            // it is registered and its startup type is not Disabled.
            var mod = SystemManager.ApplicationModules.Values.FirstOrDefault(module => module.GetType().FullName.Equals(moduleName, StringComparison.InvariantCultureIgnoreCase));

            return mod == null ? false : mod.Startup != StartupType.Disabled;
        }

        internal static string GetPropertyType(PropertyInfo property)
        {
            // Nullable value types report their underlying type. For example, int? gives
            // "System.Int32".
            if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                return property.PropertyType.GenericTypeArguments[0].FullName;
            }

            return property.PropertyType.FullName;
        }

        internal static CollectionResponse<MappingProxy> LazyGetMappingMessages(Guid sitefinitySiteId, int templateId)
        {
            var config = Config.Get<GatherContentConfig>();
            // Template and site ids are stored as strings in the configuration, so both values are
            // converted to strings before comparison. The nested Item proxy repeats the name and
            // id for the client.
            var mappings = config.ContentMappings.Values.Where(mapping => mapping.TemplateId == templateId.ToString() && mapping.SitefinitySiteId == sitefinitySiteId.ToString()).Select((GatherContentMapping value) => new MappingProxy()
            {
                Name = value.Name,
                Item = new MappingProxy()
                {
                    Name = value.Name,
                    Id = value.Id
                }
            }).ToList();
            return new CollectionResponse<MappingProxy>()
            {
                Items = mappings,
                TotalCount = mappings.Count
            };
        }

        /// <summary>
        /// Finds which existing mappings have already imported the given GatherContent item, based
        /// on the import logs. Each mapping appears once, and only when the Sitefinity item it
        /// created still exists.
        /// </summary>
        public static CollectionResponse<MappingProxy> FindMappingFromLogForItem(Item item, List<ImportLog> importLogs)
        {
            var config = Config.Get<GatherContentConfig>();
            var existingMappings = config.ContentMappings.Values.Select((GatherContentMapping value) => new MappingProxy()
            {
                Name = value.Name,
                Id = value.Id,
                SitefinityProvider = value.SitefinityProvider,
                Item = new MappingProxy()
                {
                    Name = value.Name,
                    Id = value.Id
                }
            }).ToList();

            // Filter existing import logs by the existing mappings. Filter by GC item id. Sort by date modified descending.
            var filteredImportLogs = importLogs
                .Where(log => log.GatherContentId == item.Id && existingMappings.Any(mapping => mapping.Id == log.MappingId))
                .OrderByDescending(log => log.LastModified)
                .ToList();

            // Because the logs are sorted newest first, results follow the order of each mapping's
            // most recent import.
            List<MappingProxy> resultCollection = new List<MappingProxy>();

            if (filteredImportLogs.Any())
            {
                // For each found import log (mapping)
                filteredImportLogs.ForEach(logItem =>
                {

                    // Later, older logs of a mapping already in the result are skipped. This
                    // removes duplicates per mapping id.
                    if (resultCollection.All(result => result.Id != logItem.MappingId))
                    {
                        // The existence check uses the provider recorded on the mapping, since the
                        // log does not store one.
                        var sfProvider = existingMappings.Where(mapping => mapping.Id == logItem.MappingId).First().SitefinityProvider;

                        if (SfItemExist(logItem.SitefinityId, logItem.SitefinityType, sfProvider))
                        {
                            resultCollection.Add(new MappingProxy()
                            {
                                Name = logItem.Mapping,
                                Id = logItem.MappingId,
                                Item = new MappingProxy()
                                {
                                    Name = logItem.Mapping,
                                    Id = logItem.MappingId.ToString()
                                }
                            });
                        }
                    }
                });
            }

            return new CollectionResponse<MappingProxy>()
            {
                Items = resultCollection,
                TotalCount = resultCollection.Count
            };
        }

        /// <summary>
        /// Checks whether an imported Sitefinity item is still present and not deleted.
        /// </summary>
        private static bool SfItemExist(Guid sfItemId, string sfType, string provider = "")
        {

            // Page types are checked only among nodes of the current site that are not marked
            // deleted.
            if (sfType.IndexOf(typeof(PageNode).FullName) > -1)
            {
                return PageManager.GetManager().GetPageNodes().Where(pn => pn.RootNodeId == SystemManager.CurrentContext.CurrentSite.SiteMapRootNodeId).FirstOrDefault(pn => pn.Id == sfItemId && !pn.IsDeleted) != null;
            }

            var type = TypeResolutionService.ResolveType(sfType);
            var item = ManagerBase.GetMappedManager(sfType, provider).GetItemOrDefault(type, sfItemId);

            // Lifecycle items that still exist but have status Deleted count as absent. Other
            // items count as present when the manager finds them.
            if (item is ILifecycleDataItem && item != null)
            {
                return ((ILifecycleDataItem)item).Status != Telerik.Sitefinity.GenericContent.Model.ContentLifecycleStatus.Deleted;
            }

            return item != null;
        }

        public static bool ValidateFileExtension(string[] allowedFileExtensions, string fileExtension, Type mediaItemType)
        {
            // The extension must be in the allowed list, compared ignoring case so "JPG" matches
            // "jpg". Documents are accepted whatever their extension.
            return allowedFileExtensions.Contains(fileExtension, StringComparer.OrdinalIgnoreCase) || mediaItemType == typeof(Document);
        }

        /// <summary>
        /// Saves a media item and sends it through the publish workflow. An existing item is
        /// checked in first, and the checked-in item is what gets saved, published and returned.
        /// </summary>
        public static MediaContent PublishMediaItem(MediaContent mediaItem, LibrariesManager libraryManager, string mediaProvider, bool isExistingMediaItem)
        {
            var retVal = mediaItem;

            if (isExistingMediaItem)
            {
                retVal = (MediaContent)libraryManager.Lifecycle.CheckIn(mediaItem, null, true);
            }

            // Changes are saved before thumbnails are made and before the workflow message, so
            // both work on a persisted item.
            libraryManager.SaveChanges();

            if (retVal.GetType() == typeof(Telerik.Sitefinity.Libraries.Model.Video))
            {
                // Videos get thumbnails generated after the first save, which then need a second
                // save.
                libraryManager.GenerateVideoThumbnails((Telerik.Sitefinity.Libraries.Model.Video)retVal);
                libraryManager.SaveChanges();
            }

            var dict = new Dictionary<string, string>();
            // The workflow context carries the content type and the current UI culture, so the
            // publish applies to the language being imported.
            dict.Add("ContentType", retVal.GetType().FullName);

            WorkflowManager.AddLanguageToWorkflowContext(dict, Thread.CurrentThread.CurrentUICulture);
            // The "Publish" operation is sent for the item in the given media provider.
            WorkflowManager.MessageWorkflow(
                    retVal.Id,
                    retVal.GetType(),
                    mediaProvider,
                    "Publish",
                    false,
                    dict);
            return retVal;
        }

        public static void UploadGCFile(LibrariesManager librariesManager, MediaContent mediaItem, GatherContent.API.Models.File file, string fileExtension)
        {
            // Downloads the GatherContent file from its URL and hands it to the libraries manager
            // for upload under the given extension.
            var request = (HttpWebRequest)WebRequest.Create(file.Url);
            request.AllowWriteStreamBuffering = true;

            using (WebResponse response = request.GetResponse())
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    // The whole response is buffered in memory before the upload starts.
                    response.GetResponseStream().CopyTo(stream, 1024);

                    librariesManager.Upload(mediaItem, stream, fileExtension);
                }
            }
        }

    }
}
