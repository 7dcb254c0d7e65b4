using GatherContentConnector.EventHubApi.EventInterfaces.Base;

namespace GatherContentConnector.EventHubApi.EventInterfaces
{
    /// <summary>
    /// Raised after an item has been imported.
    /// </summary>
    public interface IItemImported : IPostProcessingEvent
    {
    }
}
