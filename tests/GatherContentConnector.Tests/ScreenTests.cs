using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using GatherContentConnector.Web.UI.Widgets;
using Xunit;

namespace GatherContentConnector.Tests
{
    /// <summary>
    /// The backend page of the example host (examples/SitefinityHost), rendered by ASP.NET in-process: the
    /// connector widget and its screens, their controls, client components and scripts.
    /// </summary>
    public class ScreenTests : IClassFixture<ScreenTests.Site>
    {
        private const string ServicePath = "/restapi/gathercontent/";

        private readonly Site site;

        public ScreenTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void BackendPageShowsEachScreenWithItsControlsAndClientComponent()
        {
            var html = this.site.Get("Default.aspx", null);

            // The client component of the connector widget, with the elements, component and values it sets.
            var create = Regex.Match(html, @"\$create\(GatherContentConnector\.Web\.UI\.Widgets\.GatherContentConnectorWidget, (\{.*?\}), null, \{""mpControl"":""([^""]+)""\}, \$get\(""([^""]+)""\)\)");
            Assert.True(create.Success, "no client component of the connector widget");
            var properties = create.Groups[1].Value;
            foreach (var name in new[] { "btnCredentials", "btnMappings", "btnImport", "btnUpdate", "btnLogs", "importWrapper", "importStatusWrapper" })
            {
                // ASP.NET gives each control an id that ends in "_" and its server id, inside its
                // naming containers.
                var element = Regex.Match(properties, "\"" + name + "\":\\$get\\(\"([^\"]+_" + name + ")\"\\)");
                Assert.True(element.Success, name + " not set");
                Assert.Contains($"id=\"{element.Groups[1].Value}\"", html);
            }

            Assert.Contains($"\"servicePath\":\"{ServicePath}\"", properties);
            // The site id must parse as a Guid other than Guid.Empty.
            Assert.NotEqual(Guid.Empty, Guid.Parse(Regex.Match(properties, "\"currentSite\":\"([^\"]+)\"").Groups[1].Value));
            Assert.Contains($"id=\"{create.Groups[3].Value}\"", html);

            // The multipage holds the five screens, each with its service path; without credentials the
            // login screen is the one shown and its tab is selected.
            var multiPage = create.Groups[2].Value;
            // selectedIndex 0 is the login screen.
            Assert.Matches(@"\$create\(Telerik\.Web\.UI\.RadMultiPage, \{""selectedIndex"":0\}, null, null, \$get\(""" + multiPage + @"""\)\)", html);
            // Everything from the multipage on, so that controls earlier on the page are not
            // matched.
            var views = html.Substring(html.IndexOf($"id=\"{multiPage}\""));
            var servicePaths = Regex.Matches(views, @"<input type=""hidden"" id=""[^""]+_hdnServicePath"" [^>]*value=""([^""]*)""").Cast<Match>();
            Assert.Equal(Enumerable.Repeat(ServicePath, 5), servicePaths.Select(m => m.Groups[1].Value));
            // The login screen is the first view: the text before the first service path field.
            var login = views.Substring(0, servicePaths.First().Index);
            Assert.Matches(@"<input [^>]*id=""[^""]+_txtUser""", login);
            Assert.Matches(@"<input [^>]*id=""[^""]+_txtApiKey""", login);
            Assert.Matches(@"<a id=""[^""]+_btnCredentials"" class=""[^""]*sfSel", html);

            // The mappings screen's language list holds the site's cultures ("en" and another).
            var languages = Regex.Match(views, @"<select [^>]*id=""[^""]+_ddlLanguagesForThisSite"">(.*?)</select>", RegexOptions.Singleline);
            Assert.True(languages.Success, "no ddlLanguagesForThisSite");
            var options = Regex.Matches(languages.Groups[1].Value, @"<option value=""([^""]+)"">([^<]+)</option>").Cast<Match>().ToList();
            Assert.Contains(options, o => o.Groups[1].Value == "en");
            Assert.True(options.Count > 1);
            // Each option shows its culture's DisplayName.
            Assert.All(options, o => Assert.Equal(new CultureInfo(o.Groups[1].Value).DisplayName, o.Groups[2].Value));
        }

        [Fact]
        public void PageReferencesAndServesTheWidgetScripts()
        {
            var html = this.site.Get("Default.aspx", null);
            var module = typeof(GatherContentConnectorWidget).Assembly;
            var scripts = new GatherContentConnectorWidget().GetScriptReferences().Select(s => s.Name).ToList();
            // The module's own count of scripts, which the page is checked against.
            Assert.Equal(6, scripts.Count);

            // Each script resource url of the page, requested from the same application, serves an embedded
            // script; the module's scripts are the six the widget names, in its order.
            var served = Regex.Matches(html, @"<script src=""/ScriptResource\.axd\?([^""]+)""").Cast<Match>()
                .Select(m => this.site.Get("ScriptResource.axd", WebUtility.HtmlDecode(m.Groups[1].Value)))
                .Select(body => scripts.FirstOrDefault(name => body.Contains(new StreamReader(module.GetManifestResourceStream(name)).ReadToEnd().Trim())))
                .Where(name => name != null);
            Assert.Equal(scripts, served);
        }

