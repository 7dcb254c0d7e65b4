// Stand-in for Sitefinity CMS (the host program): the pages model (page nodes, page data, drafts, templates and their controls).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telerik.Sitefinity.Lifecycle;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Modules.Pages;

namespace Telerik.Sitefinity.Pages.Model
{
    /// <summary>
    /// The kind of a page node.
    /// </summary>
    public enum NodeType
    {
        /// <summary>A page with content.</summary>
        Standard,

        /// <summary>A group of pages without content of its own.</summary>
        Group,

        /// <summary>Redirects to another page of the site.</summary>
        InnerRedirect,

        /// <summary>Redirects to an external URL.</summary>
        OuterRedirect
    }

    /// <summary>
    /// How the translations of a page keep their content.
    /// </summary>
    public enum LocalizationStrategy
    {
        /// <summary>Not decided: one page data for all cultures.</summary>
        NotSet,

        /// <summary>One page data per culture.</summary>
        Split
    }

    /// <summary>
    /// The framework of a page template.
    /// </summary>
    public enum PageTemplateFramework
    {
        /// <summary>Web Forms layouts (with MVC widgets allowed).</summary>
        Hybrid,

        /// <summary>MVC (Feather) layouts.</summary>
        Mvc
    }

    /// <summary>
    /// A node of the site map: a page, a group or a redirect.
    /// </summary>
    public class PageNode : IDataItem, ILocalizable, IDynamicFieldsContainer, IOrganizable, IFieldStore
    {
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        /// <summary>Gets the id.</summary>
        public Guid Id { get; internal set; }

        /// <summary>Gets the parent node (null for a root or a node under a group that is not a page node).</summary>
        public PageNode Parent { get; internal set; }

        /// <summary>Gets the id of the parent node.</summary>
        public Guid ParentId { get; internal set; }

        /// <summary>Gets the id of the root node of the tree the node is in.</summary>
        public Guid RootNodeId { get; internal set; }

        /// <summary>Gets or sets the kind of node.</summary>
        public NodeType NodeType { get; set; }

        /// <summary>Gets or sets the id of the node's page data (empty when it has none).</summary>
        public Guid PageId { get; set; }

        /// <summary>Gets or sets the node an inner redirect leads to.</summary>
        public Guid LinkedNodeId { get; set; }

        /// <summary>Gets or sets how the translations keep their content.</summary>
        public LocalizationStrategy LocalizationStrategy { get; set; }

        /// <summary>Gets or sets whether the node was deleted.</summary>
        public bool IsDeleted { get; set; }

        /// <summary>Gets or sets whether the node shows in the navigation.</summary>
        public bool ShowInNavigation { get; set; }

        /// <summary>Gets or sets the creation date.</summary>
        public DateTime DateCreated { get; set; }

        /// <summary>Gets or sets the last modification date.</summary>
        public DateTime LastModified { get; set; }

        /// <summary>Gets or sets the name.</summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public string Name { get; set; }

        /// <summary>Gets or sets the application name of the provider that keeps the node.</summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public string ApplicationName { get; set; }

        /// <summary>Gets or sets the title.</summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public Lstring Title
        {
            get { return PageFields.Get(this.fields, "Title"); }
            set { PageFields.Set(this.fields, "Title", value); }
        }

        /// <summary>Gets or sets the URL name.</summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public Lstring UrlName
        {
            get { return PageFields.Get(this.fields, "UrlName"); }
            set { PageFields.Set(this.fields, "UrlName", value); }
        }

        /// <summary>Gets or sets the description.</summary>
        [UserFriendlyDataType(UserFriendlyDataType.LongText)]
        public Lstring Description
        {
            get { return PageFields.Get(this.fields, "Description"); }
            set { PageFields.Set(this.fields, "Description", value); }
        }

        /// <summary>Gets or sets the URL an outer redirect leads to.</summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public Lstring RedirectUrl
        {
            get { return PageFields.Get(this.fields, "RedirectUrl"); }
            set { PageFields.Set(this.fields, "RedirectUrl", value); }
        }

        /// <summary>Gets or sets whether the page gets the default canonical URL.</summary>
        [UserFriendlyDataType(UserFriendlyDataType.YesNo)]
        public bool? EnableDefaultCanonicalUrl { get; set; }

        /// <summary>Gets or sets the workflow state per culture.</summary>
        public Lstring ApprovalWorkflowState
        {
            get { return PageFields.Get(this.fields, "ApprovalWorkflowState"); }
            set { PageFields.Set(this.fields, "ApprovalWorkflowState", value); }
        }

        /// <summary>Gets the names of the cultures in which the node's localized fields got values.</summary>
        public string[] AvailableLanguages
        {
            get { return PageFields.Cultures(this.fields); }
        }

