/*
 * Adds the property transformer and the property name to the base event data.
 */
using GatherContentConnector.Interfaces;

namespace GatherContentConnector.EventHubApi.EventInterfaces.Base
{
    public interface IPropertyResolveEvent : IBaseGCEvent
    {
        IGCPropertyTransformer Transformer { get; set; }
        string PropertyName { get; set; }
    }
}
