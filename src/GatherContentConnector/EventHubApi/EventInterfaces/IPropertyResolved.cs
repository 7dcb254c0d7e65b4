/*
 * Post-processing property event that adds a Value to the transformer and property name carried by
 * IPropertyResolveEvent.
 */
using GatherContentConnector.EventHubApi.EventInterfaces.Base;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.DynamicModules.Builder.Model;
using Telerik.Sitefinity.Model;

namespace GatherContentConnector.EventHubApi.EventInterfaces
{
    public interface IPropertyResolved : IPostProcessingEvent, IPropertyResolveEvent
    {
        object Value { get; set; }
    }
}
