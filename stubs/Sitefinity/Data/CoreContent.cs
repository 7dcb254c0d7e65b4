// Stand-in for Sitefinity CMS (the host program): the base content item and its lifecycle status.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telerik.Sitefinity.Lifecycle;
using Telerik.Sitefinity.Model;

namespace Telerik.Sitefinity.GenericContent.Model
{
    /// <summary>
    /// Which lifecycle version an item is.
    /// </summary>
    public enum ContentLifecycleStatus
    {
        /// <summary>The master (edited) version.</summary>
        Master = 0,

        /// <summary>A checked-out copy.</summary>
        Temp = 1,

        /// <summary>The published version.</summary>
        Live = 2,

        /// <summary>A deleted item.</summary>
        Deleted = 4
    }

    /// <summary>
    /// The base of content items: CLR properties plus custom (meta) fields; localized properties keep a value per culture.
    /// </summary>
    public abstract partial class Content : IDataItem, ILocalizable, IDynamicFieldsContainer, ILifecycleDataItem, IApprovalWorkflowItem, IHasTitle, IFieldStore
    {
        /// <summary>
        /// In this stub, field values live only in this in-memory dictionary and are lost with the
        /// item; Sitefinity persists them through its data provider.
        /// </summary>
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        /// <summary>
        /// Creates a master item with a new id.
        /// </summary>
        protected Content()
        {
            this.Id = Guid.NewGuid();
            this.Status = ContentLifecycleStatus.Master;
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        public Guid Id { get; internal set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public virtual Lstring Title
        {
            get { return this.GetLstring("Title"); }
            set { this.SetLstring("Title", value); }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.LongText)]
        public virtual Lstring Description
        {
            get { return this.GetLstring("Description"); }
            set { this.SetLstring("Description", value); }
        }

        /// <summary>
        /// Gets or sets the URL name.
        /// </summary>
        [UserFriendlyDataType(UserFriendlyDataType.ShortText)]
        public virtual Lstring UrlName
        {
            get { return this.GetLstring("UrlName"); }
            set { this.SetLstring("UrlName", value); }
        }

        /// <summary>
        /// Gets or sets the workflow state per culture.
        /// </summary>
        public virtual Lstring ApprovalWorkflowState
        {
            get { return this.GetLstring("ApprovalWorkflowState"); }
            set { this.SetLstring("ApprovalWorkflowState", value); }
        }

        /// <summary>
        /// Gets or sets which lifecycle version the item is.
        /// </summary>
        public ContentLifecycleStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the id of the master (empty on the master).
        /// </summary>
        public Guid OriginalContentId { get; set; }

        /// <summary>
        /// Gets or sets the provider that keeps the item.
        /// </summary>
        public object Provider { get; set; }

        /// <summary>
        /// Gets the names of the cultures in which the item's localized fields got values.
        /// </summary>
        public string[] AvailableLanguages
        {
            get
            {
                return LifecycleDecorator.GetLocalizedValues(this)
                    .SelectMany(v => { lock (v) { return v.Where(p => p.Value != null).Select(p => p.Key).ToList(); } })
                    .Distinct()
                    .ToArray();
            }
        }

        Dictionary<string, object> IFieldStore.Fields
        {
            get { return this.fields; }
        }

        /// <summary>
        /// Gets the title in a culture (the current UI culture by default).
        /// </summary>
        public string GetTitle(CultureInfo culture = null)
        {
            return this.Title.GetString(culture ?? CultureInfo.CurrentUICulture, true) ?? string.Empty;
        }

        /// <summary>
        /// Gets a localized field kept in the item's field store (bound: writes go to the item).
        /// </summary>
        protected Lstring GetLstring(string name)
        {
            lock (this.fields)
            {
                object values;
                if (!this.fields.TryGetValue(name, out values) || !(values is Dictionary<string, string>))
                {
                    values = new Dictionary<string, string>();
                    this.fields[name] = values;
                }

                return new Lstring((Dictionary<string, string>)values);
            }
        }

        /// <summary>
        /// Sets the current UI culture's value of a localized field kept in the item's field store.
        /// </summary>
        protected void SetLstring(string name, Lstring value)
        {
            var target = this.GetLstring(name);
            if (value == null || !ReferenceEquals(value.Values, target.Values))
            {
                target.Value = value?.Value;
            }
        }
    }
}
