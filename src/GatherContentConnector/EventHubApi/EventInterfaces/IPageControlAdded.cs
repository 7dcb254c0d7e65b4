/*
 * Combines the post-processing and page-content event data with the added draft control, the
 * layout, the placeholder name and the value.
 */
using System.Web.UI;
using GatherContentConnector.EventHubApi.EventInterfaces.Base;
using Telerik.Sitefinity.Pages.Model;

namespace GatherContentConnector.EventHubApi.EventInterfaces
{
    public interface IPageControlAdded : IPostProcessingEvent, IPageContentApply
    {
        PageDraftControl AddedControl { get; set; }

        Control Layout { get; set; }

        string Placeholder { get; set; }

        object Value { get; set; }
    }
}
