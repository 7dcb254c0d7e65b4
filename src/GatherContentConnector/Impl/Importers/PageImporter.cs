/*
 * Imports GatherContent items as Sitefinity pages. GetContentTypes and LoadFieldsForTemplate
 * describe one importable type per page template, made of page node, page data and layout
 * placeholder fields. Import writes one item into a page: PrepareItemForImport finds the page node
 * recorded in the import log or creates one, then Import sets node defaults and opens a draft on
 * the mapped template. ApplyContent then routes each mapped field by its prefix (Layout, PageNode
 * or PageData) to a content block, a node property or a page data property. Mappings that include
 * PageNode.RedirectUrl make a redirect page with no draft or page data. The current thread culture
 * picks the language version written, and PageNode, PageData, IsRedirectPage and IsCreatedNewItem
 * carry state between the steps of one import.
 */
using GatherContent.API.Models;
using GatherContentConnector.Configuration;
using GatherContentConnector.EventHubApi.Base;
using GatherContentConnector.Impl.PropertyTransformers;
using GatherContentConnector.Models;
using GatherContentConnector.Web.Services.Model;
using Newtonsoft.Json.Linq;
using ServiceStack.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Localization;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Modules.GenericContent.Web.UI;
using Telerik.Sitefinity.Modules.Libraries;
using Telerik.Sitefinity.Modules.Pages;
using Telerik.Sitefinity.Pages.Model;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.Taxonomies.Model;
using Telerik.Sitefinity.Web.UI;

namespace GatherContentConnector.Impl.Importers
{
    /// <summary>
    /// Page-specific importer; every Sitefinity field identifier it handles has the form
    /// prefix.name, where the prefix chooses how the value is written.
    /// </summary>
    public class PageImporter : GeneralContentGCImporter
    {
        public const string FEATHER_CONTENT_BLOCK_TYPE_NAME = "Telerik.Sitefinity.Frontend.ContentBlock.Mvc.Controllers.ContentBlockController";
        public const string FEATHER_GRID_LAYOUT_TYPE_NAME = "Telerik.Sitefinity.Frontend.GridSystem.GridControl";
        public const string FEATHER_CONTENT_BLOCK_ASSEMBLY_NAME = "Telerik.Sitefinity.Frontend.ContentBlock";
        public const string FEATHER_CONTENT_BLOCK_HTML_PROPERTY_NAME = "Content";
        /// <summary>
        /// Placeholders: {0} media URL, {1} alt text, {2} title, {3} the sfref reference built in
        /// SetHtmlString; the alt and title are filled with the same encoded title.
        /// </summary>
        public const string IMAGE_HTML_TAG_STRING = @"<img src=""{0}"" data-displaymode=""Original"" alt=""{1}"" title=""{2}"" sfref=""{3}"" />";
        /// <summary>
        /// Only the media URL is filled in; size, controls and an empty sfref are fixed.
        /// </summary>
        public const string VIDEO_HTML_TAG_STRING = @"<video src=""{0}"" width=""150"" height=""150"" controls=""true"" sfref=""""></video>";
        /// <summary>
        /// Document link with the media URL and encoded title; the link text is always the fixed
        /// text shown.
        /// </summary>
        public const string DOCUMENT_HTML_TAG_STRING = @"<a href=""{0}"" title=""{1}"" sfref="""">sample file</a>";

        /// <summary>
        /// Backing field for PageManager; CreatePageData and the Feather call in
        /// AddContentBlockToPage read it directly, so they rely on the property having been read
        /// first in the same import.
        /// </summary>
        private PageManager pageManager;

        /// <summary>
        /// Lazily creates the page manager and also stores it in the inherited Manager, so
        /// base-class code works on the same manager and transaction.
        /// </summary>
        public PageManager PageManager
        {
            get
            {
                if (this.pageManager == null)
                {
                    this.pageManager = PageManager.GetManager();
                    this.Manager = this.pageManager;
                }

                return this.pageManager;
            }
        }

        /// <summary>
        /// Page data of the language version being imported; stays null for redirect pages, which
        /// have no page content.
        /// </summary>
        public PageData PageData
        {
            get;
            set;
        }


        /// <summary>
        /// Navigation node being imported; set by PrepareItemForImport and also stored as
        /// SitefinityItem.
        /// </summary>
        public PageNode PageNode
        {
            get;
            set;
        }

        /// <summary>
        /// True when this import created the node or a new page version; this chooses the cleanup
        /// path in Import and the default workflow state in ApplyWorkflowStatus.
        /// </summary>
        public bool IsCreatedNewItem
        {
            get;
            set;
        }

        /// <summary>
        /// Set by PageWillBeRedirect and SetPageRedirectProperties; when true, Import skips the
        /// draft and ApplyContent skips Layout and PageData fields.
        /// </summary>
        public bool IsRedirectPage
        {
            get;
            set;
        }

        /// <summary>
        /// Builds one content type per page template of the current site; the template id is
        /// carried both in FullTypeName (PageNode full name plus "_" plus id) and as JSON in
        /// AdditionalInformation.
        /// </summary>
        public override ContentTypeProxy[] GetContentTypes()
        {
            var retVal = new List<ContentTypeProxy>();
            var rootNodeId = SystemManager.CurrentContext.CurrentSite.SiteMapRootNodeId;
            // Whether the current site already has any page node under its site map root; this
            // single value is set on every returned type.
            var hasParent = this.PageManager.GetPageNodes().Where(p => p.RootNodeId == rootNodeId).Any();

            // The field is used here because the PageManager property read above has already
            // initialized it.
            Utilities.GetSfTemplatesBySite(this.pageManager, SystemManager.CurrentContext.CurrentSite.Id).ToList().ForEach(t =>
            {
                retVal.Add(new ContentTypeProxy
                {
                    FriendlyName = t.Title.ToString(),
                    FullTypeName = $"{typeof(PageNode).FullName}_{t.Id}",
                    ImporterName = typeof(PageImporter).FullName,
                    Category = "Page Templates - " + Enum.GetName(typeof(PageTemplateFramework), t.Framework),
                    Fields = this.LoadFieldsForTemplate(t.Id),
                    AdditionalInformation = JsonSerializer.SerializeToString(new { TemplateId = t.Id }),
                    HasParent = hasParent
                });
            });

            return retVal.ToArray();
        }