        /// <summary>Gets the cultures the node is translated into.</summary>
        public CultureInfo[] AvailableCultures
        {
            get { return this.AvailableLanguages.Select(CultureInfo.GetCultureInfo).ToArray(); }
        }

        /// <summary>Gets the organizer of the node's taxa.</summary>
        public OrganizerBase Organizer
        {
            get { return new OrganizerBase(this); }
        }

        Dictionary<string, object> IFieldStore.Fields
        {
            get { return this.fields; }
        }

        internal PageDataProvider Provider { get; set; }

        /// <summary>
        /// Gets the page data of the node: with the split strategy the one of the current UI culture, else the one
        /// with id <see cref="PageId"/>; null when there is none.
        /// </summary>
        public PageData GetPageData()
        {
            var pages = this.Provider.GetItems<PageData>();
            return this.LocalizationStrategy == LocalizationStrategy.Split
                ? pages.FirstOrDefault(p => p.NavigationNode == this && p.Culture == CultureInfo.CurrentUICulture.Name)
                : pages.FirstOrDefault(p => p.Id == this.PageId && this.PageId != Guid.Empty);
        }
    }

    /// <summary>
    /// The content of a page (in one culture with the split strategy): its template, controls and metadata.
    /// The published state is what <see cref="Controls"/> hold; edits go through <see cref="PageDraft"/>s.
    /// </summary>
    public class PageData : IDataItem, IDynamicFieldsContainer, IFieldStore
    {
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        private PageNode navigationNode;

        internal PageData()
        {
            this.Controls = new List<PageControl>();
        }

        /// <summary>Gets the id.</summary>
        public Guid Id { get; internal set; }

        /// <summary>Gets or sets the culture (name) of the page data.</summary>
        public string Culture { get; set; }

        /// <summary>Gets or sets the node of the page; a node without page data takes this one.</summary>
        public PageNode NavigationNode
        {
            get
            {
                return this.navigationNode;
            }

            set
            {
                this.navigationNode = value;
                if (value != null && value.PageId == Guid.Empty)
                {
                    value.PageId = this.Id;
                }
            }
        }

        /// <summary>Gets or sets the template of the published page.</summary>
        public Guid TemplateId { get; set; }

        /// <summary>Gets the controls of the published page.</summary>
        public IList<PageControl> Controls { get; private set; }

        /// <summary>Gets or sets whether the page is published.</summary>
        public bool Visible { get; set; }

        /// <summary>Gets or sets the description for search engines.</summary>
        [UserFriendlyDataType(UserFriendlyDataType.LongText)]
        public Lstring Description
        {
            get { return PageFields.Get(this.fields, "Description"); }
            set { PageFields.Set(this.fields, "Description", value); }
        }

        /// <summary>Gets or sets the keywords.</summary>
        [MetadataMapping(true, 255)]
        public Lstring Keywords
        {
            get { return PageFields.Get(this.fields, "Keywords"); }
            set { PageFields.Set(this.fields, "Keywords", value); }
        }

        /// <summary>Gets or sets the title for search engines.</summary>
        [MetadataMapping(true, 255)]
        public Lstring HtmlTitle
        {
            get { return PageFields.Get(this.fields, "HtmlTitle"); }
            set { PageFields.Set(this.fields, "HtmlTitle", value); }
        }

        Dictionary<string, object> IFieldStore.Fields
        {
            get { return this.fields; }
        }
    }

    /// <summary>
    /// A draft of a page: the master draft, or a temp draft being edited (<see cref="IsTempDraft"/>).
    /// </summary>
    public class PageDraft : IDataItem, IFieldStore
    {
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        internal PageDraft()
        {
            this.Controls = new List<PageDraftControl>();
        }

        /// <summary>Gets the id.</summary>
        public Guid Id { get; internal set; }

        /// <summary>Gets the page data the draft belongs to.</summary>
        public PageData ParentPage { get; internal set; }

        /// <summary>Gets whether this is a temp draft (checked out for editing).</summary>
        public bool IsTempDraft { get; internal set; }

        /// <summary>Gets or sets the template.</summary>
        public Guid TemplateId { get; set; }

        /// <summary>Gets the controls.</summary>
        public IList<PageDraftControl> Controls { get; private set; }

        /// <summary>Gets or sets the workflow state per culture.</summary>
        public Lstring ApprovalWorkflowState
        {
            get { return PageFields.Get(this.fields, "ApprovalWorkflowState"); }
            set { PageFields.Set(this.fields, "ApprovalWorkflowState", value); }
        }

        Dictionary<string, object> IFieldStore.Fields
        {
            get { return this.fields; }
        }

        internal void CopyFrom(PageDraft source)
        {
            this.TemplateId = source.TemplateId;
            this.Controls.Clear();
            source.Controls.ToList().ForEach(c => this.Controls.Add(c.CopyAs<PageDraftControl>()));
            this.ApprovalWorkflowState.CopyFrom(source.ApprovalWorkflowState);
        }
    }

