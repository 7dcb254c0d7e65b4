/*
 * Builds an event object for each stage of an import run and publishes it through Sitefinity's
 * EventHub, so that subscribers can observe or act on that stage. Each method reads the importer's
 * current state into a new event: the mapping, the current and previous import logs, the
 * GatherContent item and item list, and the target Sitefinity item. It then adds the arguments
 * specific to that stage, raises the event and returns the same instance. The class holds no state
 * of its own, so the only link between calls is the importer passed to each one. The methods are
 * named in pairs, such as Importing and Imported, that mark the points before and after a step.
 */
using System.Linq.Expressions;
using System.Web.UI;
using GatherContentConnector.EventHubApi.EventImpl;
using GatherContentConnector.EventHubApi.EventInterfaces;
using GatherContentConnector.Impl.Importers;
using GatherContentConnector.Interfaces;
using Telerik.Sitefinity.Pages.Model;
using Telerik.Sitefinity.Services;

namespace GatherContentConnector.EventHubApi.Base
{
    public class EventHubManager
    {
        /// <summary>
        /// Builds the event from the importer's properties as they are at the moment of the call,
        /// so handlers see the item and logs for the item currently being imported.
        /// </summary>
        public static IItemImporting RaiseItemImportingEvent(IGCImporter importer)
        {
            var eventItem = new ItemImporting()
            {
                Mapping = importer.Mapping,
                CurrentImportLog = importer.CurrentImportLog,
                PreviousImportLog = importer.PreviousImportLog,
                Importer = importer,
                GatherContentItem = importer.GatherContentItem,
                GatherContentItems = importer.GatherContentItems,
                SitefinityItem = importer.SitefinityItem
            };

            // Handlers receive this exact object rather than a copy made by this class, so
            // anything they set on it can be read from it afterwards.
            EventHub.Raise(eventItem);

            // Returns the raised instance so the caller can inspect it after the handlers have
            // run.
            return eventItem;
        }

        /// <summary>
        /// Has the same shape as the importing event but is built as an ItemImported, for the point
        /// after the item has been imported.
        /// </summary>
        public static IItemImported RaiseItemImportedEvent(IGCImporter importer)
        {
            var eventItem = new ItemImported()
            {
                Mapping = importer.Mapping,
                CurrentImportLog = importer.CurrentImportLog,
                PreviousImportLog = importer.PreviousImportLog,
                Importer = importer,
                GatherContentItem = importer.GatherContentItem,
                GatherContentItems = importer.GatherContentItems,
                SitefinityItem = importer.SitefinityItem
            };

            EventHub.Raise(eventItem);

            return eventItem;
        }

        /// <summary>
        /// Adds the transformer and the property name to the shared importer state, so handlers
        /// know which property is being resolved and by which transformer.
        /// </summary>
        public static IPropertyResolving RaisePropertyResolvingEvent(IGCImporter importer, IGCPropertyTransformer transformer, string propertyName)
        {
            var eventItem = new PropertyResolving()
            {
                Mapping = importer.Mapping,
                Transformer = transformer,
                PropertyName = propertyName,
                CurrentImportLog = importer.CurrentImportLog,
                PreviousImportLog = importer.PreviousImportLog,
                Importer = importer,
                GatherContentItem = importer.GatherContentItem,
                GatherContentItems = importer.GatherContentItems,
                SitefinityItem = importer.SitefinityItem
            };

            EventHub.Raise(eventItem);

            return eventItem;
        }