        /// <summary>
        /// Returns the generic page fields followed by one LongText field per placeholder found in
        /// the template and its parent templates.
        /// </summary>
        public List<ContentTypeField> LoadFieldsForTemplate(Guid templateId)
        {
            var result = new List<ContentTypeField>();

            result.AddRange(this.GetFieldsForPage());

            // For a placeholder with key Body and label Main column, the result has FriendlyName
            // "Main column Body" and Identifier "Layout.Body"; Index int.MaxValue puts these
            // fields after the others in any ordering by index.
            this.GetLayouts(templateId).ToList().ForEach((info) =>
            {
                result.Add(new ContentTypeField
                {
                    FriendlyName = $"{info.Value} {info.Key}",
                    ClrType = typeof(Lstring).FullName,
                    SitefinityType = "LongText",
                    Category = "Page content",
                    Index = int.MaxValue,
                    Identifier = $"Layout.{info.Key}",
                    FieldAdditionalInfoMessage = ""
                });
            });

            return result;
        }

        /// <summary>
        /// Writes one GatherContent item into a page; any failure is rolled back as far as possible
        /// and rethrown with the details in the message.
        /// </summary>
        public override void Import(Item gatherContentItem, IEnumerable<Item> gatherContentItems, GatherContentMapping mapping, ContentTypeProxy typeInfo, Guid importId)
        {
            try
            {
                this.PrepareItemForImport(gatherContentItem, gatherContentItems, mapping, typeInfo);

                // A subscriber can cancel here, in which case the prepared node is left without
                // field values and nothing is saved by this method.
                var args = EventHubManager.RaiseItemImportingEvent(this);
                if (!args.Cancel)
                {
                    // Title, name, description and URL name come from the item name first; a later
                    // mapping to one of these fields overwrites them in ApplyContent.
                    SetPageNodeFields(this.PageNode, this.GatherContentItem);

                    // An existing node in a new language has no page data for the current culture
                    // yet, so one is created and counted as a new item.
                    if (this.PageData == null && !IsRedirectPage)
                    {
                        this.PageData = this.CreatePageData(this.PageNode);
                        this.IsCreatedNewItem = true;
                    }

                    PageDraft page = null;
                    if (!IsRedirectPage)
                    {
                        page = this.PageManager.EditPage(this.PageData.Id);

                        // The mapping's AdditionalImporterInfo JSON supplies the template the
                        // draft is bound to; AddContentBlockToPage needs it to find placeholders.
                        var mapInfo = JsonObject.Parse(this.Mapping.AdditionalImporterInfo);
                        page.TemplateId = Guid.Parse(mapInfo[Constants.AdditionalInfoTemplateIdParameterName]);
                    }

                    // Called even for redirect pages with a null draft; ApplyContent then writes
                    // only PageNode fields.
                    this.ApplyContent(page);

                    if (page != null)
                    {
                        // Checking the draft in happens before the workflow status is applied,
                        // because ApplyWorkflowStatus publishes the checked-in draft.
                        page = this.PageManager.PagesLifecycle.CheckIn(page);
                        this.ApplyWorkflowStatus(page, this.PageNode, this.GatherContentItem, this.Mapping, this.IsCreatedNewItem);
                    }

                    this.PageManager.SaveChanges();

                    // An existing page that is kept as a redirect gets page data created for its
                    // PageId, when it has one, in a separate save.
                    if (IsRedirectPage && !IsCreatedNewItem)
                    {
                        if (!PageNode.PageId.Equals(Guid.Empty))
                        {
                            PageData = PageManager.CreatePageData(PageNode.PageId);
                            this.PageManager.SaveChanges();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Rollback depends on what the import created: a node new in this run is
                    // deleted entirely, a new language version of an existing node loses only the
                    // current culture, and an update only discards pending changes.
                    if (this.ExistingItemId == Guid.Empty)
                    {
                        this.PageManager.DeleteItem(this.PageNode);
                        this.PageManager.SaveChanges();
                    }
                    else if (this.IsCreatedNewItem)
                    {
                        var lang = Thread.CurrentThread.CurrentCulture;
                        this.PageManager.DeleteItem(this.PageNode, lang);
                        this.PageManager.SaveChanges();
                    }
                    else
                    {
                        this.PageManager.CancelChanges();
                    }
                }
                catch (Exception cleanUpEx)
                {
                    Log.Write(ex, ConfigurationPolicy.ErrorLog);
                    Log.Write(cleanUpEx, ConfigurationPolicy.ErrorLog);

                    var sb = new StringBuilder();
                    sb.Append($"There was error while importing: {ex.Message} Inner Exception: {ex.InnerException} Stack Trace: {ex.StackTrace}");
                    sb.AppendLine();
                    sb.Append($"In addition the following error occured, while trying to clean up {cleanUpEx.Message} Inner Exception: {cleanUpEx.InnerException} Stack Trace: {cleanUpEx.StackTrace}");
                    throw new Exception(sb.ToString());
                }
                Log.Write(ex, ConfigurationPolicy.ErrorLog);
                // The thrown exception carries the original error only as text (message, inner
                // exception and stack trace), not as its InnerException.
                throw new Exception($"There was error while importing: {ex.Message} Inner Exception: {ex.InnerException} Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Finds or creates the page node for the item, moves an existing node under the requested
        /// parent and prepares PageData; Import relies on PageNode being set after this.
        /// </summary>
        protected override void PrepareItemForImport(Item gatherContentItem,
            IEnumerable<Item> gatherContentItems,
            GatherContentMapping mapping,
            ContentTypeProxy sfTypeInfo)
        {
            this.SitefinityTypeInfo = sfTypeInfo;
            this.GatherContentItem = gatherContentItem;
            this.GatherContentItems = gatherContentItems;
            this.Mapping = mapping;

            // The import log links a GatherContent item id to the Sitefinity id from an earlier
            // import of the same mapped type.
            var existingLog = this.LogManager.FindByTypeAndId(mapping.SitefinityType, gatherContentItem.Id);
            this.ExistingItemId = existingLog != null ? existingLog.SitefinityId : Guid.Empty;

            if (this.ExistingItemId != Guid.Empty)
            {
                // The logged node is only reused when it belongs to the current site and is not
                // deleted; otherwise the new-node branch below creates a fresh node.
                this.PageNode = this.PageManager.GetPageNodes()
                    .FirstOrDefault(pn => pn.RootNodeId == SystemManager.CurrentContext.CurrentSite.SiteMapRootNodeId && pn.Id == this.ExistingItemId && !pn.IsDeleted);
            }

            if (this.PageNode != null)
            {
                this.CurrentImportLog.SitefinityId = this.PageNode.Id;

                // A node that already has other languages but none for the current culture is
                // switched to split localization, so this culture can get its own page data; no
                // reparenting is done in that case.
                if (!this.PageNode.AvailableCultures.Contains(Thread.CurrentThread.CurrentCulture) && this.PageNode.LocalizationStrategy != LocalizationStrategy.Split && this.PageNode.AvailableCultures.Length != 0)
                {
                    this.PageManager.InitializePageLocalizationStrategy(this.PageNode, LocalizationStrategy.Split);
                }
                else
                {
                    
                    // Parent choice, first match wins: the parent item's node from a hierarchical
                    // import, then a non-empty ParentId GUID that differs from the current parent,
                    // then an empty-GUID ParentId, which means the frontend root.
                    if(IsHierarchicalImport && ParentImportLog != null)
                    {
                        var parentNode = this.PageManager.GetPageNode(ParentImportLog.SitefinityId);
                        this.PageManager.ChangeParent(this.PageNode, parentNode);
                        this.PageManager.SaveChanges();

                    }
                    else if (!string.IsNullOrWhiteSpace(mapping.ParentId) && Guid.Parse(mapping.ParentId) != Guid.Empty && this.PageNode.ParentId != Guid.Parse(mapping.ParentId))
                    {
                        var parentPage = this.PageManager.GetPageNode(Guid.Parse(mapping.ParentId));
                        if (parentPage != null)
                        {
                            // Guards against making a page its own parent.
                            if(parentPage.Id == this.PageNode.Id)
                            {
                                throw new ArgumentException("PageId and PageParentId cannot be equeal!");
                            }
                            this.PageManager.ChangeParent(this.PageNode, parentPage);
                            this.PageManager.SaveChanges();
                        }
                    }
                    else if(!string.IsNullOrWhiteSpace(mapping.ParentId) && Guid.Parse(mapping.ParentId) == Guid.Empty && this.PageNode.ParentId != SiteInitializer.CurrentFrontendRootNodeId)
                    {
                        var rootPage = this.PageManager.GetPageNode(SiteInitializer.CurrentFrontendRootNodeId);
                        this.PageManager.ChangeParent(this.PageNode, rootPage);
                        this.PageManager.SaveChanges();
                    }
                }

                // A redirect node whose mapping no longer maps RedirectUrl is turned back into a
                // standard page.
                if (this.PageNode.NodeType == NodeType.InnerRedirect || this.PageNode.NodeType == NodeType.OuterRedirect)
                {
                    if (!PageWillBeRedirect(mapping))
                    {
                        // A node that has page data keeps it; one without page data gets new data
                        // from the conversion and counts as a newly created item.
                        if (this.PageNode.PageId != Guid.Empty)
                        {
                            var pageData = this.PageNode.GetPageData();
                            this.PageManager.ConvertToStandardPage(this.PageNode, pageData);
                        }
                        else
                        {
                            this.PageManager.ConvertToStandardPage(this.PageNode);
                            IsCreatedNewItem = true;
                        }

                        this.PageManager.SaveChanges();
                        // Reloads the node so its converted type and page data are seen by the
                        // following steps.
                        this.PageNode = this.PageManager.GetPageNode(this.PageNode.Id);
                    }       
                }

                this.PageData = this.PageNode.GetPageData();
            }
            else
            {
                var parentNodeId = Guid.Empty;
                if(mapping.ParentId != null)
                {
                    // TryParse leaves parentNodeId as Guid.Empty for text that is not a GUID, and
                    // CreatePageNode then uses the frontend root.
                    Guid.TryParse(mapping.ParentId, out parentNodeId);
                }

                if (PageWillBeRedirect(mapping))
                {
                    // A redirect gets an outer-redirect node without page data;
                    // SetPageRedirectProperties sets its final type and target later in
                    // ApplyContent.
                    this.PageNode = CreatePageNode(gatherContentItem, parentNodeId, node: null, nodeType: NodeType.OuterRedirect);
                }
                else
                {
                    this.PageNode = CreatePageNode(gatherContentItem, parentNodeId, NodeType.Standard);
                    this.PageData = this.PageNode.GetPageData();
                }

                // Reset so that a failure rolls back by deleting the whole new node, even if the
                // import log pointed to a node that no longer exists.
                this.ExistingItemId = Guid.Empty;
                this.IsCreatedNewItem = true;
            }

            this.SitefinityItem = this.PageNode;
        }
        /// <summary>
        /// True when a mapping targets exactly "PageNode.RedirectUrl", compared as a whole string;
        /// the result is also stored in IsRedirectPage.
        /// </summary>
        public bool PageWillBeRedirect(GatherContentMapping mapping)
        {
            var result = mapping.Mappings.Values.Any(it => it.SitefinityFieldName.Equals("PageNode.RedirectUrl"));
            this.IsRedirectPage = result;
            return result;
        }

        /// <summary>
        /// Replaces the related media of the field: existing relations for this GatherContent field
        /// are removed before the new ones are created from the transformed values.
        /// </summary>
        protected override void AddOrUpdateRelatedMedia(ContentTypeField sfFieldTypeInfo, object[] value)
        {
            var gcFieldId = this.Mapping.Mappings.Values.FirstOrDefault(v => v.SitefinityFieldName == sfFieldTypeInfo.Identifier).GatherContentFieldId;
            // Relation code uses the bare field name, e.g. Image from "PageNode.Image".
            var mappingFieldName = SplitMappingFieldName(sfFieldTypeInfo.Identifier)[1];
            this.DeleteExistingRelations(sfFieldTypeInfo, gcFieldId, mappingFieldName);
            this.CreateRelations(value, sfFieldTypeInfo, gcFieldId, mappingFieldName);
        }

        protected override void SetClassificationProperty(string gatherContentFieldId, ContentTypeField sfFieldTypeInfo, object[] value)
        {
            // Strips the prefix, e.g. "PageNode.Tags" becomes "Tags", before calling the base
            // implementation; the identifier is changed on the passed object itself and stays
            // changed on that instance.
            var mappingFieldName = SplitMappingFieldName(sfFieldTypeInfo.Identifier)[1];
            // Sets the correct field identifier
            sfFieldTypeInfo.Identifier = mappingFieldName;
            base.SetClassificationProperty(gatherContentFieldId, sfFieldTypeInfo, value);
        }

        protected override void SetChoiceField(IDynamicFieldsContainer sitefinityDynamicItem, string sitefinityFieldName, ContentTypeField sfFieldTypeInfo, object[] value)
        {
            // Same prefix stripping as SetClassificationProperty, and it changes the passed field
            // object in the same way.
            var mappingFieldName = SplitMappingFieldName(sfFieldTypeInfo.Identifier)[1];
            // Sets the correct field identifier
            sfFieldTypeInfo.Identifier = mappingFieldName;
            base.SetChoiceField(sitefinityDynamicItem, sitefinityFieldName, sfFieldTypeInfo, value);
        }

        /// <summary>
        /// Writes a text value to a node or page data field; when several GatherContent fields map
        /// to the same Sitefinity field in one ApplyContent run, their texts are joined with
        /// newlines.
        /// </summary>
        protected void SetPageTextProperty(IDynamicFieldsContainer sitefinityDynamicItem, string sitefinityFieldName, ContentTypeField sfFieldTypeInfo, object[] value)
        {
            var mappingFieldName = SplitMappingFieldName(sitefinityFieldName)[1];
            // Only the first transformed value is used.
            var currentValue = value[0];
            // Example: Intro "Hello" and Body "World" both mapped to PageData.Description give
            // "Hello", then "Hello" + newline + "World"; the tracked key is the full prefixed
            // identifier.
            if (this.alreadySetTextFields.Contains(sitefinityFieldName))
            {
                currentValue = $"{sitefinityDynamicItem.GetValue(mappingFieldName).ToString()}{Environment.NewLine}{currentValue.ToString()}";
                // The joined result is a plain string, so it is wrapped again for localizable
                // fields.
                if (sfFieldTypeInfo.ClrType == typeof(Lstring).FullName || sfFieldTypeInfo.IsLocalizable)
                {
                    currentValue = new Lstring(currentValue.ToString());
                }
            }

            sitefinityDynamicItem.SetValue(mappingFieldName, currentValue);
            this.alreadySetTextFields.Add(sitefinityFieldName);
        }

        /// <summary>
        /// Applies the mapped Sitefinity workflow state for the item's GatherContent status to the
        /// node and draft in the current culture, publishing or unpublishing where the state says
        /// so.
        /// </summary>
        public virtual void ApplyWorkflowStatus(PageDraft pageDraft, PageNode pageNode, Item gcItem, GatherContentMapping mapping, bool isNewItem)
        {
            var lang = Thread.CurrentThread.CurrentCulture;

            // Status mappings are keyed by the GatherContent status id as a string.
            var statusMapping = mapping.StatusesMappings[gcItem.Status.Id.ToString()];
            if (statusMapping != null && !string.IsNullOrWhiteSpace(statusMapping.SitefinityStatus))
            {
                pageNode.ApprovalWorkflowState.SetString(lang, statusMapping.SitefinityStatus);
                pageDraft.ApprovalWorkflowState.SetString(lang, statusMapping.SitefinityStatus);

                // Only these two state names trigger a lifecycle action; any other mapped state is
                // just stored as the workflow state string.
                switch (statusMapping.SitefinityStatus)
                {
                    case "Published":
                        this.PageManager.PagesLifecycle.Publish(pageDraft);
                        break;
                    case "Unpublished":
                        // Unpublish acts on the node's page data, not on the draft.
                        var pageData = pageNode.GetPageData();
                        this.PageManager.PagesLifecycle.Unpublish(pageData);
                        break;
                }
            }
            else
            {
                // Without a usable mapping, new pages start as Draft, and existing pages that were
                // published are published again so the imported changes go live; other existing
                // pages keep their state.
                if (isNewItem)
                {
                    pageNode.ApprovalWorkflowState.SetString(lang, "Draft");
                    pageDraft.ApprovalWorkflowState.SetString(lang, "Draft");
                }
                else
                {
                    if(pageNode.ApprovalWorkflowState.ToString() == "Published")
                    {
                        pageDraft.ApprovalWorkflowState.SetString(lang, "Published");
                        this.PageManager.PagesLifecycle.Publish(pageDraft);
                    }
                }
            }
        }
        /// <summary>
        /// Maps each layout placeholder id to a display label for the template, including controls
        /// inherited from parent templates.
        /// </summary>
        public Dictionary<string, string> GetLayouts(Guid templateId)
        {
            var template = this.PageManager.GetTemplate(templateId);
            var retVal = new Dictionary<string, string>();
            var allControls = new List<Telerik.Sitefinity.Pages.Model.TemplateControl>();
            this.GetAllTemplateControls(template, allControls);

            foreach (var item in allControls)
            {
                var controlInstance = this.PageManager.LoadControl(item);

                // Feather grid layouts are recognized by type name and resolved by FeatherHelper;
                // classic layout controls are parsed below; all other controls are ignored.
                if (controlInstance.GetType().FullName == FEATHER_GRID_LAYOUT_TYPE_NAME)
                {
                    FeatherHelper.ResolveFeatherLayouts(controlInstance, retVal);
                }
                else if (controlInstance.GetType() == typeof(LayoutControl))
                {
                    // Labels come from regex matches on the control's Layout markup; a control
                    // without a Layout property makes First throw.
                    MatchCollection matches = Regex.Matches(item.Properties.Where(pro => pro.Name.Equals("Layout")).First().Value, Constants.LayoutPlaceholderLabelPattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                    if (matches.Count > 0)
                    {
                        var i = 0;
                        // The i-th label belongs to the i-th placeholder: matches Left and Right
                        // with placeholders C1 and C2 give C1 to Left and C2 to Right.
                        foreach (Match m in matches)
                        {
                            retVal.Add(item.PlaceHolders[i], m.Groups["label"].Value);
                            i++;
                        }
                    }
                    else
                    {
                        // Without labels, each placeholder is its own label.
                        foreach (var placeholder in item.PlaceHolders)
                        {
                            // Dictionary.Add throws if the same placeholder id appears twice
                            // across the template chain.
                            retVal.Add(placeholder, placeholder);
                        }
                    }
                }
            }

            return retVal;
        }

        #region PrivateMethods

        /// <summary>
        /// Builds page fields from PageNode and PageData CLR properties, then adds PageNode meta
        /// fields, skipping hidden fields and identifiers already present.
        /// </summary>
        private List<ContentTypeField> GetFieldsForPage()
        {
            var fieldsToReturn = new List<ContentTypeField>();

            //retrieves fields by type
            GetPageProperties<PageNode>(fieldsToReturn);
            GetPageProperties<PageData>(fieldsToReturn);

            //Retrieves the fields by attribute
            Utilities.GetMetaFields(typeof(PageNode)).ToList().ForEach(field =>
            {
                //only add the field if there isn't a class property that relates to it
                if (!fieldsToReturn.Any(f => f.Identifier == field.Identifier) && !Utilities.ShouldHideProperty(field.Identifier, typeof(PageImporter)))
                {
                    var fieldCategory = Utilities.PropertyCategoryOrDefault(field, typeof(PageImporter));
                    var fieldFriendlyName = Utilities.PropertyFriendlyNameOrDefault(field, typeof(PageImporter));
                    var fieldIndex = Utilities.PropertyOrdinalOrDefault(field, typeof(PageImporter));

                    field.FriendlyName = fieldFriendlyName;
                    field.Category = fieldCategory;
                    field.Index = fieldIndex;
                    field.FieldAdditionalInfoMessage = Utilities.PropertyAdditionalInfoMessageOrDefault(field, typeof(PageImporter));
                    // Meta fields get the PageNode prefix so ApplyContent sends them to
                    // SetPageNodeField.
                    field.Identifier = $"PageNode.{field.Identifier}";

                    fieldsToReturn.Add(field);
                }
            });

            return fieldsToReturn;
        }

        /// <summary>
        /// Adds one field per visible CLR property of T, with identifier TypeName.PropertyName,
        /// e.g. "PageData.Description".
        /// </summary>
        private static void GetPageProperties<T>(List<ContentTypeField> fieldsToReturn)
        {
            Utilities.GetClrProperties(typeof(T)).ToList().ForEach(property =>
            {
                if (!Utilities.ShouldHideProperty($"{typeof(T).Name}.{property.Name}", typeof(PageImporter)))
                {
                    var field = new ContentTypeField
                    {
                        ClrType = Utilities.GetPropertyType(property),
                        SitefinityType = Utilities.GetFriendlyType(property),
                        Index = Utilities.TryGetIndexForProperty(property),
                        Identifier = $"{typeof(T).Name}.{property.Name}"
                    };
                    field.FriendlyName = Utilities.PropertyFriendlyNameOrDefault(field, typeof(PageImporter));
                    field.Category = Utilities.PropertyCategoryOrDefault(field, typeof(PageImporter));
                    field.FieldAdditionalInfoMessage = Utilities.PropertyAdditionalInfoMessageOrDefault(field, typeof(PageImporter));

                    fieldsToReturn.Add(field);
                }
            });
        }

        /// <summary>
        /// Writes every mapped field into the node, page data or draft, raising events before and
        /// after.
        /// </summary>
        private void ApplyContent(PageDraft page)
        {
            var args = EventHubManager.RaisePageContentApplyingEvent(this, page);
            // Reset before the cancel check so text joining in SetPageTextProperty only spans this
            // run.
            this.alreadySetTextFields = new List<string>();
            if (!args.Cancel)
            {
                if (page != null)
                {
                    // Existing controls are removed so the page content is rebuilt from the item
                    // on every import instead of adding further blocks.
                    page.Controls.Clear();
                }

                this.Mapping.Mappings.Values.ToList().ForEach(sfMap =>
                {
                    // Finds the GatherContent element whose name equals the mapped field id,
                    // searching all config tabs.
                    var gcField = this.GatherContentItem.Config.FirstOrDefault(tab => tab.Elements.Any(elmt => elmt.Name == sfMap.GatherContentFieldId)).Elements.FirstOrDefault(elmt => elmt.Name == sfMap.GatherContentFieldId);
                    // One GatherContent field can feed several Sitefinity fields, listed
                    // comma-separated, e.g. "PageNode.Title,Layout.Body".
                    var fields = sfMap.SitefinityFieldName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    for (var i = 0; i < fields.Length; i++)
                    {
                        var sitefinityFieldMappingName = fields[i];
                        // SplitMappingFieldName throws for any name that isn't of the form
                        // prefix.name, which aborts the whole import.
                        var mappingFieldName = SplitMappingFieldName(sitefinityFieldMappingName);
                        var builder = mappingFieldName[0];

                        switch (builder)
                        {
                            case "Layout":
                                // Redirect pages have no draft, so layout content is skipped for
                                // them.
                                if(IsRedirectPage)
                                    break;
                                var layoutField = this.SitefinityTypeInfo.Fields.FirstOrDefault(f => f.Identifier == sitefinityFieldMappingName);
                                var layoutValue = this.CalculateLayoutFieldValue(layoutField, sfMap.Transformer, gcField);
                                // Only the first computed value becomes the block content.
                                this.AddContentBlockToPage(page, mappingFieldName[1], layoutValue.First());
                                break;

                            case "PageNode":
                                var nodeField = this.SitefinityTypeInfo.Fields.FirstOrDefault(f => f.Identifier == sitefinityFieldMappingName);
                                this.SetPageNodeField(this.PageNode, this.GatherContentItem, gcField, nodeField, mappingFieldName[1], sfMap.Transformer);
                                break;

                            case "PageData":
                                // Redirect pages have no page data.
                                if (IsRedirectPage)
                                    break;
                                var dataField = this.SitefinityTypeInfo.Fields.FirstOrDefault(f => f.Identifier == sitefinityFieldMappingName);
                                this.SetPageDataField(this.PageData, this.GatherContentItem, gcField, dataField, mappingFieldName[1], sfMap.Transformer);
                                break;

                            // Fields with any other prefix are ignored.
                            default:
                                continue;
                        }
                    }
                });
            }


            // Raised even when the applying event was cancelled.
            EventHubManager.RaisePageContentAppliedEvent(this, page);
        }

        /// <summary>
        /// Computes the HTML for a layout placeholder; a GatherContent field of type files becomes
        /// media markup instead of using the mapped transformer's output.
        /// </summary>
        private object[] CalculateLayoutFieldValue(ContentTypeField sfFieldTypeInfo, string sfMapTransformer, Element gcField)
        {
            //Operations to the calculate the value of the property will need content importer.
            var transformer = CreateTransformerForType(sfFieldTypeInfo.SitefinityType, sfFieldTypeInfo.ClrType, sfMapTransformer);
            var value = new object[0];
            if (gcField.Type.Equals("files"))
            {
                transformer = new PageMediaTransformer();
            }

            try
            {
                // Transformer errors are logged and rethrown with the GatherContent and Sitefinity
                // field names, so the failing mapping can be identified.
                value = transformer.Transform(this.GatherContentItem, gcField.Name, sfFieldTypeInfo);
            }
            catch (Exception ex)
            {
                Log.Write(ex, ConfigurationPolicy.ErrorLog);
                throw new Exception($"Error importing field '{gcField.Name}' to '{sfFieldTypeInfo.Identifier}'. Please check the field exists in GatherContent and Sitefinity. Error message was: {ex.Message}. See Error.log for more information.", ex);
            }

            // the values returned from the PageMediaTransformer are turned into an html string.
            if (typeof(PageMediaTransformer) == transformer.GetType())
            {
                // All media values are merged into one HTML string, so the caller always receives
                // a single element for media.
                var html = CreateRelatedMediaHtmlString(value, sfFieldTypeInfo);
                value = new object[] { html };
            }

            return value;
        }

        /// <summary>
        /// Transforms one GatherContent field and stores it on page data by the bare field name;
        /// text values go through SetPageTextProperty so repeated mappings are joined.
        /// </summary>
        private void SetPageDataField(PageData page, Item gcItem, Element gcField, ContentTypeField fieldPageData, string fieldName, string explicitTransformerType = null)
        {
            //Operations to the calculate the value of the property will need content importer.
            var transformer = CreateTransformerForType(fieldPageData.SitefinityType, fieldPageData.ClrType, explicitTransformerType);
            var value = new object[0];
            try
            {
                value = transformer.Transform(gcItem, gcField.Name, fieldPageData);
            }
            catch (Exception ex)
            {
                Log.Write(ex, ConfigurationPolicy.ErrorLog);
                throw new Exception($"Error importing field '{gcField.Name}' to '{fieldPageData.Identifier}'. Please check the field exists in GatherContent and Sitefinity. Error message was: {ex.Message}. See Error.log for more information.", ex);
            }

            if (typeof(LongTextTransformer) == transformer.GetType() || typeof(ShortTextTransformer) == transformer.GetType())
            {
                this.SetPageTextProperty(page, fieldPageData.Identifier, fieldPageData, value);
            }
            else
            {
                // Non-text values store the first transformed value, or null when the transformer
                // returned none.
                page.SetValue(fieldName, value.FirstOrDefault());
            }
        }

        /// <summary>
        /// Transforms one GatherContent field and writes it to the node, choosing the writer by the
        /// concrete transformer type.
        /// </summary>
        private void SetPageNodeField(PageNode node, Item gcItem, Element gcField, ContentTypeField fieldPageNode, string fieldName, string explicitTransformerType = null)
        {
            //Operations to the calculate the value of the property will need content importer.
            var transformer = CreateTransformerForType(fieldPageNode.SitefinityType, fieldPageNode.ClrType, explicitTransformerType);
            var value = new object[0];

            try
            {
                value = transformer.Transform(gcItem, gcField.Name, fieldPageNode);
            }
            catch (Exception ex)
            {
                Log.Write(ex, ConfigurationPolicy.ErrorLog);
                throw new Exception($"Error importing field '{gcField.Name}' to '{fieldPageNode.Identifier}'. Please check the field exists in GatherContent and Sitefinity. Error message was: {ex.Message}. See Error.log for more information.", ex);
            }

            if (typeof(RelatedMediaTransformer) == transformer.GetType())
            {
                this.AddOrUpdateRelatedMedia(fieldPageNode, value);
            }
            else if (typeof(ClassificationTransformer) == transformer.GetType())
            {
                this.SetClassificationProperty(gcField.Name, fieldPageNode, value);
            }
            else if (typeof(ChoicesTransformer) == transformer.GetType() && value.Length > 0)
            {
                this.SetChoiceField(node, fieldName, fieldPageNode, value);
            }
            else if (typeof(LongTextTransformer) == transformer.GetType() || typeof(ShortTextTransformer) == transformer.GetType())
            {
                // RedirectUrl is not stored as text; it decides the redirect target and node type.
                if (fieldPageNode.Identifier.Equals("PageNode.RedirectUrl"))
                {
                    SetPageRedirectProperties(node, value.FirstOrDefault());
                }
                else
                {
                    this.SetPageTextProperty(node, fieldPageNode.Identifier, fieldPageNode, value);
                }
            }
            else
            {
                node.SetValue(fieldName, value.FirstOrDefault());
            }
        }

        /// <summary>
        /// Turns the node into a redirect: a GUID value of an existing, non-deleted page makes an
        /// inner redirect to it, and any other text, such as a URL, makes an outer redirect to that
        /// text.
        /// </summary>
        protected void SetPageRedirectProperties(PageNode node, object value)
        {
            if (string.IsNullOrWhiteSpace(value.ToString()))
            {
                throw new ArgumentNullException("Page RedirectURL field value should be valid Page Guid or URL.");
            }
            var content = value.ToString();
            Guid linkedNodeGuid = Guid.Empty;
            // Text that is not a GUID leaves linkedNodeGuid as Guid.Empty.
            bool isGuidFormat = Guid.TryParse(value.ToString(), out linkedNodeGuid);
            if (linkedNodeGuid.Equals(node.Id))
            {
                throw new ArgumentException("Redirect GUID cannot be equal to the page GUID!");
            }


            // Set before validation, so a URL value clears the linked node id.
            node.LinkedNodeId = linkedNodeGuid;
            if (isGuidFormat)
            {
                if (linkedNodeGuid.Equals(Guid.Empty))
                {
                    throw new ArgumentNullException("GUID for Page Redirect cannot be Empty GUID!");
                }
                else
                {
                    // A GUID that matches no live page leaves the node type and redirect URL
                    // unchanged, although LinkedNodeId now holds that GUID.
                    if (this.PageManager.GetPageNodes().Where(p => p.Id.Equals(linkedNodeGuid) && !p.IsDeleted).FirstOrDefault() != null)
                    {
                        node.RedirectUrl = string.Empty;
                        node.NodeType = NodeType.InnerRedirect;
                    }
                }
            }
            else
            {
                node.RedirectUrl = content;
                node.NodeType = NodeType.OuterRedirect;
            }

            this.IsRedirectPage = true;
        }

        /// <summary>
        /// Adds a content block holding value to the placeholder, appended after the controls
        /// already there; nothing is added and no event is raised when no template control declares
        /// the placeholder.
        /// </summary>
        private void AddContentBlockToPage(PageDraft page, string placeholder, object value)
        {
            // Uses the template id set on the draft in Import, including controls from parent
            // templates.
            var pageTemplate = this.PageManager.GetTemplate(page.TemplateId);
            var controlList = new List<Telerik.Sitefinity.Pages.Model.TemplateControl>();
            this.GetAllTemplateControls(pageTemplate, controlList);

            // The first control found, parent templates first, that declares the placeholder
            // decides the kind of block.
            var templateControl = controlList.Where(c => c.PlaceHolders.Contains(placeholder)).FirstOrDefault();

            Control ctrl = null;
            if (templateControl != null)
            {
                ctrl = this.PageManager.LoadControl(templateControl);

                PageDraftControl pageControl = null;
                var args = EventHubManager.RaisePageControlAddingEvent(this, page, value, ctrl, placeholder);
                if (!args.Cancel)
                {
                    // Classic layout controls get a classic ContentBlock with the HTML; Feather
                    // grids get a Feather content block from FeatherHelper.
                    if (ctrl.GetType() == typeof(LayoutControl))
                    {
                        var contentBlockControl = new ContentBlock();
                        // Set properties on the contentBlockControl as needed, particularly its Html property. Alternatively, set Content (a.k.a. PropertyEditorSingleTypeFieldName) directly.
                        contentBlockControl.Html = value.ToString();
                        // The ID must be set before CreateControl so the stored control keeps it.
                        contentBlockControl.ID = this.GenerateUniqueControlIdForPage(page);

                        pageControl = this.PageManager.CreateControl<PageDraftControl>(contentBlockControl, placeholder, false);
                    }
                    else if (ctrl.GetType().FullName == FEATHER_GRID_LAYOUT_TYPE_NAME)
                    {
                        pageControl = FeatherHelper.AddFeatherContentBlock(placeholder, value, pageControl, this.pageManager);
                    }

                    pageControl.Caption = "Content block";
                    this.PageManager.SetControlDefaultPermissions(pageControl);
                    // Linking to the current last control in the placeholder places the new block
                    // after it.
                    pageControl.SiblingId = this.GetLastControlInPlaceHolderInPageId(page, placeholder);
                    page.Controls.Add(pageControl);
                }
                // Raised whether or not the adding event was cancelled; after a cancel,
                // pageControl is null.
                EventHubManager.RaisePageControlAddedEvent(this, page, pageControl, value, ctrl, placeholder);
            }
        }

        /// <summary>
        /// Joins the markup for each related media value into one HTML string; an empty array gives
        /// an empty string.
        /// </summary>
        private string CreateRelatedMediaHtmlString(object[] value, ContentTypeField sfFieldTypeInfo)
        {
            var finalHtmlString = string.Empty;
            if (value.Length == 0)
            {
                return finalHtmlString;
            }

            // we need to create a tag for each related media
            value.Where(val => val != null).ToList().ForEach(val =>
            {
                // Each value is expected to be a KeyValuePair whose Value is the Sitefinity media
                // item; the cast fails for any other shape.
                var mcId = ((IDataItem)((KeyValuePair<File, object>)val).Value).Id;
                var gcMapping = this.Mapping.Mappings.Values.FirstOrDefault(v => v.SitefinityFieldName == sfFieldTypeInfo.Identifier);
                // Only adds markup when the field mapped to this Sitefinity field is a
                // GatherContent files field.
                if(this.GatherContentItem.Config.Any(c=>c.Elements.Any(item=>item.Name.Equals(gcMapping.GatherContentFieldId) && item.Type.Equals("files"))))
                {
                    var file = SaveFile(ref mcId);
                    var htmlString = this.SetHtmlString(file);
                    finalHtmlString = string.Concat(finalHtmlString, htmlString);
                }
            });

            return finalHtmlString;
        }

        /// <summary>
        /// Gets an uploaded media item in its live version once it is published, and points the id at that version.
        /// </summary>
        /// <param name="mediaItemId">The identifier of the uploaded media item.</param>
        /// <returns>The media item to show in the page.</returns>
        private Telerik.Sitefinity.Libraries.Model.MediaContent SaveFile(ref Guid mediaItemId)
        {
            var libManager = LibrariesManager.GetManager();
            var mediaItem = (Telerik.Sitefinity.Libraries.Model.MediaContent)libManager.GetItemOrDefault(typeof(Telerik.Sitefinity.Libraries.Model.MediaContent), mediaItemId);
            var liveItem = (Telerik.Sitefinity.Libraries.Model.MediaContent)libManager.Lifecycle.GetLive(mediaItem);

            // Without a live version, the item is returned as fetched and the id is left
            // unchanged.
            if (liveItem == null)
            {
                return mediaItem;
            }

            mediaItemId = liveItem.Id;
            return liveItem;
        }

        /// <summary>
        /// Gets the markup that shows a media item in a content block.
        /// </summary>
        /// <param name="mediaItem">The media item.</param>
        /// <returns>An image, video or document link tag.</returns>
        private string SetHtmlString(Telerik.Sitefinity.Libraries.Model.MediaContent mediaItem)
        {
            // The title is attribute-encoded because it is inserted into the alt, title and
            // href-adjacent attributes of the tag templates.
            var title = HttpUtility.HtmlAttributeEncode(mediaItem.Title.ToString());

            if (mediaItem is Telerik.Sitefinity.Libraries.Model.Image)
            {
                // Images get a library reference of the form [images|provider name]item id.
                var sfref = string.Format("[images|{0}]{1}", LibrariesManager.GetManager().Provider.Name, mediaItem.Id);
                return string.Format(IMAGE_HTML_TAG_STRING, mediaItem.MediaUrl, title, title, sfref);
            }

            if (mediaItem is Telerik.Sitefinity.Libraries.Model.Video)
            {
                return string.Format(VIDEO_HTML_TAG_STRING, mediaItem.MediaUrl);
            }

            // Any media that is neither an image nor a video becomes a document link.
            return string.Format(DOCUMENT_HTML_TAG_STRING, mediaItem.MediaUrl, title);
        }

        /// <summary>
        /// Creates a page node of the given type under the chosen parent and records its id in the
        /// import log; a non-null node skips creation and only saves.
        /// </summary>
        private PageNode CreatePageNode(Item gcItem, Guid parentNodeId, Telerik.Sitefinity.Pages.Model.NodeType nodeType, PageNode node = null)
        {
            
            // Parent priority: the parent item's page from a hierarchical import, then a non-empty
            // parentNodeId, then the current frontend root.
            var parentPageNodeId = SiteInitializer.CurrentFrontendRootNodeId;
            if (parentNodeId != Guid.Empty)
            {
                parentPageNodeId = parentNodeId;
            }

            PageNode parentPageNode = null;
            if (IsHierarchicalImport && ParentImportLog != null)
            {
                parentPageNode = this.PageManager.GetPageNode(ParentImportLog.SitefinityId);
            }
            else
            {
                parentPageNode = this.PageManager.GetPageNode(parentPageNodeId);
            }

            var guid = Guid.NewGuid();
            if (node == null)
            {
                node = this.PageManager.CreatePage(parentPageNode, guid, nodeType);
                // The import log gets the new id and is saved before the page changes are saved.
                this.CurrentImportLog.SitefinityId = node.Id;

                this.LogManager.SaveChanges();
            }

            this.PageManager.SaveChanges();

            return node;
        }

        /// <summary>
        /// Uses the item name for name, description and title; the URL name is the lowercase name
        /// with each run of disallowed characters replaced by one hyphen, e.g. "About Us &amp;
        /// Team" becomes "about-us-team".
        /// </summary>
        private static void SetPageNodeFields(PageNode node, Item gcItem)
        {
            var title = gcItem.Name;
            node.Name = title;
            node.Description = title;
            node.Title = title;
            node.UrlName = Regex.Replace(title.ToLower(), @"[^\w\-\!\$\'\(\)\=\@\d_]+", "-");
            node.ShowInNavigation = true;
            // Both dates are reset to the current UTC time on every import, including updates of
            // existing pages.
            node.DateCreated = DateTime.UtcNow;
            node.LastModified = DateTime.UtcNow;
        }

        /// <summary>
        /// New page data for the current thread culture, linked to the node; it uses the field
        /// directly, so PageManager must have been read before.
        /// </summary>
        private PageData CreatePageData(PageNode node)
        {
            var page = pageManager.CreatePageData();
            page.Culture = Thread.CurrentThread.CurrentCulture.Name;
            page.NavigationNode = node;
            return page;
        }

        /// <summary>
        /// Removes every control of the draft that sits in the given placeholder.
        /// </summary>
        private void ClearPlaceholderControls(string placeholder, PageDraft page)
        {
            page.Controls
                .Where(ctrl => ctrl.PlaceHolder == placeholder)
                .ToList()
                .ForEach(ctrl => page.Controls.Remove(ctrl));
        }

        /// <summary>
        /// Controls in a placeholder form a chain where each SiblingId points to the previous
        /// control, and the first one has Guid.Empty; walking it returns the id of the last
        /// control, or Guid.Empty for an empty placeholder.
        /// </summary>
        private Guid GetLastControlInPlaceHolderInPageId(PageDraft pageDraft, string placeHolder)
        {
            var controlId = Guid.Empty;
            var controls = new List<PageDraftControl>(pageDraft.Controls.Where(c => c.PlaceHolder == placeHolder));
            PageDraftControl control;

            while (controls.Count > 0)
            {
                // Example: A with sibling Empty and B with sibling A give A, then B, so B is
                // returned; the walk needs exactly one control per predecessor, because
                // SingleOrDefault throws on two.
                control = controls.Where(c => c.SiblingId == controlId).SingleOrDefault();
                controlId = control.Id;
                controls.Remove(control);
            }

            return controlId;
        }

        /// <summary>
        /// Builds an id from the draft's control count plus one, zero-padded to three digits: four
        /// controls give "C005", a null draft gives "C000".
        /// </summary>
        private string GenerateUniqueControlIdForPage(PageDraft pageDraft)
        {
            var nextId = 0;

            if (pageDraft != null)
            {
                nextId = pageDraft.Controls.Count + 1;
            }

            return "C" + nextId.ToString().PadLeft(3, '0');
        }

        /// <summary>
        /// Recurses to the top parent template first, so ancestors' controls come before the
        /// template's own in the list.
        /// </summary>
        private void GetAllTemplateControls(PageTemplate template, List<Telerik.Sitefinity.Pages.Model.TemplateControl> controls)
        {
            if (template.ParentTemplate != null)
            {
                this.GetAllTemplateControls(template.ParentTemplate, controls);
            }

            controls.AddRange(template.Controls);
        }

        /// <summary>
        /// Splits a mapping name into prefix and field name, e.g. "PageNode.Title" into PageNode
        /// and Title; empty parts are dropped, so "PageNode..Title" also works, while "Title" or
        /// "A.B.C" throw.
        /// </summary>
        private static string[] SplitMappingFieldName(string mappingFieldName)
        {
            var fieldNameParts = mappingFieldName.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            if (fieldNameParts.Length != 2)
            {
                throw new InvalidOperationException("The Sitefinity field mapping for pages should be of the form type.name");
            }

            return fieldNameParts;
        }
        #endregion
    }
}
