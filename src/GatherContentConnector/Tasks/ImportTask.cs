/*
 * Declares ImportTask in the GatherContentConnector.Tasks namespace, with usings for Sitefinity
 * pages, libraries, dynamic modules, taxonomies, versioning, security and content links, the
 * GatherContent API, ServiceStack and System.Net.Http. The static using of TaxonomyConfigConstants
 * lets its members be named without the class prefix. As shown, the class declares no members, so
 * it holds no state and imposes no order of calls.
 */
using System.Collections.Concurrent;
using GatherContent.API;
using GatherContent.API.Models;
using GatherContentConnector.Models;
using Telerik.OpenAccess;
using Telerik.Sitefinity;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.DynamicModules;
using Telerik.Sitefinity.DynamicModules.Model;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Libraries.Model;
using Telerik.Sitefinity.Lifecycle;
using Telerik.Sitefinity.Localization;
using Telerik.Sitefinity.Modules.Pages;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.News.Model;
using Telerik.Sitefinity.Pages.Model;
using Telerik.Sitefinity.RelatedData;
using Telerik.Sitefinity.Security;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.Taxonomies;
using Telerik.Sitefinity.Taxonomies.Configuration;
using Telerik.Sitefinity.Taxonomies.Model;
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
using static Telerik.Sitefinity.Taxonomies.Configuration.TaxonomyConfigConstants;
using System.Net.Http;
using System.Net.Http.Headers;
using Telerik.Sitefinity.Abstractions.VirtualPath;
using Telerik.Sitefinity.Abstractions.VirtualPath.Configuration;

namespace GatherContentConnector.Tasks
{
    public class ImportTask
    {
    }
}
