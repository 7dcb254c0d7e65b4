// Stand-in for Sitefinity CMS (the host program): the page manager, its in-memory provider and the pages lifecycle.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Multisite.Model;
using Telerik.Sitefinity.Mvc.Proxy;
using Telerik.Sitefinity.Pages.Model;
using Telerik.Sitefinity.Utilities.TypeConverters;
using Telerik.Sitefinity.Web.UI;

namespace Telerik.Sitefinity.Modules.Pages
{
    /// <summary>
    /// Manages page nodes, page data, drafts, templates and their controls.
    /// </summary>
    public class PageManager : ManagerBase<PageDataProvider>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PageManager"/> class with the named provider in a named transaction.
        /// </summary>
        public PageManager(string providerName, string transactionName)
            : base(providerName, transactionName)
        {
            this.PagesLifecycle = new PagesLifecycleDecorator(this);
        }

        /// <inheritdoc />
        public override string ModuleName
        {
            get { return "Pages"; }
        }

        /// <summary>
        /// Gets the lifecycle operations of pages (check in, publish, unpublish).
        /// </summary>
        public PagesLifecycleDecorator PagesLifecycle { get; private set; }

        /// <summary>
        /// Gets the manager with the default provider.
        /// </summary>
        public static PageManager GetManager()
        {
            return GetManager<PageManager>();
        }

        /// <summary>
        /// Gets the manager with the named provider.
        /// </summary>
        public static PageManager GetManager(string providerName)
        {
            return GetManager<PageManager>(providerName);
        }

        /// <summary>
        /// Queries the page nodes (front-end and backend).
        /// </summary>
        public IQueryable<PageNode> GetPageNodes()
        {
            return this.GetItems<PageNode>();
        }

        /// <summary>
        /// Gets a page node; throws ItemNotFoundException when there is none.
        /// </summary>
        public PageNode GetPageNode(Guid id)
        {
            return (PageNode)this.GetItem(typeof(PageNode), id);
        }

        /// <summary>
        /// Creates a page node under a parent; a standard page gets its page data in the current UI culture.
        /// </summary>
        public PageNode CreatePage(PageNode parentNode, Guid pageId, NodeType nodeType)
        {
            if (parentNode == null)
            {
                throw new ArgumentNullException("parentNode");
            }

            var node = this.Provider.CreateNode(pageId, nodeType);
            SetParent(node, parentNode);
            if (nodeType == NodeType.Standard)
            {
                var pageData = this.CreatePageData();
                pageData.Culture = CultureInfo.CurrentUICulture.Name;
                pageData.NavigationNode = node;
            }

            return node;
        }

        /// <summary>
        /// Moves a node (with its descendants) under another parent.
        /// </summary>
        public void ChangeParent(PageNode node, PageNode newParent)
        {
            if (newParent == null || newParent == node)
            {
                throw new ArgumentException("A node cannot be moved under itself or under no node.");
            }

            SetParent(node, newParent);
            var descendants = new Queue<PageNode>(this.GetPageNodes().Where(n => n.Parent == node));
            while (descendants.Count > 0)
            {
                var child = descendants.Dequeue();
                child.RootNodeId = node.RootNodeId;
                this.GetPageNodes().Where(n => n.Parent == child).ToList().ForEach(descendants.Enqueue);
            }
        }

        /// <summary>
        /// Sets how the node's translations keep their content; on split the existing page data keeps its culture
        /// (the node's first culture when it had none) and other cultures get their own page data when imported.
        /// </summary>
        public void InitializePageLocalizationStrategy(PageNode node, LocalizationStrategy strategy)
        {
            if (strategy == LocalizationStrategy.Split && node.LocalizationStrategy != LocalizationStrategy.Split)
            {
                var pageData = node.GetPageData();
                if (pageData != null && string.IsNullOrEmpty(pageData.Culture))
                {
                    pageData.Culture = node.AvailableLanguages.FirstOrDefault() ?? CultureInfo.CurrentUICulture.Name;
                }
            }

            node.LocalizationStrategy = strategy;
        }

        /// <summary>
        /// Turns a redirect node into a standard page with the given page data, or with new page data when none is given.
        /// </summary>
        public void ConvertToStandardPage(PageNode node, PageData pageData = null)
        {
            node.NodeType = NodeType.Standard;
            node.LinkedNodeId = Guid.Empty;
            node.RedirectUrl = string.Empty;
            pageData = pageData ?? this.CreatePageData();
            pageData.Culture = pageData.Culture ?? CultureInfo.CurrentUICulture.Name;
            node.PageId = pageData.Id;
            pageData.NavigationNode = node;
        }

        /// <summary>
        /// Creates page data (set its <see cref="PageData.NavigationNode"/> to attach it).
        /// </summary>
        public PageData CreatePageData()
        {
            return this.CreatePageData(Guid.NewGuid());
        }

