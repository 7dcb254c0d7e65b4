/*
 * Exposes the connector's HTTP API through a ServiceStack plugin. Register hands
 * GatherContentService to the host and binds each URL and verb pair to a request message type,
 * whose properties are filled from route segments and request data. ServiceStack calls Register
 * when the plugin is loaded, so these routes exist only after that call. PageTemplateMessage is
 * the request type for the page template route.
 */
using System;
using System.Net.Http;
using System.Web;
using GatherContent.API.Models;
using GatherContentConnector.Models;
using GatherContentConnector.Web.Services.Model;
using ServiceStack;
using Telerik.OpenAccess;
using Telerik.Sitefinity.Configuration.Web;
using Telerik.Sitefinity.ContentLinks;
using Telerik.Sitefinity.DynamicModules;
using Telerik.Sitefinity.Lifecycle;
using Telerik.Sitefinity.Taxonomies;
using Telerik.Sitefinity.Taxonomies.Model;
using Telerik.Sitefinity.Libraries.Model;
using Telerik.Sitefinity.Modules.Pages;
using Telerik.Sitefinity.Pages.Model;
using Telerik.Sitefinity.RelatedData;
using Telerik.Sitefinity.Web;
using Telerik.Sitefinity.Workflow;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Modules.Libraries;
using Telerik.Sitefinity.Modules.News;
using Telerik.Sitefinity.News.Model;
using Telerik.Sitefinity.Blogs.Model;
using Telerik.Sitefinity.Events.Model;
using Telerik.Sitefinity.Modules.Blogs;
using System.Net.Http.Headers;
using System.Security.Policy;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.DynamicModules.Builder.Model;
using Telerik.Sitefinity.Metadata.Model;
using Telerik.Sitefinity.Services.Events;
using Telerik.Sitefinity.Configuration;
using TaxonConstants = Telerik.Sitefinity.Taxonomies.Configuration.TaxonomyConfigConstants;
using Telerik.Sitefinity.Security;

namespace GatherContentConnector.Web.Services
{
    public class GatherContentServiceStackPlugin : IPlugin
    {
        public void Register(IAppHost appHost)
        {
            // Registering the service type lets the host send the requests below to
            // GatherContentService's handler methods.
            appHost.RegisterService(typeof (GatherContentService));
            // A {Name} segment binds to the message property of the same name. Where a route is
            // also registered without the segment, the bare form leaves that property at its
            // default unless it is supplied another way: /gathercontent/projects leaves AccountId
            // at 0, while /gathercontent/projects/5 sets it to 5. The same applies to ProjectId on
            // items and templates, ImportGroup (Guid.Empty) on logs, and ContentType (null) on
            // providers. GET and POST on /gathercontent/mappings select different messages by
            // verb.
            appHost.Routes
                .Add<Model.AccountsMessage>("/gathercontent/accounts", "GET")
                .Add<Model.ProjectsMessage>("/gathercontent/projects", "GET")
                .Add<Model.ProjectsMessage>("/gathercontent/projects/{AccountId}", "GET")
                .Add<Model.ItemsMessage>("/gathercontent/items", "GET")
                .Add<GatherContentMappingMessage>("/gathercontent/mappings", "GET")
                .Add<Model.DeleteMappingMessage>("/gathercontent/mappings/{MappingId}", "DELETE")
                .Add<GatherContentSaveMappingsMessage>("/gathercontent/mappings", "POST")
                .Add<Model.ItemsMessage>("/gathercontent/items/{ProjectId}", "GET")
                .Add<Model.CredentialsMessage>("/gathercontent/credentials", "POST")
                .Add<ImportDataMessage>("/gathercontent/import", "POST")
                .Add<Model.ContentTypeMessage>("/gathercontent/types", "GET")
                .Add<PageTemplateMessage>("/gathercontent/pageTemplates", "GET")
                .Add<Model.GatherContentFieldMessage>("/gathercontent/fields", "GET")
                .Add<Model.TemplatesMessage>("/gathercontent/templates", "GET")
                .Add<Model.SiteInfoMessage>("/gathercontent/sites", "GET")
                .Add<Model.TemplatesMessage>("/gathercontent/templates/{ProjectId}", "GET")
                .Add<Model.GetImportStatusMessage>("/gathercontent/status", "GET")
                .Add<Model.GetImportLogsMessage>("/gathercontent/log", "GET")
                .Add<Model.GetImportLogsMessage>("/gathercontent/log/{ImportGroup}", "GET")
                .Add<Model.GetProvidersMessage>("/gathercontent/providers", "GET")
                .Add<Model.GetParentItemsMessage>("/gathercontent/parentItems", "GET")
                .Add<Model.GetAllStatusesMessage>("/gathercontent/allstatuses", "GET")
                .Add<Model.GetProvidersMessage>("/gathercontent/providers/{ContentType}", "GET");
        }
    }

    /// <summary>
    /// This is the request for the /gathercontent/pageTemplates route. SitefinitySiteId stays
    /// Guid.Empty when the caller does not supply it.
    /// </summary>
    public class PageTemplateMessage
    {
        public Guid SitefinitySiteId { get; set; }
    }
}
