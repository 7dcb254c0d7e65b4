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
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GatherContentApi.exe");
            this.gatherContentApi = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {this.Port}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            this.gatherContentApi.StandardOutput.ReadLine();

            // What ASP.NET does before the application starts, then what the host does at its start.
            var start = typeof(GatherContentModule).Assembly.GetCustomAttribute<PreApplicationStartMethodAttribute>();
            start.Type.GetMethod(start.MethodName).Invoke(null, null);
            Bootstrapper.Bootstrap();
            var manager = ConfigManager.GetManager();
            var config = manager.GetSection<GatherContentConfig>();
            config.GatherContentUrl = $"http://127.0.0.1:{this.Port}";
            config.DateTimeFormat = "yyyy-MM-dd HH:mm";
            manager.SaveSection(config);

            this.Call("POST", "/gathercontent/credentials", null, new { Username = User, ApiKey = ApiKey });
        }

        public const string User = "editor@example.com";

        public const string ApiKey = "5a1e7c2b9d3f4e6a8c0b1d2e3f4a5b6c";

        public int Port { get; }

        public Guid SiteId => SystemManager.CurrentContext.CurrentSite.Id;

        /// <summary>
        /// Calls a route of the module's web service; returns the status code and the parsed JSON body.
        /// </summary>
        public (int Status, JToken Body) Call(string verb, string path, string query = null, object body = null)
        {
            var result = AppHost.Instance.Execute(verb, path, HttpUtility.ParseQueryString(query ?? string.Empty), body == null ? null : JsonConvert.SerializeObject(body));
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

        public void Dispose()
        {
            this.gatherContentApi.Kill();
        }
    }

    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
