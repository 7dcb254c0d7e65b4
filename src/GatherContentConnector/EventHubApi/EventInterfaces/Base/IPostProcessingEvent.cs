namespace GatherContentConnector.EventHubApi.EventInterfaces.Base
{
    /// <summary>
    /// An event raised after a step of the import has been done.
    /// </summary>
    public interface IPostProcessingEvent : IBaseGCEvent
    {
    }
}
