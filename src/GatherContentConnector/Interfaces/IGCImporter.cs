using GatherContent.API.Models;
using GatherContentConnector.Configuration;
using GatherContentConnector.Data;
using GatherContentConnector.Models;
using GatherContentConnector.Web.Services.Model;
using System;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Services.Events;
using System.Collections.Generic;

namespace GatherContentConnector.Interfaces
{
    /// <summary>
    /// Once a single <see cref="Item"/> is fetched, this interface is used to work with it.
    /// Contains basic information about the <see cref="Item"/> to be imported.
    /// </summary>
    public interface IGCImporter
    {
        /// <summary>
        /// All state lives in settable properties. One importer instance therefore describes one
        /// import at a time, and concurrent imports need separate instances.
        /// </summary>
        ImportLog PreviousImportLog { get; set; }
        ImportLog CurrentImportLog { get; set; }
        /// <summary>
        /// A separate log kept for the parent, distinct from the previous and current logs.
        /// </summary>
        ImportLog ParentImportLog { get; set; }

        ImportLogManager LogManager { get; set; }

        IDataItem SitefinityItem { get; set; }

        Item GatherContentItem { get; set; }

        /// <summary>
        /// Every item in the project, not just the one being imported.
        /// </summary>
        IEnumerable<Item> GatherContentItems { get; set; }

        GatherContentMapping Mapping { get; set; }

        /// <summary>
        /// Tells whether this import runs as part of a hierarchical import.
        /// </summary>
        bool IsHierarchicalImport { get; set; }

        /// <summary>
		/// Gets the content types that can be imported for the given type (e.g. for content blocks it could return blog posts, news items, etc.)
		/// </summary>
        /// <returns>An array of content types.</returns>
        ContentTypeProxy[] GetContentTypes();

        /// <summary>
		/// Gets all fields that should be shown in the content type
		/// Used in 2 cases:
		///   1. To build the form with all fields
		///   2. To override mapping from gather content to sitefinity. Hidden fields will be parsed automatically with their own ids. Consider always overriding for additional control 
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns>An array of fields of the given type.</returns>
		ContentTypeField[] GetFields(Type type);

		/// <summary>
		/// Import a gather content item
		/// </summary>
		/// <param name="gatherContentItem">The gather item.</param>
		/// <param name="gatherContentItems">All gather items in current repo(project)</param>
		/// <param name="mapping">The mapping.</param>
		/// <param name="typeInfo">The content type information.</param>
		/// <param name="importLogId">The import log id.</param>
		void Import(global::GatherContent.API.Models.Item gatherContentItem, IEnumerable<global::GatherContent.API.Models.Item> gatherContentItems, global::GatherContentConnector.Configuration.GatherContentMapping mapping, global::GatherContentConnector.Web.Services.Model.ContentTypeProxy typeInfo, Guid importLogId);
    }
}