        /// <summary>
        /// A copy of the example host's files with the test's assemblies in bin/, run by ASP.NET in its own app domain.
        /// </summary>
        public class Site : IDisposable
        {
            /// <summary>
            /// A fresh folder each run, so runs never share compiled pages.
            /// </summary>
            private readonly string dir = Path.Combine(Path.GetTempPath(), "gc-site-" + Guid.NewGuid().ToString("N"));
            private readonly Runner runner;

            public Site()
            {
                var bin = AppDomain.CurrentDomain.BaseDirectory;
                var example = bin;
                // Walks up from the test's bin folder until the folder holding
                // examples/SitefinityHost is found.
                while (!Directory.Exists(Path.Combine(example, "examples", "SitefinityHost")))
                {
                    example = Path.GetDirectoryName(example.TrimEnd(Path.DirectorySeparatorChar));
                }

                Directory.CreateDirectory(Path.Combine(this.dir, "bin"));
                foreach (var name in new[] { "Default.aspx", "Global.asax", "Web.config" })
                {
                    File.Copy(Path.Combine(example, "examples", "SitefinityHost", name), Path.Combine(this.dir, name));
                }

                // The application in its own domain loads these copies, Runner's assembly among
                // them.
                foreach (var file in Directory.GetFiles(bin, "*.dll"))
                {
                    File.Copy(file, Path.Combine(this.dir, "bin", Path.GetFileName(file)));
                }

                // CreateApplicationHost loads Runner from the copied bin folder, which is why the
                // copies come first.
                this.runner = (Runner)ApplicationHost.CreateApplicationHost(typeof(Runner), "/", this.dir);
            }

            /// <summary>
            /// Requests a page; asserts 200 and returns the body.
            /// </summary>
            public string Get(string page, string query)
            {
                var result = this.runner.Get(page, query);
                Assert.True(result.Item1 == 200, $"{page}?{query} answered {result.Item1}: {result.Item2}");
                return result.Item2;
            }

            public void Dispose()
            {
                // Also deletes what ASP.NET compiled and shadow-copied, which lies outside the
                // site folder.
                foreach (var path in this.runner.TempDirs().Append(this.dir))
                {
                    Directory.Delete(path, true);
                }
            }
        }

        /// <summary>
        /// Runs requests in the ASP.NET application's app domain.
        /// </summary>
        public class Runner : MarshalByRefObject
        {
            public Tuple<int, string> Get(string page, string query)
            {
                using (var writer = new StringWriter())
                {
                    var request = new Request(page, query, writer);
                    HttpRuntime.ProcessRequest(request);
                    // Waits at most 60 seconds; on time-out it returns what was written, and the
                    // status stays 0 if none was sent.
                    request.Done.WaitOne(TimeSpan.FromSeconds(60));
                    return Tuple.Create(request.Status, writer.ToString());
                }
            }

            /// <summary>
            /// Gets the folders where ASP.NET compiled the pages and shadow-copied bin/ for this application.
            /// </summary>
            public string[] TempDirs()
            {
                var location = typeof(Runner).Assembly.Location;
                // When bin is shadow-copied, the assembly lives below "/assembly/shadow/"; the
                // folder before that marker is the one to delete.
                var shadow = location.IndexOf("/assembly/shadow/", StringComparison.Ordinal);
                return shadow < 0 ? new[] { HttpRuntime.CodegenDir } : new[] { HttpRuntime.CodegenDir, location.Substring(0, shadow) };
            }

            public override object InitializeLifetimeService()
            {
                // Null keeps the remote object alive for as long as the fixture holds it.
                return null;
            }

            private class Request : SimpleWorkerRequest
            {
                public Request(string page, string query, TextWriter output)
                    : base(page, query, output)
                {
                }

                public ManualResetEvent Done { get; } = new ManualResetEvent(false);

                public int Status { get; private set; }

                /// <summary>
                /// SimpleWorkerRequest keeps no status; this override records it for the assertion
                /// in Site.Get.
                /// </summary>
                public override void SendStatus(int statusCode, string statusDescription)
                {
                    this.Status = statusCode;
                }

                public override void EndOfRequest()
                {
                    // ProcessRequest may finish the request later on another thread; Runner.Get
                    // waits on this.
                    this.Done.Set();
                }
            }
        }
    }
}
