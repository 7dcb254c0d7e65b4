/*
 * Tests the property transformers by importing GatherContent items into a dynamic type, Record,
 * that has one field of each kind the transformers handle. Each import saves a new mapping on the
 * shared host, runs the import and reads the result through that session's import log. The rule
 * tests call each transformer directly on a freshly fetched item 610 with one element's value
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GatherContent.API;
using GatherContent.API.Models;
using GatherContentConnector.Configuration;
using GatherContentConnector.Data;
using GatherContentConnector.Impl.Importers;
using GatherContentConnector.Impl.PropertyTransformers;
using GatherContentConnector.Web.Services.Model;
using Telerik.Sitefinity.DynamicModules;
using Telerik.Sitefinity.DynamicModules.Builder;
using Telerik.Sitefinity.DynamicModules.Builder.Model;
using Telerik.Sitefinity.DynamicModules.Model;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Libraries.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Modules.GenericContent.Web.UI;
using Telerik.Sitefinity.Modules.Libraries;
using Telerik.Sitefinity.Modules.Pages;
using Telerik.Sitefinity.RelatedData;
using Telerik.Sitefinity.Taxonomies;
using Telerik.Sitefinity.Taxonomies.Model;
using Telerik.Sitefinity.Utilities.TypeConverters;
using Xunit;

namespace GatherContentConnector.Tests
{
    /// <summary>
    /// The property transformers as an import runs them, on a dynamic type of these tests' own that has a field of each kind.
    /// </summary>
    [Collection("Host")]
    public class TransformerTests
    {
        private const string Namespace = "Telerik.Sitefinity.DynamicTypes.Model.TransformerTests";

        private const string TypeName = Namespace + ".Record";

        private static readonly object Sync = new object();

        private readonly HostFixture host;

        public TransformerTests(HostFixture host)
        {
            this.host = host;
            // The constructor runs for every test. The existence check creates the type only once,
            // and the lock stops two constructions from both finding it missing.
            lock (Sync)
            {
                var builder = ModuleBuilderManager.GetManager();
                if (!builder.Provider.GetDynamicModuleTypes().Any(t => t.GetFullTypeName() == TypeName))
                {
                    var type = builder.CreateDynamicModuleType(builder.CreateDynamicModule("TransformerTests"), Namespace, "Record");
                    builder.CreateDynamicModuleField(type, "Description", FieldType.LongText);
                    // Two decimal places is the limit that NumberTransformer enforces: "9.999" is
                    // rejected below.
                    builder.CreateDynamicModuleField(type, "Price", FieldType.Currency).DecimalPlacesCount = 2;
                    builder.CreateDynamicModuleField(type, "LaunchDate", FieldType.DateTime);
                    builder.CreateDynamicModuleField(type, "InStock", FieldType.YesNo);
                    // A choice is stored by value and matched by its text, so the "Blue" label
                    // becomes "blue".
                    builder.CreateDynamicModuleField(type, "Colour", FieldType.Choices).Choices = "<choices><choice value=\"red\" text=\"Red\"/><choice value=\"blue\" text=\"Blue\"/></choices>";
                    builder.CreateDynamicModuleField(type, "Sizes", FieldType.MultipleChoice).Choices = "<choices><choice value=\"s\" text=\"S\"/><choice value=\"m\" text=\"M\"/><choice value=\"l\" text=\"L\"/></choices>";
                    // Categories is a hierarchical taxonomy and tags is a flat one, so the two
                    // fields check both kinds of taxon.
                    builder.CreateDynamicModuleField(type, "Category", FieldType.Classification).TaxonomyId = TaxonomyManager.CategoriesTaxonomyId;
                    builder.CreateDynamicModuleField(type, "Tags", FieldType.Classification).TaxonomyId = TaxonomyManager.TagsTaxonomyId;
                    // Only images from the default site provider can be related, which lets a PDF
                    // fail the item.
                    var photo = builder.CreateDynamicModuleField(type, "Photo", FieldType.RelatedMedia);
                    photo.RelatedType = typeof(Image).FullName;
                    photo.RelatedProviders = "sf-site-default-provider";
                    builder.SaveChanges();
                }
            }
        }

        [Fact]
        public void ImportSetsTextNumberDateYesNoAndChoiceFields()
        {
            // ImportRecord uses template 406 for every item except 601.
            var item = this.ImportRecord(610, new Dictionary<string, string>
            {
                ["el1700000406001"] = "Title", ["el1700000406002"] = "Description", ["el1700000406003"] = "Price", ["el1700000406004"] = "LaunchDate",
                ["el1700000406005"] = "Colour", ["el1700000406006"] = "Sizes", ["el1700000406007"] = "InStock"
            });

            Assert.Equal("Trail running shoe", item.GetValue("Title").ToString());
            Assert.Equal("<p>Grips on wet rock.</p>", item.GetValue("Description").ToString());
            Assert.Equal(89.95m, item.GetValue("Price"));
            // The expected value is the local time converted to UTC, so the stored date must be in
            // UTC.
            Assert.Equal(new DateTime(2025, 6, 1, 10, 0, 0).ToUniversalTime(), item.GetValue("LaunchDate"));
            Assert.Equal(true, item.GetValue("InStock"));
            Assert.Equal("blue", item.GetValue("Colour"));
            // Multiple choice stores an array of values in the order of the selected options.
            Assert.Equal(new[] { "m", "l" }, (string[])item.GetValue("Sizes"));
        }

        [Fact]
        public void ImportClassifiesWithCategoriesAndTags()
        {
            var item = this.ImportRecord(601, new Dictionary<string, string>
            {
                ["el1700000401001"] = "Title", ["el1700000401005"] = "Category", ["el1700000401006"] = "Tags"
            });

            var taxonomies = TaxonomyManager.GetManager();
            // Titles are sorted so the check does not depend on the order in which taxa were
            // added.
            Func<string, string[]> titles = field => item.Organizer.GetTaxa(field).Select(id => taxonomies.GetTaxon(id).Title.ToString()).OrderBy(t => t).ToArray();
            Assert.Equal(new[] { "News" }, titles("Category"));
            Assert.Equal(new[] { "family", "harbour", "music" }, titles("Tags"));
            Assert.IsType<HierarchicalTaxon>(taxonomies.GetTaxon(item.Organizer.GetTaxa("Category").Single()));
            // Exactly one tag titled "harbour" is in the tags taxonomy after the import.
            Assert.Single(taxonomies.GetTaxonomy<FlatTaxonomy>(TaxonomyManager.TagsTaxonomyId).Taxa, t => t.Title.ToString() == "harbour");
        }

        [Fact]
        public void ImportRelatesUploadedImagesAndReusesThemOnReimport()
        {
            var fields = new Dictionary<string, string> { ["el1700000406001"] = "Title", ["el1700000406008"] = "Photo" };
            var first = this.ImportRecord(610, fields).GetRelatedItems("Photo").Cast<Image>().Single();
            // Importing the same item a second time should relate the image it already uploaded.
            var again = this.ImportRecord(610, fields).GetRelatedItems("Photo").Cast<Image>().Single();

            Assert.Equal("shoe", first.Title.ToString());
            // Uploaded images go into the library whose UrlName is GCImagesLibraryUrlName.
            Assert.Equal(Impl.Constants.GCImagesLibraryUrlName, first.Parent.UrlName.ToString());
            Assert.True(LibrariesManager.GetManager().Download(first).Length > 0);
            Assert.Equal(first.Id, again.Id);
            // There is only one master image with that UrlName, so the second import did not
            // upload a copy.
            Assert.Single(LibrariesManager.GetManager().GetImages().ToList(), i => i.UrlName.ToString() == first.UrlName.ToString() && i.Status == ContentLifecycleStatus.Master);

            // A file of a kind that the field doesn't take fails the item: a PDF is no image.
            var pdf = this.host.SaveMapping("Transformers " + Guid.NewGuid(), 402, TypeName, new Dictionary<string, string> { ["el1700000402001"] = "Title", ["el1700000402010"] = "Photo" });
            var importId = this.host.Import(new[] { new KeyValuePair<int, string>(604, pdf) });
            // Single requires exactly one log for this session and type.
            var log = ImportLogManager.GetManager().GetImportLogs().Single(l => l.ImportSessionId == importId && l.SitefinityType == TypeName);
            Assert.True(log.HasError);
            Assert.Contains("Unsupported related media extension", log.ErrorMessage);
        }

        [Fact]
        public void PageImportShowsUploadedImagesInTheContent()
        {
            // The WebForms template's page type: a files field mapped into one of its placeholders.
            var type = (string)this.host.Get("/gathercontent/types", $"SitefinitySiteId={this.host.SiteId}")["Items"]
                .First(t => t["Fields"].Any(f => (string)f["Identifier"] == "Layout.T001_Col00"))["FullTypeName"];
            // Status ids 301 to 304 all map to Published, so the page is published whichever of
            // them item 605 has.
            var id = this.ImportOne(605, 403, type, new Dictionary<string, string> { ["el1700000403001"] = "PageNode.Title", ["el1700000403005"] = "Layout.T001_Col00" },
                new[] { 301, 302, 303, 304 }.ToDictionary(s => s, s => "Published"));

            var pages = PageManager.GetManager();
            var html = pages.GetPageNode(id).GetPageData().Controls.Select(c => pages.LoadControl(c)).OfType<ContentBlock>().Single().Html;
            // Finds the live image whose id follows "]" in the content, in the
            // "[images|provider]id" form that the expected tag below builds.
            var image = LibrariesManager.GetManager().GetImages().ToList().Single(i => i.Status == ContentLifecycleStatus.Live && html.Contains("]" + i.Id + "\""));
            Assert.Equal("team", image.Title.ToString());
            // The whole block is the image tag alone: URL, the title twice, then the reference to
            // the image.
            Assert.Equal(string.Format(PageImporter.IMAGE_HTML_TAG_STRING, image.MediaUrl, "team", "team", "[images|" + LibrariesManager.GetManager().Provider.Name + "]" + image.Id), html);
        }

        [Fact]
        public void NumberDateAndYesNoRules()
        {
            var price = new ContentTypeField { FriendlyName = "Price", DecimalPlacesCount = 2 };
            // Tags are stripped and the thousands separator is accepted, so "<p>1,250.50</p>"
            // gives 1250.5m.
            Assert.Equal(new object[] { 1250.5m }, new NumberTransformer().Transform(WithValue("Price", "<p>1,250.50</p>"), "el1700000406003", price));
            Assert.Throws<ArgumentException>(() => new NumberTransformer().Transform(WithValue("Price", "12 euros"), "el1700000406003", price));
            Assert.Throws<ArgumentException>(() => new NumberTransformer().Transform(WithValue("Price", "9.999"), "el1700000406003", price));
            // An empty value gives no values, so the field is left unset rather than set to zero.
            Assert.Empty(new NumberTransformer().Transform(WithValue("Price", ""), "el1700000406003", price));

            // Dates are read in the DateTimeFormat setting's format only.
            Assert.Throws<ArgumentException>(() => new DateTimeTransformer().Transform(WithValue("Launch date", "01/06/2025"), "el1700000406004", price));
            Assert.Empty(new DateTimeTransformer().Transform(WithValue("Launch date", ""), "el1700000406004", price));

            // A text field says true or false; a choice field is yes when an option is selected.
            Assert.Equal(new object[] { false }, new BooleanTransformer().Transform(WithValue("Title", "False"), "el1700000406001", price));
            Assert.Throws<ArgumentException>(() => new BooleanTransformer().Transform(WithValue("Title", "maybe"), "el1700000406001", price));
            var item = WithValue("Title", "x");
            // Clearing the only selected option makes the choice field read as false.
            item.Config[0].Elements.First(e => e.Label == "In stock").Options[0].Selected = false;
            Assert.Equal(new object[] { false }, new BooleanTransformer().Transform(item, "el1700000406007", price));
        }

        [Fact]
        public void TextChoiceAndClassificationRules()
        {
            var text = new ContentTypeField { ClrType = typeof(string).FullName };
            var item = WithValue("Description", "<p>Fish &amp; chips</p>");
            // Short text strips tags and decodes entities, so "&amp;" becomes "&". Long text keeps
            // the HTML as it is.
            Assert.Equal(new object[] { "Fish & chips" }, new ShortTextTransformer().Transform(item, "el1700000406002", text));
            Assert.Equal(new object[] { "<p>Fish &amp; chips</p>" }, new LongTextTransformer().Transform(item, "el1700000406002", text));
            // A localizable field gets an Lstring instead of a string.
            Assert.IsType<Lstring>(new ShortTextTransformer().Transform(item, "el1700000406002", new ContentTypeField { IsLocalizable = true }).Single());
            // An element id that is not in the item throws instead of giving an empty result.
            Assert.Throws<InvalidOperationException>(() => new LongTextTransformer().Transform(item, "el0", text));

            // A label that is not one of the Sitefinity choices is left out.
            var colours = new ContentTypeField { Choices = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("red", "Red") } };
            // Item 610's selected Colour is Blue, which is not in this list of choices, so nothing
            // is returned.
            Assert.Empty(new ChoicesTransformer().Transform(item, "el1700000406005", colours));

            // A missing taxon is made once, of the taxonomy's kind, and found again whatever the case.
            var label = "Label " + Guid.NewGuid().ToString("N");
            // The ClrType names a hierarchical taxonomy, so the created taxon must be
            // hierarchical.
            var category = new ContentTypeField { TaxonomyId = TaxonomyManager.CategoriesTaxonomyId, ClrType = typeof(HierarchicalTaxonomy).FullName };
            var created = (Taxon)new ClassificationTransformer().Transform(WithValue("Description", label), "el1700000406002", category).Single();
            Assert.IsType<HierarchicalTaxon>(created);
            Assert.Equal(label, created.Title.ToString());
            // An upper-case label finds the same taxon instance instead of making a new one.
            Assert.Same(created, new ClassificationTransformer().Transform(WithValue("Description", label.ToUpper()), "el1700000406002", category).Single());
            Assert.Empty(new ClassificationTransformer().Transform(WithValue("Description", ""), "el1700000406002", category));
        }

        private static Item WithValue(string label, string value)
        {
            // Each call fetches item 610 again, so one test's edit never reaches another.
            var item = new REST(HostFixture.User, HostFixture.ApiKey).GetItemByIdAsync(610, true).Result;
            // Only the first element with this label, across all tabs, is changed.
            item.Config.SelectMany(tab => tab.Elements).First(e => e.Label == label).Value = value;
            return item;
        }

        private DynamicContent ImportRecord(int gatherContentId, IDictionary<string, string> fields)
        {
            // Item 601 uses template 401; every other item uses 406.
            var id = this.ImportOne(gatherContentId, gatherContentId == 601 ? 401 : 406, TypeName, fields);
            return DynamicModuleManager.GetManager().GetDataItem(TypeResolutionService.ResolveType(TypeName), id);
        }

        // Saves a mapping and imports one item through it; returns the id of the Sitefinity item that the import's log names.
        private Guid ImportOne(int gatherContentId, int templateId, string type, IDictionary<string, string> fields, IDictionary<int, string> statuses = null)
        {
            var mapping = this.host.SaveMapping("Transformers " + Guid.NewGuid(), templateId, type, fields, statuses);
            var importId = this.host.Import(new[] { new KeyValuePair<int, string>(gatherContentId, mapping) });
            var log = ImportLogManager.GetManager().GetImportLogs().Single(l => l.ImportSessionId == importId && l.SitefinityType == type);
            // When the log has an error, its message becomes the assertion's failure text.
            Assert.False(log.HasError, log.ErrorMessage);
            return log.SitefinityId;
        }
    }
}