        /// <summary>
        /// Creates page data with the id; page data that has it is replaced (the new one takes its node and culture).
        /// </summary>
        public PageData CreatePageData(Guid id)
        {
            var existing = (PageData)this.GetItemOrDefault(typeof(PageData), id);
            if (existing != null)
            {
                this.DeleteItem(existing);
            }

            var pageData = (PageData)this.CreateItem(typeof(PageData), id);
            if (existing != null)
            {
                pageData.Culture = existing.Culture;
                pageData.NavigationNode = existing.NavigationNode;
            }

            return pageData;
        }

        /// <summary>
        /// Checks out a page for editing: returns its temp draft, a copy of the master draft (made from the
        /// published content when the page has no draft yet).
        /// </summary>
        public PageDraft EditPage(Guid pageDataId)
        {
            var pageData = (PageData)this.GetItem(typeof(PageData), pageDataId);
            var master = this.GetDraft(pageData, false);
            if (master == null)
            {
                master = this.CreateDraft(pageData, false);
                master.TemplateId = pageData.TemplateId;
                pageData.Controls.ToList().ForEach(c => master.Controls.Add(c.CopyAs<PageDraftControl>()));
            }

            var temp = this.GetDraft(pageData, true) ?? this.CreateDraft(pageData, true);
            temp.CopyFrom(master);
            return temp;
        }

        /// <summary>
        /// Queries the page templates.
        /// </summary>
        public IQueryable<PageTemplate> GetTemplates()
        {
            return this.GetItems<PageTemplate>();
        }

        /// <summary>
        /// Gets a page template; throws ItemNotFoundException when there is none.
        /// </summary>
        public PageTemplate GetTemplate(Guid id)
        {
            return (PageTemplate)this.GetItem(typeof(PageTemplate), id);
        }

        /// <summary>
        /// Records a control: its type, the placeholders it offers (for a layout) and its properties that differ
        /// from those of a new instance.
        /// </summary>
        public T CreateControl<T>(Control control, string placeHolder, bool isBackendObject = false) where T : ControlData, new()
        {
            var data = new T { ObjectType = control.GetType().FullName, PlaceHolder = placeHolder };
            var layout = control as LayoutControl;
            if (layout != null)
            {
                data.PlaceHolders = layout.Placeholders.Select(p => p.ID).ToArray();
            }

            ReadProperties(control).ForEach(data.Properties.Add);
            return data;
        }

        /// <summary>
        /// Creates a new instance of a recorded control and sets its recorded properties.
        /// </summary>
        public Control LoadControl(ObjectData controlData)
        {
            var control = (Control)Activator.CreateInstance(TypeResolutionService.ResolveType(controlData.ObjectType));
            ApplyProperties(control, controlData.Properties);
            return control;
        }

        /// <summary>
        /// Gives a control the default permissions; permissions are not modelled (the one administrator may do everything).
        /// </summary>
        public void SetControlDefaultPermissions(ControlData control)
        {
        }

        internal PageDraft GetDraft(PageData pageData, bool temp)
        {
            return this.GetItems<PageDraft>().FirstOrDefault(d => d.ParentPage == pageData && d.IsTempDraft == temp);
        }

        internal PageTemplate CreateTemplate(string title, PageTemplateFramework framework)
        {
            var template = (PageTemplate)this.CreateItem(typeof(PageTemplate));
            template.Title = new Lstring(title);
            template.Framework = framework;
            return template;
        }

        private PageDraft CreateDraft(PageData pageData, bool temp)
        {
            var draft = (PageDraft)this.CreateItem(typeof(PageDraft));
            draft.ParentPage = pageData;
            draft.IsTempDraft = temp;
            return draft;
        }

        private static void SetParent(PageNode node, PageNode parent)
        {
            node.Parent = parent;
            node.ParentId = parent.Id;
            node.RootNodeId = parent.RootNodeId;
        }

        private static List<ControlProperty> ReadProperties(object owner)
        {
            var type = owner.GetType();
            var fresh = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
            var result = new List<ControlProperty>();
            foreach (var property in RecordedProperties(type))
            {
                var value = property.GetValue(owner, null);
                if (value == null || Equals(value, fresh == null ? null : property.GetValue(fresh, null)))
                {
                    continue;
                }

                var converter = TypeDescriptor.GetConverter(property.PropertyType);
                var recorded = new ControlProperty { Name = property.Name };
                if (converter.CanConvertFrom(typeof(string)))
                {
                    recorded.Value = converter.ConvertToInvariantString(value);
                }
                else
                {
                    ReadProperties(ValueOwner(value)).ForEach(recorded.ChildProperties.Add);
                }

                result.Add(recorded);
            }

            // Plain values first: an object value may depend on them (a controller proxy's Settings on its ControllerName).
            return result.OrderBy(p => p.ChildProperties.Count > 0).ToList();
        }

        private static void ApplyProperties(object owner, IEnumerable<ControlProperty> properties)
        {
            foreach (var recorded in properties)
            {
                var property = RecordedProperties(owner.GetType()).First(p => p.Name == recorded.Name);
                if (recorded.ChildProperties.Count > 0)
                {
                    ApplyProperties(ValueOwner(property.GetValue(owner, null)), recorded.ChildProperties);
                }
                else
                {
                    property.SetValue(owner, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(recorded.Value), null);
                }
            }
        }

