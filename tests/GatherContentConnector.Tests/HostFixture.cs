using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Web;
using GatherContentConnector.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServiceStack;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Services;
using Xunit;

namespace GatherContentConnector.Tests
{
    /// <summary>
    /// Starts the GatherContent API stand-in on a free loopback port and the Sitefinity stand-in with the module,
    /// once for all tests, and calls the module's web service the way the /restapi handler does.
    /// </summary>
    public class HostFixture : IDisposable
    {
        private readonly Process gatherContentApi;

        public HostFixture()
        {
            int port;
            this.gatherContentApi = StartGatherContentApi(out port);
            this.Port = port;

            // What ASP.NET does before the application starts, then what the host does at its start.
            var start = typeof(GatherContentModule).Assembly.GetCustomAttribute<PreApplicationStartMethodAttribute>();
            // Invokes the static method named by the assembly's attribute with no arguments, as
            // ASP.NET does. This has to run before Bootstrap.
            start.Type.GetMethod(start.MethodName).Invoke(null, null);
            Bootstrapper.Bootstrap();
            var manager = ConfigManager.GetManager();
            var config = manager.GetSection<GatherContentConfig>();
            config.GatherContentUrl = $"http://127.0.0.1:{this.Port}";
            config.DateTimeFormat = "yyyy-MM-dd HH:mm";
            manager.SaveSection(config);

            // The credentials are stored once here and shared by all tests that use this fixture.
            this.Call("POST", "/gathercontent/credentials", null, new { Username = User, ApiKey = ApiKey });
        }

        /// <summary>
        /// Starts the GatherContent API stand-in on a free loopback port, with its data file, and waits until it listens.
        /// </summary>
        public static Process StartGatherContentApi(out int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GatherContentApi.exe");
            var server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {port}") { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine();
            return server;
        }

        public const string User = "editor@example.com";

        public const string ApiKey = "5a0bbf27f68e513800a474c1d21a8ad3";

        public int Port { get; }

        public Guid SiteId => SystemManager.CurrentContext.CurrentSite.Id;

        /// <summary>
        /// Calls a route of the module's web service; returns the status code and the parsed JSON body.
        /// </summary>
        public (int Status, JToken Body) Call(string verb, string path, string query = null, object body = null)
        {
            // A null query parses to an empty collection. A null body is sent as no body rather
            // than as JSON "null".
            var result = AppHost.Instance.Execute(verb, path, HttpUtility.ParseQueryString(query ?? string.Empty), body == null ? null : JsonConvert.SerializeObject(body));
            // An empty response body gives a null Body instead of a parse error.
            return (result.StatusCode, string.IsNullOrEmpty(result.Body) ? null : JToken.Parse(result.Body));
        }

        /// <summary>
        /// Calls a route that must answer 200 and returns its JSON body.
        /// </summary>
        public JToken Get(string path, string query = null)
        {
            var result = this.Call("GET", path, query);
            Assert.True(result.Status == 200, $"GET {path}?{query} answered {result.Status}: {result.Body}");
            return result.Body;
        }

        /// <summary>
        /// Saves a new mapping through POST mappings: GatherContent template of project 201 (account 101) to a
        /// Sitefinity type (its full name, as GET types lists it), fields as GatherContent element name -> Sitefinity
        /// field, statuses as GatherContent status id -> Sitefinity status. Returns the mapping's id.
        /// </summary>
        public string SaveMapping(string name, int templateId, string sitefinityType, IDictionary<string, string> fields, IDictionary<int, string> statuses = null, Guid parentId = default(Guid), string language = "en")
        {
            // First throws when GET types does not list the given full type name.
            var type = this.Get("/gathercontent/types", $"SitefinitySiteId={this.SiteId}")["Items"].First(t => (string)t["FullTypeName"] == sitefinityType);
            var result = this.Call("POST", "/gathercontent/mappings", null, new
            {
                Name = name,
                IsNewMapping = true,
                Account = new { Id = 101 },
                Project = new { Id = 201, Name = "Website" },
                Template = new { Id = templateId, Name = "Template " + templateId },
                selectedSitefinityType = type,
                Fields = fields.ToDictionary(f => f.Key, f => new { GatherContentId = f.Key, SitefinityFields = new[] { f.Value }, GatherContentFieldName = f.Key }),
                Statuses = (statuses ?? new Dictionary<int, string>()).ToDictionary(s => s.Key.ToString(), s => new { GatherContentStatus = s.Key.ToString(), SitefinityStatus = s.Value }),
                ParentId = parentId,
                SitefinitySiteId = this.SiteId.ToString(),
                Language = language
            });
            Assert.True(result.Status == 200, $"POST mappings answered {result.Status}: {result.Body}");
            // With several mappings of that name, the one listed last is taken. Throws when there
            // is none.
            return (string)this.Get("/gathercontent/mappings", $"SitefinitySiteId={this.SiteId}")["Items"].Last(m => (string)m["Name"] == name)["Item"]["Id"];
        }

        /// <summary>
        /// Imports GatherContent items through POST import (item id -> mapping id, in that order) and waits for the
        /// import to end. Returns the import's id.
        /// </summary>
        public Guid Import(IEnumerable<KeyValuePair<int, string>> items, bool hierarchy = false, int gatherContentStatus = 0)
        {
            var result = this.Call("POST", "/gathercontent/import", null, new
            {
                GatherContentImportItemInfos = items.Select((item, index) => new { Id = item.Key, MappingKey = item.Value, ImportOrder = index }).ToArray(),
                IsHierarchyImport = hierarchy,
                GatherContentStatus = gatherContentStatus
            });
            Assert.True(result.Status == 200, $"POST import answered {result.Status}: {result.Body}");
            // The wait is bounded to 60 seconds. After that the method returns without checking
            // the status again.
            var deadline = DateTime.UtcNow.AddSeconds(60);
            // The import runs in the background; its status message is empty again once it has ended.
            while (!string.IsNullOrEmpty((string)this.Get("/gathercontent/status")["Message"]) && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(50);
            }

            return result.Body.ToObject<Guid>();
        }

        public void Dispose()
        {
            this.gatherContentApi.Kill();
        }
    }

    /// <summary>
    /// Test classes marked [Collection("Host")] share one HostFixture, and xUnit does not run them
    /// in parallel with each other.
    /// </summary>
    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
