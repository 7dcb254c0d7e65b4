/*
 * Two property-only data shapes for mappings. GatherContentSaveMappingsMessage carries a full save
 * request, with API model objects for account, template and project. MappingProxy holds the same
 * identifiers as strings and Guids and can nest another MappingProxy in Item. Both keep field and
 * status settings in string-keyed dictionaries.
 */
using GatherContent.API.Models;
using GatherContentConnector.Web.Services.Model;
using System;
using System.Collections.Generic;

namespace GatherContentConnector.Web.Services
{
    public class GatherContentSaveMappingsMessage
    {
        public string Name { get; set; }
        public Account Account { get; set; }
        public Template Template { get; set; }
        public Project Project { get; set; }
        public ContentTypeProxy selectedSitefinityType { get; set; }
        public Dictionary<string, MappingFieldProxy> Fields { get; set; }
        public Dictionary<string, MappingStatusProxy> Statuses { get; set; }
        public bool IsNewMapping { get; set; }
        public string SitefinityProvider { get; set; }
        public Guid ParentId { get; set; }
        /// <summary>
        /// The site id is a string here but a Guid on MappingProxy, so a value moved between the
        /// two must be parsed or formatted.
        /// </summary>
        public string SitefinitySiteId { get; set; }
        public string Id { get; set; } // If this is null, it's a NEW create...otherwise it's an Update to existing
        public string Language { get; set; }
    }

    public class MappingProxy
    {
        public string Name { get; set; }

        public string AccountId { get; set; }
        public string ProjectId { get; set; }
        /// <summary>
        /// TemplateId is a string here, whereas GatherContentMappingMessage holds it as an int.
        /// </summary>
        public string TemplateId { get; set; }
        public string SitefinityType { get; set; }
        public string Language { get; set; }
        public string SitefinityProvider { get; set; }
        public string LastModified { get; set; }

        public string ProjectName { get; set; }
        public string TemplateName { get; set; }

        public string SitefinityProviderFriendlyName { get; set; }
        public Guid SelectedPageTemplate { get; set; }

        public Guid ParentId { get; set; }

        public Guid SitefinitySiteId { get; set; }

        public string Id { get; set; }

        public ContentTypeProxy selectedSitefinityType { get; set; }
        /// <summary>
        /// The property's type is its own class, so a proxy can hold a nested proxy; nothing here
        /// limits how deep that nesting goes.
        /// </summary>
        public MappingProxy Item { get; set; }

        /// <summary>
        /// A string rather than an Exception object, so only error text can travel in it.
        /// </summary>
        public string Exception { get; set; }

        public string TypeFriendlyName { get; set; }

        public Account Account { get; set; }
        public Project Project { get; set; }
        public Template Template { get; set; }


        public Dictionary<string, MappingFieldProxy> Fields { get; set; }
        public Dictionary<string, MappingStatusProxy> Statuses { get; set; }
    }
}