        // The public read/write properties that a control type itself declares (not the framework's), and its ID.
        private static IEnumerable<PropertyInfo> RecordedProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
                .Where(p => p.Name == "ID" || !IsFrameworkAssembly(p.DeclaringType.Assembly));
        }

        private static bool IsFrameworkAssembly(Assembly assembly)
        {
            var name = assembly.GetName().Name;
            return name == "mscorlib" || name == "System" || name.StartsWith("System.", StringComparison.Ordinal);
        }

        // The settings of a controller proxy are the properties of its controller.
        private static object ValueOwner(object value)
        {
            var settings = value as ControllerSettings;
            return settings != null ? settings.Controller : value;
        }
    }

    /// <summary>
    /// The lifecycle of pages: a temp draft is checked in to the master draft, which is published to the page data.
    /// </summary>
    public class PagesLifecycleDecorator
    {
        private readonly PageManager manager;

        internal PagesLifecycleDecorator(PageManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// Copies a temp draft to the master draft, drops the temp draft and returns the master draft.
        /// </summary>
        public PageDraft CheckIn(PageDraft draft)
        {
            if (!draft.IsTempDraft)
            {
                return draft;
            }

            var master = this.manager.GetDraft(draft.ParentPage, false);
            master.CopyFrom(draft);
            this.manager.DeleteItem(draft);
            return master;
        }

        /// <summary>
        /// Publishes a draft (checked in first when it is a temp draft): the page data gets its template and controls.
        /// </summary>
        public PageData Publish(PageDraft draft)
        {
            var master = this.CheckIn(draft);
            var pageData = master.ParentPage;
            pageData.TemplateId = master.TemplateId;
            pageData.Controls.Clear();
            master.Controls.ToList().ForEach(c => pageData.Controls.Add(c.CopyAs<PageControl>()));
            pageData.Visible = true;
            return pageData;
        }

        /// <summary>
        /// Unpublishes a page: it keeps its content and drafts but is no longer visible.
        /// </summary>
        public PageData Unpublish(PageData pageData)
        {
            pageData.Visible = false;
            return pageData;
        }
    }

    /// <summary>
    /// Keeps the pages model in memory.
    /// </summary>
    public class PageDataProvider : DataProviderBase
    {
        /// <summary>
        /// Creates an item of the page model; page nodes get the provider's application name.
        /// </summary>
        public override object CreateItem(Type itemType, Guid id)
        {
            var item = base.CreateItem(itemType, id);
            var node = item as PageNode;
            if (node != null)
            {
                node.Provider = this;
                node.ApplicationName = this.ApplicationName;
            }

            return item;
        }

        /// <summary>
        /// Deletes an item; a page node goes with its descendants, page data and drafts, page data with its drafts.
        /// </summary>
        public override void DeleteItem(object item)
        {
            var node = item as PageNode;
            if (node != null)
            {
                this.GetItems<PageNode>().Where(n => n.Parent == node).ToList().ForEach(this.DeleteItem);
                this.GetItems<PageData>().Where(p => p.NavigationNode == node || p.Id == node.PageId).ToList().ForEach(this.DeleteItem);
            }

            var pageData = item as PageData;
            if (pageData != null)
            {
                this.GetItems<PageDraft>().Where(d => d.ParentPage == pageData).ToList().ForEach(this.DeleteItem);
            }

            base.DeleteItem(item);
        }

        /// <summary>
        /// Deletes one language of an item; a split page node also loses the page data of that language.
        /// </summary>
        public override void DeleteItem(object item, CultureInfo language)
        {
            var node = item as PageNode;
            if (node != null && node.LocalizationStrategy == LocalizationStrategy.Split)
            {
                var name = (language ?? CultureInfo.CurrentUICulture).Name;
                this.GetItems<PageData>().Where(p => p.NavigationNode == node && p.Culture == name).ToList().ForEach(this.DeleteItem);
            }

            base.DeleteItem(item, language);
        }

        /// <summary>
        /// Queries the links of items to sites (kept only in multisite mode; none here).
        /// </summary>
        public IQueryable<SiteItemLink> GetSiteItemLinks()
        {
            return this.GetItems<SiteItemLink>();
        }

        internal PageNode CreateNode(Guid id, NodeType nodeType)
        {
            var node = (PageNode)this.CreateItem(typeof(PageNode), id);
            node.NodeType = nodeType;
            return node;
        }
    }
}

namespace Telerik.Sitefinity.Multisite.Model
{
    /// <summary>
    /// Links an item to a site.
    /// </summary>
    public class SiteItemLink
    {
        /// <summary>Gets or sets the site id.</summary>
        public Guid SiteId { get; set; }

        /// <summary>Gets or sets the item id.</summary>
        public Guid ItemId { get; set; }

        /// <summary>Gets or sets the full name of the item type.</summary>
        public string ItemType { get; set; }
    }
}
