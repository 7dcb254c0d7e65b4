/*
 * Common payload for the connector's events: the Sitefinity item, the GatherContent item and its
 * sibling items, the previous and current import logs, the mapping and the importer in use.
 */
using System.Collections.Generic;
using GatherContent.API.Models;
using GatherContentConnector.Configuration;
using GatherContentConnector.Interfaces;
using GatherContentConnector.Models;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Services.Events;

namespace GatherContentConnector.EventHubApi.EventInterfaces.Base
{
    public interface IBaseGCEvent : IEvent
    {
        IDataItem SitefinityItem { get; set; }
        Item GatherContentItem { get; set; }
        IEnumerable<Item> GatherContentItems { get; set; }

        ImportLog PreviousImportLog { get; set; }
        ImportLog CurrentImportLog { get; set; }

        GatherContentMapping Mapping { get; set; }
        IGCImporter Importer { get; set; }
    }
}