    /// <summary>
    /// A page template: its framework and the (layout) controls it places in its placeholders.
    /// </summary>
    public class PageTemplate : IDataItem
    {
        internal PageTemplate()
        {
            this.Controls = new List<TemplateControl>();
        }

        /// <summary>Gets the id.</summary>
        public Guid Id { get; internal set; }

        /// <summary>Gets or sets the title.</summary>
        public Lstring Title { get; set; }

        /// <summary>Gets or sets the framework.</summary>
        public PageTemplateFramework Framework { get; set; }

        /// <summary>Gets or sets the template this one is based on.</summary>
        public PageTemplate ParentTemplate { get; set; }

        /// <summary>Gets the controls.</summary>
        public IList<TemplateControl> Controls { get; private set; }
    }

    /// <summary>
    /// A recorded control: its type and the properties to set on a new instance (see <see cref="PageManager.LoadControl"/>).
    /// </summary>
    public abstract class ObjectData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectData"/> class.
        /// </summary>
        protected ObjectData()
        {
            this.Id = Guid.NewGuid();
            this.Properties = new List<ControlProperty>();
        }

        /// <summary>Gets the id.</summary>
        public Guid Id { get; internal set; }

        /// <summary>Gets or sets the (full or assembly qualified) name of the control type.</summary>
        public string ObjectType { get; set; }

        /// <summary>Gets the recorded properties.</summary>
        public IList<ControlProperty> Properties { get; private set; }
    }

    /// <summary>
    /// A recorded control placed in a placeholder.
    /// </summary>
    public abstract class ControlData : ObjectData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlData"/> class.
        /// </summary>
        protected ControlData()
        {
            this.PlaceHolders = new string[0];
        }

        /// <summary>Gets or sets the placeholder the control is in.</summary>
        public string PlaceHolder { get; set; }

        /// <summary>Gets or sets the placeholders that the control (a layout) offers.</summary>
        public string[] PlaceHolders { get; set; }

        /// <summary>Gets or sets the caption.</summary>
        public string Caption { get; set; }

        /// <summary>Gets or sets the id of the control placed before this one in the placeholder (empty for the first).</summary>
        public Guid SiblingId { get; set; }

        internal T CopyAs<T>() where T : ControlData, new()
        {
            var copy = new T { ObjectType = this.ObjectType, PlaceHolder = this.PlaceHolder, PlaceHolders = this.PlaceHolders, Caption = this.Caption, SiblingId = this.SiblingId, Id = this.Id };
            this.Properties.ToList().ForEach(p => copy.Properties.Add(p.Copy()));
            return copy;
        }
    }

    /// <summary>
    /// A control of a page template.
    /// </summary>
    public class TemplateControl : ControlData
    {
    }

    /// <summary>
    /// A control of a published page.
    /// </summary>
    public class PageControl : ControlData
    {
    }

    /// <summary>
    /// A control of a page draft.
    /// </summary>
    public class PageDraftControl : ControlData
    {
    }

    /// <summary>
    /// A recorded property: a value as an (invariant) string, or the properties of an object value.
    /// </summary>
    public class ControlProperty
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlProperty"/> class.
        /// </summary>
        public ControlProperty()
        {
            this.ChildProperties = new List<ControlProperty>();
        }

        /// <summary>Gets or sets the property name.</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets the value.</summary>
        public string Value { get; set; }

        /// <summary>Gets the properties of an object value.</summary>
        public IList<ControlProperty> ChildProperties { get; private set; }

        internal ControlProperty Copy()
        {
            var copy = new ControlProperty { Name = this.Name, Value = this.Value };
            this.ChildProperties.ToList().ForEach(p => copy.ChildProperties.Add(p.Copy()));
            return copy;
        }
    }

    /// <summary>
    /// Localized fields of the page model kept in a field store (bound: writes go to the item).
    /// </summary>
    internal static class PageFields
    {
        internal static Lstring Get(Dictionary<string, object> fields, string name)
        {
            lock (fields)
            {
                object values;
                if (!fields.TryGetValue(name, out values) || !(values is Dictionary<string, string>))
                {
                    values = new Dictionary<string, string>();
                    fields[name] = values;
                }

                return new Lstring((Dictionary<string, string>)values);
            }
        }

        internal static void Set(Dictionary<string, object> fields, string name, Lstring value)
        {
            var target = Get(fields, name);
            if (value == null || !ReferenceEquals(value.Values, target.Values))
            {
                target.Value = value?.Value;
            }
        }

        internal static string[] Cultures(Dictionary<string, object> fields)
        {
            lock (fields)
            {
                return fields.Values.OfType<Dictionary<string, string>>()
                    .SelectMany(v => { lock (v) { return v.Where(p => p.Value != null).Select(p => p.Key).ToList(); } })
                    .Distinct()
                    .ToArray();
            }
        }
    }
}
