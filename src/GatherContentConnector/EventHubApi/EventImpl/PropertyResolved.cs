/*
 * Property bag implementing IPropertyResolved that carries the import context together with the
 * property transformer, the name of the property involved and its resolved value.
 */
using System.Collections.Generic;
using GatherContent.API.Models;
using GatherContentConnector.Configuration;
using GatherContentConnector.EventHubApi.EventInterfaces;
using GatherContentConnector.Interfaces;
using GatherContentConnector.Models;
using Telerik.Sitefinity.Model;

namespace GatherContentConnector.EventHubApi.EventImpl
{
    public class PropertyResolved : IPropertyResolved
    {
        public IDataItem SitefinityItem { get; set; }
        public Item GatherContentItem { get; set; }
        public IEnumerable<Item> GatherContentItems { get; set; }
        public ImportLog PreviousImportLog { get; set; }
        public ImportLog CurrentImportLog { get; set; }
        public GatherContentMapping Mapping { get; set; }
        public string Origin { get; set; }
        public IGCPropertyTransformer Transformer { get; set; }
        public string PropertyName { get; set; }
        public IGCImporter Importer { get; set; }
        /// <summary>
        /// Typed dynamic, so whatever is stored here is bound at run time when read.
        /// </summary>
        public dynamic Value { get; set; }
    }
}
