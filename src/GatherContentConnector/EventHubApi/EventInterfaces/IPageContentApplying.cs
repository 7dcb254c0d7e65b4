using GatherContentConnector.EventHubApi.EventInterfaces.Base;

namespace GatherContentConnector.EventHubApi.EventInterfaces
{
    /// <summary>
    /// Raised before the mapped content is applied to a page; a subscriber may cancel it.
    /// </summary>
    public interface IPageContentApplying : IPreProcessingEvent, IPageContentApply
    {
    }
}
