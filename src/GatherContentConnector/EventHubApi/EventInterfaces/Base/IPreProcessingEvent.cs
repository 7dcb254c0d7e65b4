/*
 * Adds a settable Cancel flag on top of the base event data.
 */
using GatherContentConnector.Interfaces;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Services.Events;

namespace GatherContentConnector.EventHubApi.EventInterfaces.Base
{
    public interface IPreProcessingEvent : IBaseGCEvent
    {
        bool Cancel { get; set; }
    }
}
