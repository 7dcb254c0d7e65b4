/*
 * ImportTests runs each importer end to end and then checks the rules the importers follow. A test
 * saves a mapping through the fixture's SaveMapping and imports GatherContent items through
 * Import, which blocks until the background import has ended. It then reads the import's log
 * entries by GatherContent item id and loads the Sitefinity item named by a log's SitefinityId
 * through that content type's manager. Every test shares one HostFixture from the "Host"
 * collection. Anything a test changes outside its own items, such as a GatherContent status or an
 * event subscription, is put back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GatherContent.API;
using GatherContentConnector.EventHubApi.EventInterfaces;
using Newtonsoft.Json.Linq;
using Telerik.Sitefinity.Blogs.Model;
using Telerik.Sitefinity.DynamicModules;
using Telerik.Sitefinity.DynamicModules.Builder;
using Telerik.Sitefinity.DynamicModules.Builder.Model;
using Telerik.Sitefinity.DynamicModules.Model;
using Telerik.Sitefinity.Events.Model;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Lists.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Modules.Blogs;
using Telerik.Sitefinity.Modules.Events;
using Telerik.Sitefinity.Modules.GenericContent;
using Telerik.Sitefinity.Modules.Lists;
using Telerik.Sitefinity.Modules.News;
using Telerik.Sitefinity.Modules.Pages;
using Telerik.Sitefinity.News.Model;
using Telerik.Sitefinity.Pages.Model;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.Utilities.TypeConverters;
using Xunit;

namespace GatherContentConnector.Tests
{
    /// <summary>
    /// The import jobs, one per importer, through POST import, checked on the Sitefinity items they make; then the rules
    /// they rest on. An item imported again into a type updates the item made before: where a new item matters, the
    /// tests import into a dynamic type of their own.
    /// </summary>
    [Collection("Host")]
    public class ImportTests
    {
        /// <summary>
        /// Full type name of the dynamic type the constructor builds: the namespace and the name
        /// given to CreateDynamicModuleType. SaveMapping looks a type up by this name among the
        /// FullTypeName values that GET types returns.
        /// </summary>
        private const string Product = "Telerik.Sitefinity.DynamicTypes.Model.ImportTests.Product";

        // Template 401 (Article): Title and Body.
        private static readonly Dictionary<string, string> Article = Fields("el1700000401001", "Title", "el1700000401003", "Content");

        /// <summary>
        /// The shared fixture, injected by xUnit through the collection; it holds the service calls
        /// and the site id.
        /// </summary>
        private readonly HostFixture host;

        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test; the Any check
        /// means the module and its type are built only once for the shared host.
        /// </summary>
        public ImportTests(HostFixture host)
        {
            this.host = host;

            // A dynamic module with a type and a custom field, made the way an editor does in the module builder.
            var builder = ModuleBuilderManager.GetManager();
            if (!builder.Provider.GetDynamicModuleTypes().Any(t => t.GetFullTypeName() == Product))
            {
                var type = builder.CreateDynamicModuleType(builder.CreateDynamicModule("ImportTests"), "Telerik.Sitefinity.DynamicTypes.Model.ImportTests", "Product");
                // The custom field that the Product mappings name as "Description" and that tests
                // read through GetValue("Description").
                builder.CreateDynamicModuleField(type, "Description", FieldType.LongText);
                builder.SaveChanges();
            }
        }

        [Fact]
        public void NewsJob()
        {
            // ImportOne fails the test unless the log has no error, and returns the SitefinityId;
            // the content keeps the HTML markup of the GatherContent body.
            var news = NewsManager.GetManager().GetNewsItem(this.ImportOne(601, this.host.SaveMapping("Import: news", 401, typeof(NewsItem).FullName, Article)));
            Assert.Equal("Harbour festival returns", news.Title.ToString());
            Assert.Contains("<strong>forty</strong> bands", news.Content.ToString());
        }

        [Fact]
        public void EventsJobPutsTheEventInTheMappingsCalendar()
        {
            var manager = EventsManager.GetManager();
            // A new calendar on each run; its Id becomes the mapping's parentId, and the event
            // must end up under it.
            var calendar = manager.CreateCalendar();
            calendar.Title = "Import: calendar";
            manager.SaveChanges();

            var fields = Fields("el1700000402001", "Title", "el1700000402002", "Content");
            var id = this.ImportOne(604, this.host.SaveMapping("Import: events", 402, typeof(Event).FullName, fields, parentId: calendar.Id));
            var item = EventsManager.GetManager().GetEvent(id);
            Assert.Equal("Summer concert", item.Title.ToString());
            Assert.Contains("chamber music", item.Content.ToString());
            Assert.Equal(calendar.Id, item.Parent.Id);

            // An event whose GatherContent parent is imported with it still goes into the mapping's calendar.
            var pages = this.host.SaveMapping("Import: events from pages", 403, typeof(Event).FullName, Fields("el1700000403001", "Title"), parentId: calendar.Id);
            // Item 605 is imported before 606 in hierarchy mode; only 606's log and parent are
            // asserted.
            var logs = this.Logs(this.host.Import(new[] { Pair(605, pages), Pair(606, pages) }, hierarchy: true));
            Assert.False((bool)logs[606]["HasError"], (string)logs[606]["ErrorMessage"]);
            Assert.Equal(calendar.Id, EventsManager.GetManager().GetEvent(Id(logs[606])).Parent.Id);
        }

        [Fact]
        public void BlogPostsJobPutsThePostInTheMappingsBlog()
        {
            var manager = BlogsManager.GetManager();
            var blog = manager.CreateBlog();
            blog.Title = "Import: blog";
            manager.SaveChanges();

            var id = this.ImportOne(602, this.host.SaveMapping("Import: blog posts", 401, typeof(BlogPost).FullName, Article, parentId: blog.Id));
            var post = BlogsManager.GetManager().GetBlogPost(id);
            Assert.Equal("Ten tips for writing for the web", post.Title.ToString());
            Assert.Contains("<li>Use plain words.</li>", post.Content.ToString());
            Assert.Equal(blog.Id, post.Parent.Id);
        }

        [Fact]
        public void PagesJobOnWebFormsAndFeatherTemplatesAndAsRedirectPages()
        {
            // Page types are listed once per page template, with the PageNode full name followed
            // by "_"; the test expects exactly two and checks each one the same way.
            var pageTypes = this.host.Get("/gathercontent/types", $"SitefinitySiteId={this.host.SiteId}")["Items"].Where(t => ((string)t["FullTypeName"]).StartsWith(typeof(PageNode).FullName + "_")).ToList();
            Assert.Equal(2, pageTypes.Count);
            foreach (var type in pageTypes)
            {
                // The page's title, its description for search engines, and its content into the template's first placeholder.
                var layout = (string)type["Fields"].First(f => ((string)f["Identifier"]).StartsWith("Layout."))["Identifier"];
                var fields = Fields("el1700000403001", "PageNode.Title", "el1700000403006", "PageData.Description", "el1700000403003", layout);
                // All("Published") maps every GatherContent status to Published, which is why the
                // page is expected to be visible.
                var node = PageManager.GetManager().GetPageNode(this.ImportOne(605, this.host.SaveMapping("Import: page " + type["FriendlyName"], 403, (string)type["FullTypeName"], fields, All("Published"))));
                var page = node.GetPageData();
                Assert.Equal("About us", node.Title.ToString());
                Assert.Equal("About the team", page.Description.ToString());
                // AdditionalInformation is a JSON string; its TemplateId must be the template the
                // imported page uses.
                Assert.Equal((Guid)JObject.Parse((string)type["AdditionalInformation"])["TemplateId"], page.TemplateId);
                Assert.True(page.Visible);
                // Holds searches nested ChildProperties as well, because the content can sit below
                // the control's top-level properties.
                Assert.Contains(page.Controls, c => c.PlaceHolder == layout.Substring("Layout.".Length) && Holds(c.Properties, "<h2>Who we are</h2>"));
            }

            // A page whose redirect URL is mapped is a redirect page, without content.
            var redirect = Fields("el1700000403001", "PageNode.Title", "el1700000403002", "PageNode.RedirectUrl");
            // Uses the first page type and no status mapping; mapping RedirectUrl is what turns
            // the node into an outer redirect.
            var redirectNode = PageManager.GetManager().GetPageNode(this.ImportOne(606, this.host.SaveMapping("Import: redirect page", 403, (string)pageTypes[0]["FullTypeName"], redirect)));
            Assert.Equal("Our history", redirectNode.Title.ToString());
            Assert.Equal(NodeType.OuterRedirect, redirectNode.NodeType);
            Assert.Equal("our-history", redirectNode.RedirectUrl.ToString());
            // A redirect page has no page data, so no content was added.
            Assert.Null(redirectNode.GetPageData());
        }

        [Fact]
        public void SharedContentBlocksJob()
        {
            var block = ContentManager.GetManager().GetContentItem(this.ImportOne(603, this.host.SaveMapping("Import: content blocks", 401, typeof(ContentItem).FullName, Article)));
            Assert.Equal("Opening hours notice", block.Title.ToString());
            Assert.Contains("Monday to Friday", block.Content.ToString());
        }

        [Fact]
        public void ListsAndListItemsJobsInAHierarchyImport()
        {
            // Statuses are mapped to Published because the parentItems check at the end counts
            // only a published list.
            var list = this.host.SaveMapping("Import: lists", 404, typeof(List).FullName, Fields("el1700000404001", "Title", "el1700000404002", "Description"), All("Published"));
            var question = this.host.SaveMapping("Import: list items", 405, typeof(ListItem).FullName, Fields("el1700000405001", "Title", "el1700000405002", "Content"));

            // The list first, then its items: each item goes into the list made from its GatherContent parent.
            var logs = this.Logs(this.host.Import(new[] { Pair(607, list), Pair(608, question), Pair(609, question) }, hierarchy: true));
            // Each log entry must be free of errors; the ErrorMessage is the failure text.
            Assert.All(logs.Values, l => Assert.False((bool)l["HasError"], (string)l["ErrorMessage"]));
            var manager = ListsManager.GetManager();
            Assert.Equal("Frequently asked questions", manager.GetList(Id(logs[607])).Title.ToString());
            var items = new[] { manager.GetListItem(Id(logs[608])), manager.GetListItem(Id(logs[609])) };
            // The items' titles come back in their import order, 608 then 609.
            Assert.Equal(new[] { "How do I book a ticket?", "Can I bring my dog?" }, items.Select(i => i.Title.ToString()));
            Assert.Contains("on a lead", items[1].Content.ToString());
            Assert.All(items, i => Assert.Equal(Id(logs[607]), i.Parent.Id));

            // The list, imported and published, is offered once as the parent of list items.
            var parents = this.host.Get("/gathercontent/parentItems", $"SitefinitySiteId={this.host.SiteId}&Type={typeof(ListItem).FullName}")["Items"];
            // Assert.Single requires exactly one offered parent with this title, and its Id must
            // be the imported list.
            Assert.Equal(Id(logs[607]), (Guid)Assert.Single(parents, p => (string)p["Title"] == "Frequently asked questions")["Id"]);
        }

        [Fact]
        public void DynamicContentJob()
        {
            var fields = Fields("el1700000406001", "Title", "el1700000406002", "Description");
            var item = GetProduct(this.ImportOne(610, this.host.SaveMapping("Import: products", 406, Product, fields)));
            Assert.Equal("Trail running shoe", item.Title.ToString());
            Assert.Contains("Grips on wet rock.", item.GetValue("Description").ToString());
        }

        [Fact]
        public void ChildDynamicItemsGetTheirParentFromTheMappingOrTheHierarchy()
        {
            // A child type of the tests' product type, made in the module builder.
            const string Review = "Telerik.Sitefinity.DynamicTypes.Model.ImportTests.Review";
            var builder = ModuleBuilderManager.GetManager();
            if (!builder.Provider.GetDynamicModuleTypes().Any(t => t.GetFullTypeName() == Review))
            {
                // The Review type is created in the same module as Product, and setting
                // ParentModuleTypeId to Product's id makes it a child type of Product.
                var product = builder.Provider.GetDynamicModuleTypes().Single(t => t.GetFullTypeName() == Product);
                builder.CreateDynamicModuleType(builder.Provider.GetDynamicModules().Single(m => m.Id == product.ParentModuleId), "Telerik.Sitefinity.DynamicTypes.Model.ImportTests", "Review").ParentModuleTypeId = product.Id;
                builder.SaveChanges();
            }

            // Item 607 is imported through template 404 into Product, so its title is "Frequently
            // asked questions", the same as the list built from 607 in the lists test.
            var products = this.host.SaveMapping("Import: products parents", 404, Product, Fields("el1700000404001", "Title"));
            var parent = this.ImportOne(607, products);
            var parents = this.host.Get("/gathercontent/parentItems", $"SitefinitySiteId={this.host.SiteId}&Type={Review}")["Items"];
            Assert.Contains(parents, p => (Guid)p["Id"] == parent && (string)p["Title"] == "Frequently asked questions");

            // This mapping names a parent directly, so the review's SystemParentId must be that
            // product.
            var fromMapping = this.host.SaveMapping("Import: reviews", 405, Review, Fields("el1700000405001", "Title"), parentId: parent);
            var review = (DynamicContent)DynamicModuleManager.GetManager().GetItemOrDefault(TypeResolutionService.ResolveType(Review), this.ImportOne(608, fromMapping));
            Assert.Equal(parent, review.SystemParentId);

            // Here the reviews mapping has no parentId, so the parent must come from the
            // hierarchy: 609's GatherContent parent 607 is imported first in the same call, and
            // importing it again updates the product made before.
            var logs = this.Logs(this.host.Import(new[] { Pair(607, products), Pair(609, this.host.SaveMapping("Import: reviews of imported", 405, Review, Fields("el1700000405001", "Title"))) }, hierarchy: true));
            var child = (DynamicContent)DynamicModuleManager.GetManager().GetItemOrDefault(TypeResolutionService.ResolveType(Review), Id(logs[609]));
            Assert.Equal(Id(logs[607]), child.SystemParentId);
            Assert.Equal(Product, child.SystemParentType);
        }

        [Fact]
        public void StatusMappingSetsTheWorkflowStatusAndTheLiveVersion()
        {
            var manager = ContentManager.GetManager();
            // Three mappings, each sending every GatherContent status to one Sitefinity status.
            // All of them import item 602 into ContentItem, so each import updates the same item,
            // and the order Published, Draft, Unpublished decides the live state asserted below.
            var mappings = new[] { "Published", "Draft", "Unpublished" }.ToDictionary(s => s, s => this.host.SaveMapping("Import: " + s, 401, typeof(ContentItem).FullName, Article, All(s)));
            // Imports item 602 alone through the mapping for a status and returns that item's log
            // entry.
            Func<string, JToken> import = status => this.Logs(this.host.Import(new[] { Pair(602, mappings[status]) }))[602];

            var published = manager.GetContentItem(Id(import("Published")));
            Assert.Equal("Published", published.ApprovalWorkflowState.ToString());
            Assert.NotNull(manager.Lifecycle.GetLive(published));

            var draft = manager.GetContentItem(Id(import("Draft")));
            Assert.Equal("Draft", draft.ApprovalWorkflowState.ToString());
            // Going to Draft after Published keeps the live version.
            Assert.NotNull(manager.Lifecycle.GetLive(draft));

            var unpublished = manager.GetContentItem(Id(import("Unpublished")));
            Assert.Equal("Unpublished", unpublished.ApprovalWorkflowState.ToString());
            // Unpublished removes the live version, which is why unpublishing once more fails
            // below.
            Assert.Null(manager.Lifecycle.GetLive(unpublished));

            // Only a live item can be unpublished.
            var again = import("Unpublished");
            Assert.True((bool)again["HasError"]);
            Assert.Contains("Cannot unpublish the item that is not published", (string)again["ErrorMessage"]);
        }

        [Fact]
        public void ImportChangesTheGatherContentStatus()
        {
            // A GatherContent API client with the fixture's credentials, used to read and to
            // restore item 601's status outside the module.
            var client = new REST(HostFixture.User, HostFixture.ApiKey);
            Func<int> status = () => client.GetItemByIdAsync(601).Result.Status.Id;
            var before = status();
            // The target always differs from the current status: before 301 gives 304, and before
            // 304 gives 303.
            var target = before == 304 ? 303 : 304;
            try
            {
                this.host.Import(new[] { Pair(601, this.host.SaveMapping("Import: status change", 401, typeof(NewsItem).FullName, Article)) }, gatherContentStatus: target);

                // The status is changed in the background, after the item has been imported.
                for (var wait = 0; wait < 200 && status() != target; wait++)
                {
                    Thread.Sleep(50);
                }

                Assert.Equal(target, status());
            }
            finally
            {
                // Restores the original status, so later tests that read item 601 see it as it
                // was.
                client.ChangeItemStatusAsync(601, before).Wait();
            }
        }

        [Fact]
        public void ReImportUpdatesTheSameItemAndArchivesThePreviousLog()
        {
            var mapping = this.host.SaveMapping("Import: again", 401, typeof(NewsItem).FullName, Article);
            var firstImport = this.host.Import(new[] { Pair(601, mapping) });
            var second = this.Logs(this.host.Import(new[] { Pair(601, mapping) }))[601];

            var first = this.Logs(firstImport)[601];
            // Both imports point to the same Sitefinity item; only the earlier log entry is
            // archived.
            Assert.Equal(Id(first), Id(second));
            Assert.True((bool)first["IsArchived"]);
            Assert.False((bool)second["IsArchived"]);
        }

        [Fact]
        public void AFailingItemGetsAnErrorLogWhileTheOthersImport()
        {
            // A mapping naming a GatherContent field that the template no longer has fails; the news item beside it imports.
            var broken = this.host.SaveMapping("Import: field gone", 401, Product, Fields("el1700000401001", "Title", "el1700000401099", "Description"));
            var news = this.host.SaveMapping("Import: news beside a failure", 401, typeof(NewsItem).FullName, Article);

            // An item that fails before its log is made (a language that no culture has) doesn't stop the items after it.
            var unknownLanguage = this.host.SaveMapping("Import: unknown language", 401, Product, Fields("el1700000401001", "Title"), language: "xx-NOPE");

            // The unknown-language item comes first; the test does not check its log, only that
            // 603 and 601 after it still run.
            var logs = this.Logs(this.host.Import(new[] { Pair(602, unknownLanguage), Pair(603, broken), Pair(601, news) }));
            Assert.True((bool)logs[603]["HasError"]);
            Assert.Contains("Cannot find a field with name 'el1700000401099'", (string)logs[603]["ErrorMessage"]);
            // The failed item left no product behind; GetProduct returns null for a missing id.
            Assert.Null(GetProduct(Id(logs[603])));
            Assert.False((bool)logs[601]["HasError"], (string)logs[601]["ErrorMessage"]);
            Assert.NotNull(NewsManager.GetManager().GetItemOrDefault(typeof(NewsItem), Id(logs[601])));
        }

        [Fact]
        public void SubscribersSeeAndMayCancelItemImportingAndPropertyResolving()
        {
            var seen = new List<string>();
            // Records every item it is offered and cancels item 602 only.
            SitefinityEventHandler<IItemImporting> importing = e => { seen.Add("item " + e.GatherContentItem.Id); e.Cancel = e.GatherContentItem.Id == 602; };
            // Records every property it is offered and cancels Description only, so Title is still
            // set.
            SitefinityEventHandler<IPropertyResolving> resolving = e => { seen.Add(e.PropertyName); e.Cancel = e.PropertyName == "Description"; };
            var mapping = this.host.SaveMapping("Import: events seen", 401, Product, Fields("el1700000401001", "Title", "el1700000401003", "Description"));
            // The handlers are removed in the finally block, so later tests' imports are not
            // cancelled by them.
            EventHub.Subscribe(importing);
            EventHub.Subscribe(resolving);
            Dictionary<int, JToken> logs;
            try
            {
                logs = this.Logs(this.host.Import(new[] { Pair(601, mapping), Pair(602, mapping) }));
            }
            finally
            {
                EventHub.Unsubscribe(importing);
                EventHub.Unsubscribe(resolving);
            }

            // Item events come before that item's property events, in mapping order; item 602 has
            // no property events because it was cancelled.
            Assert.Equal(new[] { "item 601", "Title", "Description", "item 602" }, seen);
            var imported = GetProduct(Id(logs[601]));
            Assert.Equal("Harbour festival returns", imported.Title.ToString());
            // The null-conditional covers a Description that was never set because resolving it
            // was cancelled.
            Assert.Empty(imported.GetValue("Description")?.ToString() ?? string.Empty);

            // Nothing is imported into the cancelled item (Sitefinity does not save the item made for it).
            Assert.Empty(GetProduct(Id(logs[602]))?.Title.ToString() ?? string.Empty);
        }

        [Fact]
        public void SubscribersSeeAndMayCancelPageContentApplyingAndPageControlAdding()
        {
            // Picks a page type whose template has the T001_Col00 placeholder, so the mapping
            // below can target it by name.
            var type = this.host.Get("/gathercontent/types", $"SitefinitySiteId={this.host.SiteId}")["Items"].First(t => t["Fields"].Any(f => (string)f["Identifier"] == "Layout.T001_Col00"));
            var mapping = this.host.SaveMapping("Import: page events", 403, (string)type["FullTypeName"], Fields("el1700000403001", "PageNode.Title", "el1700000403003", "Layout.T001_Col00"));
            var adding = new List<string>();
            // Records the placeholder and the HTML offered for it, then cancels adding the
            // control.
            SitefinityEventHandler<IPageControlAdding> controlAdding = e => { adding.Add(e.Placeholder + " " + e.Value); e.Cancel = true; };
            SitefinityEventHandler<IPageContentApplying> contentApplying = e => e.Cancel = true;
            Guid controlsCancelled, contentCancelled;
            EventHub.Subscribe(controlAdding);
            try
            {
                controlsCancelled = this.ImportOne(605, mapping);
                // Subscribed only after the first page, so that page is affected only by the
                // control cancel; for the second page the content step itself is cancelled.
                EventHub.Subscribe(contentApplying);
                contentCancelled = this.ImportOne(606, mapping);
            }
            finally
            {
                EventHub.Unsubscribe(controlAdding);
                EventHub.Unsubscribe(contentApplying);
            }

            // The first page's control was offered to the subscriber, which kept it off the page; the page's own fields
            // were set. The second page's content was cancelled before any control was offered.
            Assert.Equal("T001_Col00 <h2>Who we are</h2><p>A small team that loves the sea.</p>", Assert.Single(adding));
            // Assert.Single on adding shows that the second page offered no control at all.
            var pages = PageManager.GetManager();
            Assert.Equal("About us", pages.GetPageNode(controlsCancelled).Title.ToString());
            Assert.DoesNotContain(pages.GetPageNode(controlsCancelled).GetPageData().Controls, c => c.PlaceHolder == "T001_Col00");
            Assert.DoesNotContain(pages.GetPageNode(contentCancelled).GetPageData().Controls, c => c.PlaceHolder == "T001_Col00");
        }

        /// <summary>
        /// Turns alternating key and value arguments into a dictionary: Fields("a","b","c","d")
        /// gives {a: b, c: d}. An odd last argument is dropped because Length / 2 rounds down, and
        /// a repeated key throws in ToDictionary.
        /// </summary>
        private static Dictionary<string, string> Fields(params string[] pairs) => Enumerable.Range(0, pairs.Length / 2).ToDictionary(i => pairs[2 * i], i => pairs[2 * i + 1]);

        /// <summary>
        /// Maps each of the GatherContent statuses 301, 302, 303 and 304 to the same Sitefinity
        /// status.
        /// </summary>
        private static Dictionary<int, string> All(string status) => new[] { 301, 302, 303, 304 }.ToDictionary(s => s, s => status);

        private static KeyValuePair<int, string> Pair(int item, string mapping) => new KeyValuePair<int, string>(item, mapping);

        /// <summary>
        /// The Sitefinity item id that a log entry names; the cast throws if the entry has none.
        /// </summary>
        private static Guid Id(JToken log) => (Guid)log["SitefinityId"];

        /// <summary>
        /// Uses GetItemOrDefault so that a missing item gives null instead of an exception, which
        /// the failure and cancel tests rely on.
        /// </summary>
        private static DynamicContent GetProduct(Guid id) => (DynamicContent)DynamicModuleManager.GetManager().GetItemOrDefault(TypeResolutionService.ResolveType(Product), id);

        /// <summary>
        /// Walks the property tree depth first, treating a null Value as empty text, and is true as
        /// soon as any value contains the text.
        /// </summary>
        private static bool Holds(IEnumerable<ControlProperty> properties, string text) => properties.Any(p => (p.Value ?? string.Empty).Contains(text) || Holds(p.ChildProperties, text));

        // The log entries of an import (GET log/{ImportGroup}), by GatherContent item.
        private Dictionary<int, JToken> Logs(Guid importId) => this.host.Get($"/gathercontent/log/{importId}")["Items"].ToDictionary(l => (int)l["GatherContentId"]);

        // Imports one item through a mapping; returns the id of the Sitefinity item its log names.
        private Guid ImportOne(int item, string mapping)
        {
            // Indexing by the item throws if the import wrote no log for it; ToDictionary in Logs
            // would also throw on two entries for one GatherContent id.
            var log = this.Logs(this.host.Import(new[] { Pair(item, mapping) }))[item];
            // The log's ErrorMessage becomes the assertion message, so a failed import shows the
            // importer's own error.
            Assert.False((bool)log["HasError"], (string)log["ErrorMessage"]);
            return Id(log);
        }
    }
}
