using GatherContentConnector.EventHubApi.EventInterfaces.Base;

namespace GatherContentConnector.EventHubApi.EventInterfaces
{
    /// <summary>
    /// Raised before a field of an item is transformed and set; a subscriber may cancel it.
    /// </summary>
    public interface IPropertyResolving : IPreProcessingEvent, IPropertyResolveEvent
    {
    }
}
