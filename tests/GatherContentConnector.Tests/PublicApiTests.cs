/*
 * Tests the connector calls that other code makes: finding a template by account, project and
 * template names, describing a Sitefinity type from a saved mapping, and the REST client's
 * project, item, status and file calls. They also cover GetWidget, which walks up the control
 * tree. REST calls go through HostFixture.User and HostFixture.ApiKey. The "Host" collection gives
 * every test the same HostFixture and configuration, and xUnit runs them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using GatherContent.API;
using GatherContent.API.Models;
using GatherContentConnector.Configuration;
using GatherContentConnector.Impl;
using GatherContentConnector.Web.Services.Model;
using GatherContentConnector.Web.UI.Widgets;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Web.UI;
using Xunit;

namespace GatherContentConnector.Tests
{
    /// <summary>
    /// The module's public calls that other code makes rather than its screens.
    /// </summary>
    [Collection("Host")]
    public class PublicApiTests
    {
        private readonly HostFixture host;

        public PublicApiTests(HostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public void LoadTemplateForProjectFindsTheTemplateOrSaysWhatIsMissing()
        {
            // The asserts show that template 406 belongs to project 201 and account 101, and that
            // its elements are reached through the tabs in Config.
            var template = GatherContentMappingManager.LoadTemplateForProject("Example Agency", "Website", "Product");
            Assert.Equal(406, template.Id);
            Assert.Equal(201, template.Project.Id);
            Assert.Equal(101, template.Account.Id);
            Assert.Contains(template.Config.SelectMany(tab => tab.Elements), e => e.Label == "Price");

            // Returns only the exception's message. Each case leaves one name wrong, so the
            // message names the part that could not be found.
            Func<string, string, string, string> error = (account, project, name) =>
                Assert.Throws<InvalidOperationException>(() => GatherContentMappingManager.LoadTemplateForProject(account, project, name)).Message;
            Assert.Equal("Account Nobody not found in GatherContent", error("Nobody", "Website", "Product"));
            Assert.Equal("Project Shop not found in GatherContent", error("Example Agency", "Shop", "Product"));
            Assert.Equal("Template Announcement not found in GatherContent", error("Example Agency", "Website", "Announcement"));
        }

        [Fact]
        public void LoadSitefinityTypeGivesTheMappedFieldsAndFieldNamesByLabel()
        {
            // The Guid keeps this mapping's name apart from the others saved on the shared host.
            var name = "Public API: events " + Guid.NewGuid();
            // Only Title and EventStart are mapped, which leaves EventEnd to show what an unmapped
            // field looks like.
            var mapping = this.host.SaveMapping(name, 402, "Telerik.Sitefinity.Events.Model.Event", new Dictionary<string, string> { ["el1700000402001"] = "Title", ["el1700000402003"] = "EventStart" });

            // The key returned by SaveMapping indexes ContentMappings. LoadSitefinityType also
            // takes the whole section and the site id as a string.
            var type = Utilities.LoadSitefinityType(Config.Get<GatherContentConfig>().ContentMappings[mapping], Config.Get<GatherContentConfig>(), this.host.SiteId.ToString());
            Assert.Equal("Telerik.Sitefinity.Events.Model.Event", type.FullTypeName);
            Assert.Equal(new[] { "el1700000402003" }, type.Fields.Single(f => f.Identifier == "EventStart").GCFields);
            // An unmapped field has null GCFields, not an empty array.
            Assert.Null(type.Fields.Single(f => f.Identifier == "EventEnd").GCFields);

            // FieldNameFromFieldLabel turns a label into the field's Identifier. "Contact Website"
            // gives "ContactWeb", so the name does not come from simply dropping spaces. An
            // unknown label gives null.
            Assert.Equal("EventStart", type.Fields.FieldNameFromFieldLabel("Event Start"));
            Assert.Equal("ContactWeb", type.Fields.FieldNameFromFieldLabel("Contact Website"));
            Assert.Null(type.Fields.FieldNameFromFieldLabel("No such field"));
        }

        [Fact]
        public void RestClientCreatesProjectsAndItemsAndReadsStatusesAndFiles()
        {
            // Projects and items are made on a GatherContent stand-in of this test's own, so that other tests' lists stay as they are.
            int port;
            var server = HostFixture.StartGatherContentApi(out port);
            var config = Config.Get<GatherContentConfig>();
            var url = config.GatherContentUrl;
            try
            {
                // The URL setting is switched only while the client is built, so the client must
                // take its address then. Restoring it right away keeps other readers of the shared
                // configuration on the usual server.
                config.GatherContentUrl = $"http://127.0.0.1:{port}";
                var rest = new REST(HostFixture.User, HostFixture.ApiKey);
                config.GatherContentUrl = url;

                // A new project in account 101 comes back with exactly one status, named Draft.
                var project = rest.PostProjectAsJsonAsync(new Project { AccountId = 101, Name = "Shop" }).Result;
                Assert.Contains(rest.GetProjectsAsync(101).Result, p => p.Id == project.Id && p.Name == "Shop");
                Assert.Equal("Draft", project.Statuses.Single().Name);

                var template = rest.GetTemplateByIdAsync(405).Result;
                // Template 405's Config gives the item its elements, among them the one labelled
                // Answer.
                rest.PostItemAsJsonAsync(new Item { ProjectId = project.Id, TemplateId = 405, Name = "Where do I park?", Config = template.Config }).Wait();
                // The project is new, so its item list holds only this item. The item is then
                // fetched in full by its id.
                var item = rest.GetItemByIdAsync(rest.GetItemsAsync(project.Id).Result.Single().Id).Result;
                Assert.Equal("Where do I park?", item.Name);
                Assert.Equal(project.Statuses.Single().Id, item.Status.Id);

                item.Config[0].Elements.Single(e => e.Label == "Answer").Value = "<p>Behind the station.</p>";
                rest.PostItemConfigAsync(item).Wait();
                Assert.Equal("<p>Behind the station.</p>", rest.GetItemByIdAsync(item.Id).Result.Config[0].Elements.Single(e => e.Label == "Answer").Value);

                // A long configuration goes in the request's body: it doesn't fit in a URL.
                var longAnswer = "<p>" + new string('x', 60000) + "</p>";
                // The long value is read back and compared in full, so nothing may be cut off.
                item.Config[0].Elements.Single(e => e.Label == "Answer").Value = longAnswer;
                rest.PostItemConfigAsync(item).Wait();
                Assert.Equal(longAnswer, rest.GetItemByIdAsync(item.Id).Result.Config[0].Elements.Single(e => e.Label == "Answer").Value);

                Assert.Equal("Review", rest.GetProjectStatusesByIdAsync(201, 302).Result.Name);

                // Files come back in order, and Field gives the element id that each file is
                // attached to.
                var files = rest.GetItemFilesByIdAsync(604).Result;
                Assert.Equal(new[] { "concert-poster.png", "programme.pdf" }, files.Select(f => f.Filename));
                Assert.Equal(new[] { "el1700000402009", "el1700000402010" }, files.Select(f => f.Field));
            }
            finally
            {
                // Restored again in case building the client threw before the earlier restore. The
                // server process is then killed.
                config.GatherContentUrl = url;
                server.Kill();
            }
        }

        [Fact]
        public void GetWidgetFindsTheEnclosingWidget()
        {
            var widget = new Widget();
            var container = new GenericContainer();
            var field = new TextBox();
            widget.Controls.Add(container);
            // The tree is widget, then container, then panel, then text box, so GetWidget has to
            // climb past the panel.
            container.Controls.Add(new Panel { Controls = { field } });

            // GetWidget returns the nearest ancestor of the given type. When there is none, it
            // throws TypeLoadException rather than returning null.
            Assert.Same(widget, field.GetWidget<GatherContentConnectorWidget>());
            Assert.Same(container, field.GetWidget<GenericContainer>());
            Assert.Throws<TypeLoadException>(() => field.GetWidget<Mappings>());
        }

        /// <summary>
        /// The connector widget without its template, which only a running site serves.
        /// </summary>
        private class Widget : GatherContentConnectorWidget
        {
            /// <summary>
            /// Left empty so that no template is loaded.
            /// </summary>
            protected override void CreateChildControls()
            {
            }
        }
    }
}
