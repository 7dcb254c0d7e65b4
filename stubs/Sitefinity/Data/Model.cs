// Stand-in for Sitefinity CMS (the host program): taxonomy organizer of items and workflow status of items.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telerik.Sitefinity.GenericContent.Model;

namespace Telerik.Sitefinity.Model
{
    /// <summary>
    /// An item classified with taxa.
    /// </summary>
    public interface IOrganizable
    {
        /// <summary>
        /// Gets the organizer that adds, removes and finds the item's taxa.
        /// </summary>
        OrganizerBase Organizer { get; }
    }

    /// <summary>
    /// A list of values kept in an item field.
    /// </summary>
    public class TrackedList<T> : List<T>
    {
        /// <summary>
        /// Creates an empty list.
        /// </summary>
        public TrackedList()
        {
        }

        /// <summary>
        /// Creates a list holding the values.
        /// </summary>
        public TrackedList(IEnumerable<T> values)
            : base(values)
        {
        }
    }

    /// <summary>
    /// Adds, removes and finds the taxa of an item; each taxonomy field (e.g. Category, Tags) holds a list of taxon ids.
    /// </summary>
    public class OrganizerBase
    {
        private readonly object item;

        /// <summary>
        /// Creates the organizer of an item.
        /// </summary>
        public OrganizerBase(object item)
        {
            this.item = item;
        }

        /// <summary>
        /// Adds taxa to a taxonomy field.
        /// </summary>
        public void AddTaxa(string taxonomyFieldName, params Guid[] taxonIds)
        {
            var taxa = this.GetTaxa(taxonomyFieldName);
            taxa.AddRange(taxonIds.Where(id => !taxa.Contains(id)));
            this.item.SetValue(taxonomyFieldName, taxa);
        }

        /// <summary>
        /// Removes taxa from a taxonomy field.
        /// </summary>
        public void RemoveTaxa(string taxonomyFieldName, params Guid[] taxonIds)
        {
            var taxa = this.GetTaxa(taxonomyFieldName);
            taxa.RemoveAll(taxonIds.Contains);
            this.item.SetValue(taxonomyFieldName, taxa);
        }

        /// <summary>
        /// Says whether a taxonomy field holds a taxon.
        /// </summary>
        public bool TaxonExists(string taxonomyFieldName, Guid taxonId)
        {
            return this.GetTaxa(taxonomyFieldName).Contains(taxonId);
        }

        /// <summary>
        /// Gets the taxon ids of a taxonomy field.
        /// </summary>
        public TrackedList<Guid> GetTaxa(string taxonomyFieldName)
        {
            var value = this.item.GetValue(taxonomyFieldName) as IEnumerable<Guid>;
            return new TrackedList<Guid>(value ?? Enumerable.Empty<Guid>());
        }
    }

    /// <summary>
    /// The workflow status of items, per culture.
    /// </summary>
    public static class ApprovalWorkflowExtensions
    {
        /// <summary>
        /// Sets the workflow status of an item in a culture (the current UI culture by default).
        /// </summary>
        public static void SetWorkflowStatus(this IApprovalWorkflowItem item, string applicationName, string status, CultureInfo culture = null)
        {
            item.ApprovalWorkflowState.SetString(culture ?? CultureInfo.CurrentUICulture, status);
        }

        /// <summary>
        /// Gets the workflow status of an item in a culture (the current UI culture by default).
        /// </summary>
        public static string GetWorkflowItemStatus(this IApprovalWorkflowItem item, CultureInfo culture = null)
        {
            return item.ApprovalWorkflowState.GetString(culture ?? CultureInfo.CurrentUICulture, false);
        }
    }
}

namespace Telerik.Sitefinity.GenericContent.Model
{
    using Telerik.Sitefinity.Model;

    /// <summary>
    /// Content items are classified with taxa.
    /// </summary>
    public abstract partial class Content : IOrganizable
    {
        /// <summary>
        /// Gets the organizer of the item's taxa.
        /// </summary>
        public OrganizerBase Organizer
        {
            get { return new OrganizerBase(this); }
        }
    }
}