        /// <summary>
        /// Also carries the value produced for the property, so handlers receive the result
        /// alongside the transformer and property name.
        /// </summary>
        public static IPropertyResolved RaisePropertyResolvedEvent(IGCImporter importer, IGCPropertyTransformer transformer, string propertyName, object value)
        {
            // The type name is qualified with EventImpl so the class from that namespace is the
            // one constructed.
            var eventItem = new EventImpl.PropertyResolved()
            {
                Mapping = importer.Mapping,
                Transformer = transformer,
                PropertyName = propertyName,
                Value = value,
                CurrentImportLog = importer.CurrentImportLog,
                PreviousImportLog = importer.PreviousImportLog,
                Importer = importer,
                GatherContentItem = importer.GatherContentItem,
                GatherContentItems = importer.GatherContentItems,
                SitefinityItem = importer.SitefinityItem
            };

            EventHub.Raise(eventItem);

            return eventItem;
        }

        /// <summary>
        /// Takes a PageImporter rather than the general importer interface. SitefinityItem is
        /// therefore filled from importer.PageNode instead of a SitefinityItem property.
        /// </summary>
        public static IPageContentApplying RaisePageContentApplyingEvent(PageImporter importer, PageDraft pageDraft)
        {
            var eventItem = new PageContentApplying()
            {
                Mapping = importer.Mapping,
                CurrentImportLog = importer.CurrentImportLog,
                PreviousImportLog = importer.PreviousImportLog,
                Importer = importer,
                GatherContentItem = importer.GatherContentItem,
                GatherContentItems = importer.GatherContentItems,
                PageDraft = pageDraft,
                SitefinityItem = importer.PageNode
            };

            EventHub.Raise(eventItem);

            return eventItem;
        }

        /// <summary>
        /// Is built the same way as the applying event and carries the same page draft, for the
        /// point after the content has been applied.
        /// </summary>
        public static IPageContentApplied RaisePageContentAppliedEvent(PageImporter importer, PageDraft pageDraft)
        {
            var eventItem = new PageContentApplied()
            {
                Mapping = importer.Mapping,
                CurrentImportLog = importer.CurrentImportLog,
                PreviousImportLog = importer.PreviousImportLog,
                Importer = importer,
                GatherContentItem = importer.GatherContentItem,
                GatherContentItems = importer.GatherContentItems,
                PageDraft = pageDraft,
                SitefinityItem = importer.PageNode
            };

            EventHub.Raise(eventItem);

            return eventItem;
        }

        /// <summary>
        /// Describes a control about to be placed on the page draft: the value to show, the
        /// System.Web.UI layout control and the name of the placeholder.
        /// </summary>
        public static IPageControlAdding RaisePageControlAddingEvent(PageImporter importer, PageDraft pageDraft, object value, Control layout, string placeholder)
        {
            var eventItem = new PageControlAdding()
            {
                Mapping = importer.Mapping,
                CurrentImportLog = importer.CurrentImportLog,
                PreviousImportLog = importer.PreviousImportLog,
                Importer = importer,
                GatherContentItem = importer.GatherContentItem,
                GatherContentItems = importer.GatherContentItems,
                PageDraft = pageDraft,
                SitefinityItem = importer.PageNode,
                Value = value,
                Layout = layout,
                Placeholder = placeholder
            };

            EventHub.Raise(eventItem);

            return eventItem;
        }

        /// <summary>
        /// Carries the same details as the adding event, plus the PageDraftControl that was
        /// created, so handlers can work with the control now on the draft.
        /// </summary>
        public static IPageControlAdded RaisePageControlAddedEvent(PageImporter importer, PageDraft pageDraft, PageDraftControl addedControl, object value, Control layout, string placeholder)
        {
            var eventItem = new PageControlAdded()
            {
                Mapping = importer.Mapping,
                CurrentImportLog = importer.CurrentImportLog,
                PreviousImportLog = importer.PreviousImportLog,
                Importer = importer,
                GatherContentItem = importer.GatherContentItem,
                GatherContentItems = importer.GatherContentItems,
                PageDraft = pageDraft,
                SitefinityItem = importer.PageNode,
                AddedControl = addedControl,
                Value = value,
                Layout = layout,
                Placeholder = placeholder
            };

            EventHub.Raise(eventItem);

            return eventItem;
        }
    }
}
