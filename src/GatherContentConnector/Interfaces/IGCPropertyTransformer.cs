using GatherContent.API.Models;
using GatherContentConnector.Web.Services.Model;

namespace GatherContentConnector.Interfaces                                  
{
    /// <summary>
    /// Transformer for a specific Sitefinity type. 
    /// </summary>
    public interface IGCPropertyTransformer
    {
        /// <summary>
        /// Transforms a Sitefinity property given a gather content item(article), a gather item field name(label) and a target field.
        /// </summary>
        /// <param name="gcItem">A gather content item.</param>
        /// <param name="gcFieldName">Gather content item custom field name. Could be used in case the transformer needs to access 'deeper' nested properties.</param>
        /// <param name="sfPropertyTypeInfo">The property type.</param>
        /// <returns>An object which will be sent to the target provider.</returns>
        object[] Transform(Item gcItem, string gcFieldName, ContentTypeField sfPropertyTypeInfo);

    }
}
