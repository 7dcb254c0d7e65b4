using GatherContentConnector.EventHubApi.EventInterfaces.Base;

namespace GatherContentConnector.EventHubApi.EventInterfaces
{
    /// <summary>
    /// Raised before an item is imported; a subscriber may cancel the import of the item.
    /// </summary>
    public interface IItemImporting : IPreProcessingEvent
    {
    }
}
