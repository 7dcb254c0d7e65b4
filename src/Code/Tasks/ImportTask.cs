using System.Collections.Concurrent;
using GatherContent.API;
using GatherContent.API.Models;
using GatherContentConnector.ContentHelpers;
using GatherContentConnector.DynamicTypeExtensions;
using GatherContentConnector.Helpers;
using GatherContentConnector.Helpers.Constants;
using GatherContentConnector.Managers;
using GatherContentConnector.Models;
using GatherContentConnector.Services;
using Telerik.OpenAccess;
using Telerik.Sitefinity;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.DynamicModules;
using Telerik.Sitefinity.DynamicModules.Model;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Libraries.Model;
using Telerik.Sitefinity.Lifecycle;
using Telerik.Sitefinity.Localization;
using Telerik.Sitefinity.Modules.GenericContent.Web.Services;
using Telerik.Sitefinity.Modules.Pages;
using Telerik.Sitefinity.Modules.Pages.Configuration;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.News.Model;
using Telerik.Sitefinity.Normalizers;
using Telerik.Sitefinity.Publishing;
using Telerik.Sitefinity.Pages.Model;
using Telerik.Sitefinity.RelatedData;
using Telerik.Sitefinity.Security.Claims;
using Telerik.Sitefinity.Security;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.Taxonomies;
using Telerik.Sitefinity.Taxonomies.Configuration;
using Telerik.Sitefinity.Taxonomies.Model;
using Telerik.Sitefinity.Taxonomies.Web.Services;
using Telerik.Sitefinity.Web;
using Telerik.Web;
using Telerik.Sitefinity.Versioning;
using Telerik.Sitefinity.Workflow;
using Telerik.Sitefinity.Blogs.Model;
using Telerik.Sitefinity.Events.Model;
using ServiceStack.Text;
using ServiceStack;
using Telerik.Sitefinity.ContentLinks;
using Telerik.Web.UI;
using Telerik.Sitefinity.Web.UI.ControlDesign;
using Telerik.Sitefinity.SharedContent.Model;
using static Telerik.Sitefinity.Taxonomies.Configuration.TaxonomyConfigConstants;
using System.Net.Http;
using System.Net.Http.Headers;
using Telerik.Sitefinity.Abstractions.VirtualPath;
using Telerik.Sitefinity.Abstractions.VirtualPath.Configuration;
using GatherContentConnector.Versions.Constants;
using Telerik.Sitefinity.ContentLocations;
using Telerik.Sitefinity.ContentLocations.Model;

namespace GatherContentConnector.Tasks
{
    public class ImportTask
    {
    }
}
