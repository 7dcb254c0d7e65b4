/*
 * Carries the layout, placeholder and value of the page-content data, and gets its Cancel flag
 * from IPreProcessingEvent.
 */
using System.Web.UI;
using GatherContentConnector.EventHubApi.EventInterfaces.Base;

namespace GatherContentConnector.EventHubApi.EventInterfaces
{
    public interface IPageControlAdding : IPreProcessingEvent, IPageContentApply
    {
        Control Layout { get; set; }
        string Placeholder { get; set; }
        object Value { get; set; }
    }
}
