/*
 * Drives the connector's web service routes through the shared host fixture and checks the status
 * codes and JSON bodies that come back. The fixture's Get returns a response body, and Call
 * returns the status and body together. Tests that list items or run imports first save a mapping
 * from template 401 to the news type with SaveMapping, which returns the mapping id. Each test in
 * the "Host" collection shares the same fixture, so mappings, the saved configuration section and
 * the static import flag persist from one test to the next. A missing required parameter is
 * checked against the message of an ArgumentNullException built for that parameter name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GatherContentConnector.Configuration;
using GatherContentConnector.Impl;
using Newtonsoft.Json.Linq;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Modules.Blogs;
using Telerik.Sitefinity.Modules.News;
using Telerik.Sitefinity.Modules.Pages;
using Xunit;

namespace GatherContentConnector.Tests
{
    /// <summary>
    /// The routes of the module's web service, as the backend screens call them.
    /// </summary>
    [Collection("Host")]
    public class WebServiceTests
    {
        /// <summary>
        /// Full type name of the news item type, used as the Sitefinity type of every mapping saved
        /// here and as a route parameter.
        /// </summary>
        private const string News = "Telerik.Sitefinity.News.Model.NewsItem";

        /// <summary>
        /// Shared by every test in the "Host" collection, so xUnit runs them one at a time and each
        /// sees the mappings the others left behind.
        /// </summary>
        private readonly HostFixture host;

        public WebServiceTests(HostFixture host)
        {
            this.host = host;
        }

        /// <summary>
        /// Query fragment naming the fixture's site; the tests append further parameters to it with
        /// "&amp;".
        /// </summary>
        private string Site => "SitefinitySiteId=" + this.host.SiteId;

        [Fact]
        public void CredentialsAreCheckedBeforeTheyAreSaved()
        {
            // A key of a single space gets the same 400 message as an ArgumentNullException for
            // "ApiKey", so a blank key counts as missing.
            var empty = this.host.Call("POST", "/gathercontent/credentials", null, new { Username = HostFixture.User, ApiKey = " " });
            Assert.Equal(400, empty.Status);
            Assert.Equal(new ArgumentNullException("ApiKey").Message, (string)empty.Body["ResponseStatus"]["Message"]);

            var wrong = this.host.Call("POST", "/gathercontent/credentials", null, new { Username = HostFixture.User, ApiKey = "wrong" });
            Assert.Equal(400, wrong.Status);
            Assert.Equal("Invalid credentials", (string)wrong.Body["ResponseStatus"]["Message"]);
            // After both rejected calls the saved key is still the fixture's key, so a failed
            // check writes nothing.
            Assert.Equal(HostFixture.ApiKey, Config.Get<GatherContentConfig>().GatherContentApiKey);

            // Right ones replace whatever was saved before.
            var manager = ConfigManager.GetManager();
            var section = manager.GetSection<GatherContentConfig>();
            // A different value is saved first so that the final assert shows the route itself
            // wrote the key.
            section.GatherContentApiKey = "stale";
            manager.SaveSection(section);
            Assert.Equal(200, this.host.Call("POST", "/gathercontent/credentials", null, new { Username = HostFixture.User, ApiKey = HostFixture.ApiKey }).Status);
            Assert.Equal(HostFixture.ApiKey, Config.Get<GatherContentConfig>().GatherContentApiKey);
        }

        [Fact]
        public void AccountsProjectsTemplatesAndStatusesComeFromGatherContent()
        {
            // The mapping's id is discarded; the call only ensures account 101 and project 201
            // have a mapping for the "WithMappings" filters below.
            this.Map("WebService: accounts", 401);

            Assert.Equal(new[] { 101 }, Ids(this.host.Get("/gathercontent/accounts")));
            Assert.Equal(new[] { 101 }, Ids(this.host.Get("/gathercontent/accounts", "OnlyAcountsWithMappings=true")));
            Assert.Equal(new[] { 201, 202 }, Ids(this.host.Get("/gathercontent/projects/101")));
            // Expected projects come from every mapping on the site, including those other tests
            // saved, so the set is computed rather than fixed.
            var mappedProjects = this.host.Get("/gathercontent/mappings", this.Site)["Items"].Select(m => (int)m["Item"]["ProjectId"]).Distinct().OrderBy(id => id);
            Assert.Equal(mappedProjects, Ids(this.host.Get("/gathercontent/projects/101", "OnlyProjectsWithMappings=true")).OrderBy(id => id));
            // Without an account id in the path the route answers 400, naming AccountId.
            AssertError(this.host.Call("GET", "/gathercontent/projects"), "AccountId");

            Assert.Equal(new[] { 401, 402, 403, 404, 405, 406 }, Ids(this.host.Get("/gathercontent/templates/201")));
            // The templates across all projects of the site must include 401 to 406; other
            // projects may add more.
            Assert.Subset(new HashSet<int>(Ids(this.host.Get("/gathercontent/templates", "GetAllProjectsForCurrentSite=true"))), new HashSet<int> { 401, 402, 403, 404, 405, 406 });
            // TemplateId narrows the list to a single template with its full config; the third
            // element of its first config entry is labelled "Start".
            var template = this.host.Get("/gathercontent/templates/201", "TemplateId=402")["Items"].Single();
            Assert.Equal("Start", (string)template["config"][0]["elements"][2]["label"]);
            AssertError(this.host.Call("GET", "/gathercontent/templates"), "ProjectId");

            Assert.Subset(new HashSet<int>(Ids(this.host.Get("/gathercontent/allstatuses"))), new HashSet<int> { 301, 302, 303, 304 });
        }

        [Fact]
        public void SitefinityTypesTemplatesProvidersAndSitesAreListed()
        {
            var types = this.host.Get("/gathercontent/types", this.Site)["Items"];
            // Single fails unless exactly one listed type has the news name.
            var news = types.Single(t => (string)t["FullTypeName"] == News);
            Assert.Equal("GatherContentConnector.Impl.Importers.NewsItemImporter", (string)news["ImporterName"]);
            Assert.Contains(news["Fields"], f => (string)f["Identifier"] == "Title");

            // One page type per page template.
            var templates = this.host.Get("/gathercontent/pageTemplates", this.Site)["Items"].Select(t => (Guid)t["Id"]).OrderBy(id => id);
            Assert.Equal(PageManager.GetManager().GetTemplates().Select(t => t.Id).OrderBy(id => id), templates);
            // Page types are named PageNode_ followed by the template Guid; the text after the
            // underscore is parsed and must match the page template ids one for one.
            Assert.Equal(templates, types.Select(t => (string)t["FullTypeName"]).Where(n => n.StartsWith("Telerik.Sitefinity.Pages.Model.PageNode_")).Select(n => Guid.Parse(n.Split('_')[1])).OrderBy(id => id));

            // The content type goes in the path, and the news manager's default provider comes
            // back flagged IsDefault.
            var provider = this.host.Get("/gathercontent/providers/" + News, this.Site)["Items"].Single();
            Assert.Equal(NewsManager.GetManager().Provider.Name, (string)provider["Name"]);
            Assert.True((bool)provider["IsDefault"]);
            AssertError(this.host.Call("GET", "/gathercontent/providers", this.Site), "ContentType");

            var site = this.host.Get("/gathercontent/sites")["Items"].Single();
            Assert.Equal(this.host.SiteId, (Guid)site["Id"]);
            Assert.Contains(site["DefinedCultures"], c => (string)c["Culture"] == "en");

            // The fields route must list the same identifiers, in the same order, as the Fields of
            // the news entry from the types route.
            var fields = this.host.Get("/gathercontent/fields", this.Site + "&TypeName=" + News)["Items"];
            Assert.Equal(news["Fields"].Select(f => (string)f["Identifier"]), fields.Select(f => (string)f["Identifier"]));
            // Each of TypeName and SitefinitySiteId is required on its own.
            AssertError(this.host.Call("GET", "/gathercontent/fields", this.Site), "TypeName");
            AssertError(this.host.Call("GET", "/gathercontent/fields", "TypeName=" + News), "SitefinitySiteId");
        }

        [Fact]
        public void ParentItemsAreTheBlogsForBlogPosts()
        {
            // Two blogs at least, so that a page of one shows the paging.
            var blogs = BlogsManager.GetManager();
            // Both blogs are saved in a single SaveChanges; only the first is kept for the id and
            // title check.
            var blog = blogs.CreateBlog();
            blog.Title = "WebService: blog";
            blogs.CreateBlog().Title = "WebService: other blog";
            blogs.SaveChanges();

            var query = this.Site + "&Type=Telerik.Sitefinity.Blogs.Model.BlogPost";
            var listed = this.host.Get("/gathercontent/parentItems", query)["Items"];
            Assert.Contains(listed, p => (Guid)p["Id"] == blog.Id && (string)p["Title"] == "WebService: blog");
            var parents = listed.Select(p => (Guid)p["Id"]).ToList();
            // Every blog is listed, compared as sorted id sets.
            Assert.Equal(blogs.GetBlogs().Select(b => b.Id).OrderBy(id => id), parents.OrderBy(id => id));
            // Take=1 and Skip=1 must return the first and the remaining ids of the unpaged order,
            // so paging keeps the listing's order.
            Assert.Equal(parents.Take(1), this.host.Get("/gathercontent/parentItems", query + "&Take=1")["Items"].Select(p => (Guid)p["Id"]));
            Assert.Equal(parents.Skip(1), this.host.Get("/gathercontent/parentItems", query + "&Skip=1")["Items"].Select(p => (Guid)p["Id"]));
        }

        [Fact]
        public void MappingsAreSavedListedReadEditedAndDeleted()
        {
            var name = "WebService: mapping";
            // Element el1700000401001 is mapped to Title and GatherContent status 303 to the
            // Sitefinity status "Published".
            this.host.SaveMapping(name, 401, News, new Dictionary<string, string> { ["el1700000401001"] = "Title" }, new Dictionary<int, string> { [303] = "Published" });
            var listed = this.host.Get("/gathercontent/mappings", this.Site + "&MappingName=" + name);
            Assert.Equal(1, (int)listed["TotalCount"]);
            var id = (string)listed["Items"][0]["Item"]["Id"];

            // Reading by MappingId needs no site parameter.
            var one = this.host.Get("/gathercontent/mappings", "MappingId=" + id)["Items"].Single()["Item"];
            Assert.Equal(new[] { "Title" }, one["Fields"]["el1700000401001"]["SitefinityFields"].ToObject<string[]>());
            Assert.Equal("Published", (string)one["Statuses"]["303"]["SitefinityStatus"]);
            Assert.Equal("News", (string)one["TypeFriendlyName"]);

            // Posting an existing name with IsNewMapping gives 400; the message is compared
            // exactly as the service words it.
            var again = this.host.Call("POST", "/gathercontent/mappings", null, new { Name = name, IsNewMapping = true, SitefinitySiteId = this.host.SiteId.ToString() });
            Assert.Equal(400, again.Status);
            Assert.Equal($"Mapping {name} aleady exists.", (string)again.Body["ResponseStatus"]["Message"]);

            // Editing replaces the mapping under the same id.
            var edit = this.host.Call("POST", "/gathercontent/mappings", null, new
            {
                Id = id, Name = name + " edited", Account = new { Id = 101 }, Project = new { Id = 201 }, Template = new { Id = 401 },
                selectedSitefinityType = new { FullTypeName = News }, Fields = new { }, Statuses = new { }, SitefinitySiteId = this.host.SiteId.ToString()
            });
            // The post carries the existing Id and empty Fields, so after it the same id reads
            // back with the new name and no fields.
            Assert.Equal(200, edit.Status);
            one = this.host.Get("/gathercontent/mappings", "MappingId=" + id)["Items"].Single()["Item"];
            Assert.Equal(name + " edited", (string)one["Name"]);
            Assert.Empty(one["Fields"]);

            // The delete route answers with a bare boolean body.
            Assert.True((bool)this.host.Call("DELETE", "/gathercontent/mappings/" + id).Body);
            Assert.Equal(0, (int)this.host.Get("/gathercontent/mappings", this.Site + "&MappingName=" + name + " edited")["TotalCount"]);
        }

        [Fact]
        public void ItemsForImportAreThoseWithAMappingFilteredSortedAndPaged()
        {
            // Items of template 401 are only listed once a mapping for that template exists on the
            // site.
            var mappingId = this.Map("WebService: items", 401);
            var query = this.Site + "&TemplateId=401";

            var items = this.host.Get("/gathercontent/items/201", query)["Items"];
            Assert.Equal(new[] { 601, 602, 603 }, ItemIds(items).OrderBy(id => id));
            Assert.All(items, i => Assert.Contains(i["AvailableMappings"]["Items"], m => (string)m["Item"]["Id"] == mappingId));
            // A random site id has no mappings, so no items are listed.
            Assert.Empty(this.host.Get("/gathercontent/items/201", $"SitefinitySiteId={Guid.NewGuid()}")["Items"]);
            AssertError(this.host.Call("GET", "/gathercontent/items", this.Site), "ProjectId");

            Assert.Equal(new[] { 602 }, ItemIds(this.host.Get("/gathercontent/items/201", query + "&Title=TIPS")["Items"]));
            // The status is read from the listing rather than fixed, since an import may have
            // changed it.
            var status = (int)items.First(i => (int)i["Item"]["id"] == 601)["Item"]["status"]["id"];
            var byStatus = this.host.Get("/gathercontent/items/201", $"{query}&StatusId={status}")["Items"];
            Assert.Contains(601, ItemIds(byStatus));
            Assert.All(byStatus, i => Assert.Equal(status, (int)i["Item"]["status"]["id"]));

            // Ascending by name gives 601, 603, 602; descending by creation date gives 603, 602,
            // 601.
            Assert.Equal(new[] { 601, 603, 602 }, ItemIds(this.host.Get("/gathercontent/items/201", query + "&SortField=Item.Name")["Items"]));
            Assert.Equal(new[] { 603, 602, 601 }, ItemIds(this.host.Get("/gathercontent/items/201", query + "&SortField=Item.CreatedAt&SortDir=desc")["Items"]));
            // An import may have changed an item's status, and so its last update: the order is that of the dates listed.
            var byUpdate = items.OrderBy(i => (DateTime)i["Item"]["updated_at"]["date"]).Select(i => (int)i["Item"]["id"]);
            Assert.Equal(byUpdate, ItemIds(this.host.Get("/gathercontent/items/201", query + "&SortField=Item.UpdatedAt")["Items"]));

            var page = this.host.Get("/gathercontent/items/201", query + "&SortField=Item.Name&Skip=1&Take=1");
            // On the name order 601, 603, 602, skipping one and taking one leaves 603, while
            // TotalCount still counts all 3 items before paging.
            Assert.Equal(new[] { 603 }, ItemIds(page["Items"]));
            Assert.Equal(3, (int)page["TotalCount"]);
        }

        [Fact]
        public void ImportAnswersItsIdThenStatusLogsAndImportedItemsShowIt()
        {
            var mappingId = this.Map("WebService: import", 401);
            // The import returns its session id; the status read right after shows no import
            // running and success.
            var importId = this.host.Import(new[] { new KeyValuePair<int, string>(603, mappingId) });

            var status = this.host.Get("/gathercontent/status");
            Assert.False((bool)status["IsImportInProgress"]);
            Assert.True((bool)status["Success"]);

            var logs = this.host.Get("/gathercontent/log", "Take=1");
            Assert.Equal(importId, (Guid)logs["Items"].Single()["ImportSessionId"]);
            // With Take=1 only one log is returned, but TotalCount matches the count of an unpaged
            // request.
            Assert.Equal((int)logs["TotalCount"], this.host.Get("/gathercontent/log")["Items"].Count());
            var log = this.host.Get("/gathercontent/log/" + importId)["Items"].Single();
            Assert.Equal(603, (int)log["GatherContentId"]);
            Assert.Equal("WebService: import", (string)log["Mapping"]);
            Assert.False((bool)log["HasError"], (string)log["ErrorMessage"]);
            // A non-empty SitefinityId shows that the import created a Sitefinity item for
            // GatherContent item 603.
            Assert.NotEqual(Guid.Empty, (Guid)log["SitefinityId"]);
            Assert.Equal("Website", (string)log["ProjectName"]);
            Assert.Equal("Article", (string)log["TemplateName"]);

            // OnlyImportedItems lists items without a project id in the path, and the imported
            // item offers the mapping used.
            var imported = this.host.Get("/gathercontent/items", this.Site + "&OnlyImportedItems=true")["Items"].Single(i => (int)i["Item"]["id"] == 603);
            Assert.Contains(imported["AvailableMappings"]["Items"], m => (string)m["Item"]["Id"] == mappingId);
        }

        [Fact]
        public void ImportRefusesToRunTwiceAndReportsAFailure()
        {
            // The static flag is set directly to stand for a running import; the finally block
            // clears it so later tests in the collection can import.
            ImportStatusManager.IsImportInProgress = true;
            try
            {
                // Even an empty list of items is refused while the flag is set.
                var busy = this.host.Call("POST", "/gathercontent/import", null, new { GatherContentImportItemInfos = new object[0] });
                Assert.Equal(400, busy.Status);
                Assert.Equal("Another import is already running.", (string)busy.Body["ResponseStatus"]["Message"]);
            }
            finally
            {
                ImportStatusManager.IsImportInProgress = false;
            }

            // An item that GatherContent doesn't hold fails the whole import.
            this.host.Import(new[] { new KeyValuePair<int, string>(9999, this.Map("WebService: failure", 401)) });
            // Item 9999 is not in GatherContent, so the status reports the import as failed.
            Assert.False((bool)this.host.Get("/gathercontent/status")["Success"]);
        }

        /// <summary>
        /// Saves a mapping of the single element el1700000401001 to Title with no statuses and
        /// returns its id.
        /// </summary>
        private string Map(string name, int templateId)
        {
            return this.host.SaveMapping(name, templateId, News, new Dictionary<string, string> { ["el1700000401001"] = "Title" });
        }

        /// <summary>
        /// Reads "id" from each entry under the body's Items, the shape of the account, project,
        /// template and status lists.
        /// </summary>
        private static int[] Ids(JToken body)
        {
            return body["Items"].Select(i => (int)i["id"]).ToArray();
        }

        private static int[] ItemIds(JToken items)
        {
            // Reads Item.id from each entry of an items array, the shape of the GatherContent
            // items list.
            return items.Select(i => (int)i["Item"]["id"]).ToArray();
        }

        private static void AssertError(ValueTuple<int, JToken> result, string parameter)
        {
            // A missing required parameter must give 400 with the message an ArgumentNullException
            // builds for that name.
            Assert.Equal(400, result.Item1);
            Assert.Equal(new ArgumentNullException(parameter).Message, (string)result.Item2["ResponseStatus"]["Message"]);
        }
    }
}
