using GatherContentConnector.EventHubApi.EventInterfaces.Base;

namespace GatherContentConnector.EventHubApi.EventInterfaces
{
    /// <summary>
    /// Raised after the mapped content has been applied to a page.
    /// </summary>
    public interface IPageContentApplied : IPostProcessingEvent, IPageContentApply
    {
    }
}
