/*
 * Declares ExportTask in the GatherContentConnector.Tasks namespace, with usings for Sitefinity
 * content, taxonomy, workflow, lifecycle and data APIs, the GatherContent API client and models,
 * and System.Net.Http. As shown, the class declares no fields, constructors or methods, so it
 * keeps no state and needs no particular order of calls.
 */
using System.Collections.Concurrent;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Web;
using GatherContent.API;
using GatherContent.API.Models;
using GatherContentConnector.Models;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Pages.Model;
using Telerik.Sitefinity.RelatedData;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.Taxonomies.Model;
using Telerik.Sitefinity.Localization;
using Telerik.Sitefinity;
using Telerik.Sitefinity.Services.Events;
using Telerik.Sitefinity.Modules.Libraries;
using Telerik.Sitefinity.GenericContent;
using Telerik.Sitefinity.Lifecycle;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.DynamicModules;
using Telerik.Sitefinity.DynamicModules.Builder.Model;
using Telerik.Sitefinity.DynamicModules.Model;
using Telerik.Sitefinity.Taxonomies;
using Telerik.Sitefinity.News.Model;
using Telerik.Sitefinity.Workflow;
using Telerik.OpenAccess;
using Telerik.Sitefinity.Events.Model;
using Telerik.Sitefinity.Blogs.Model;
using System.Net.Http;
using System.Net.Http.Headers;

namespace GatherContentConnector.Tasks
{
    public class ExportTask
    {
    }
}
