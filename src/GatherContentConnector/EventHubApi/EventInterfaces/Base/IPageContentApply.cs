/*
 * Adds the page draft to the base event data.
 */
using Telerik.Sitefinity.Pages.Model;

namespace GatherContentConnector.EventHubApi.EventInterfaces.Base
{
    public interface IPageContentApply : IBaseGCEvent
    {
        PageDraft PageDraft { get; set; }
    }
}
