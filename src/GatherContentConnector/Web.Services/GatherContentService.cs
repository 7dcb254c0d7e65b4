/*
 * Lets the Sitefinity backend browse GatherContent accounts, projects, items, templates and
 * statuses, store credentials and content mappings, and import selected items as Sitefinity
 * content. Each request that talks to GatherContent builds a REST client from the user and API key
 * saved in GatherContentConfig, plus the current user id, and blocks on the async calls with
 * Task.Run(...).Result. An import runs on a background task guarded by ImportStatusManager: it
 * fetches all selected items, loads their related items and templates, then imports each item in
 * ImportOrder through a type-specific importer that writes import logs. Handlers that touch
 * Sitefinity data run inside a SiteRegion for the requested site.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GatherContent.API;
using GatherContent.API.Models;
using GatherContentConnector.Configuration;
using GatherContentConnector.Data;
using GatherContentConnector.EventHubApi.Base;
using GatherContentConnector.Impl;
using GatherContentConnector.Interfaces;
using Newtonsoft.Json;
using ServiceStack;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Configuration.Web;
using Telerik.Sitefinity.Localization;
using Telerik.Sitefinity.Localization.Configuration;
using Telerik.Sitefinity.Multisite;
using Telerik.Sitefinity.Multisite.Model;
using Telerik.Sitefinity.Pages;
using Telerik.Sitefinity.Pages.Model;
using Telerik.Sitefinity.Security;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.Utilities.TypeConverters;
using Telerik.Sitefinity.Web;
using Telerik.Sitefinity.Modules.Pages;
using GatherContentConnector.Models;
using System.Web.UI;
using GatherContentConnector.Web.Services.Model;
using Telerik.Sitefinity.Model;

namespace GatherContentConnector.Web.Services
{
    public class GatherContentService : Service
    {
        /// <summary>
        /// Id of the signed-in Sitefinity user, passed to every REST client as its third argument.
        /// </summary>
        public Guid CurrentUserId
        {
            get
            {
                return SecurityManager.GetCurrentUserId();
            }
        }

        /// <summary>
        /// Lists the accounts the saved credentials can see. With OnlyAcountsWithMappings set, it
        /// keeps only accounts that some content mapping for the current site references. Both
        /// checks compare strings: account 42 is kept when a mapping has AccountId "42" and a
        /// SitefinitySiteId equal to the current site Guid's ToString.
        /// </summary>
        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public CollectionResponse<Account> Get(AccountsMessage message)
        {
            var cfg = Config.Get<GatherContentConfig>();
            var siteId = SystemManager.CurrentContext.CurrentSite.Id;
            REST client = new REST(cfg.GatherContentUser, cfg.GatherContentApiKey, CurrentUserId.ToString());
            // Blocking on Result holds the request thread until the call finishes, and a failed
            // call surfaces here as an AggregateException.
            var accts = Task.Run(() => client.GetAccountsAsync()).Result;
            // Only return Accounts that have mappings
            if (message.OnlyAcountsWithMappings)
                accts = accts.Where(acct => cfg.ContentMappings.Values.Any(m => m.AccountId == acct.Id.ToString() && m.SitefinitySiteId == siteId.ToString())).ToArray();

            return new CollectionResponse<Account>
            {
                 Items = accts
            };
        }

        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public CollectionResponse<Project> Get(ProjectsMessage message)
        {
            // An AccountId of 0 counts as not supplied.
            if (message.AccountId == 0)
                throw new ArgumentNullException("AccountId");

            var cfg = Config.Get<GatherContentConfig>();
            var siteId = SystemManager.CurrentContext.CurrentSite.Id;
            REST client = new REST(cfg.GatherContentUser, cfg.GatherContentApiKey, CurrentUserId.ToString());
            var projects = Task.Run(() => client.GetProjectsAsync(message.AccountId)).Result;
            // Only return projects that have mappings
            if (message.OnlyProjectsWithMappings)
                projects = projects.Where(p => cfg.ContentMappings.Values.Any(m => m.ProjectId == p.Id.ToString() && m.SitefinitySiteId == siteId.ToString())).ToArray();

            return new CollectionResponse<Project>
            {
                Items = projects
            };
        }

        /// <summary>
        /// Lists GatherContent items for the item picker in one of two modes. It either browses one
        /// project or lists only items that already have import logs for a site. It then applies
        /// the title, status and template filters, sorting and paging, and returns only items that
        /// have at least one usable mapping.
        /// </summary>
        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public CollectionResponse<ItemProxy> Get(ItemsMessage message)
        {
            // A ProjectId is needed only when browsing a project, because imported-items mode
            // takes its projects from the mappings.
            if (message.ProjectId == 0 && !message.OnlyImportedItems)
                throw new ArgumentNullException("ProjectId");

            var cfg = Config.Get<GatherContentConfig>();
            REST client = new REST(cfg.GatherContentUser, cfg.GatherContentApiKey, CurrentUserId.ToString());
                        
            var items = new List<Item>();
            var importLogs = new List<ImportLog>();
            if (!message.OnlyImportedItems)
            {
                items.AddRange(Task.Run(() => client.GetItemsAsync(message.ProjectId)).Result.ToList());
            }
            else
            {
                var manager = ImportLogManager.GetManager();
                // In this branch SitefinitySiteId must be a valid Guid string, or Guid.Parse
                // throws FormatException.
                var siteId = Guid.Parse(message.SitefinitySiteId);
                // Only non-archived logs count, so each item is matched through its most recent
                // import for this site.
                importLogs = manager.GetImportLogs().Where(log => !log.IsArchived && log.SitefinitySiteId == siteId).ToList();
                // Collects the distinct projects of the mappings named in those logs. For example,
                // logs for mappings A and B that both point at project "7" give [7], so that
                // project is fetched once. A non-numeric ProjectId makes int.Parse throw.
                var mappedProjects = cfg.ContentMappings.Values.Where(mapping => importLogs.Any(log => log.MappingId == mapping.Id))
                                        .Select(mapping => mapping.ProjectId)
                                        .Distinct()
                                        .Select(id => int.Parse(id)).ToList();
                mappedProjects.ForEach(projectId =>
                {
                    items.AddRange(Task.Run(() => client.GetItemsAsync(projectId)).Result.ToList());
                });
                // Each project returns all of its items, so this trims the list to items that have
                // a log for this site.
                items = items.Where(item => importLogs.Any(log => log.GatherContentId == item.Id)).ToList();
            }

            #region Handle Filters
            // Filter by Title
            if (!string.IsNullOrWhiteSpace(message.Title))
                items = items.Where(itm => itm.Name.ToLower().Contains(message.Title.ToLower())).ToList();

            // Filter by Status
            if (message.StatusId > 0)
                items = items.Where(itm => itm.Status.Id == message.StatusId).ToList();

            // Filter by Template
            if (message.TemplateId > 0)
                items = items.Where(itm => itm.TemplateId == message.TemplateId).ToList();

            // Handle Sorts
            var sortField = message.SortField;
            // A null or empty SortField leaves the items in the order they were fetched or
            // filtered.
            if (!String.IsNullOrEmpty(sortField))
            {
                // SortField is expected as a dotted path, and the segment after the first dot is
                // used, so "Item.Name" becomes "Name". A value with no dot makes the [1] index
                // throw IndexOutOfRangeException.
                sortField = sortField.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[1];
                switch (sortField)
                {
                    case "UpdatedAt":
                        // The dates are strings and are parsed with the current culture, so an
                        // unparsable value throws FormatException during sorting.
                        items = items.OrderBy(itm => DateTime.Parse(itm.UpdatedAt.Date)).ToList();
                        break;
                    case "CreatedAt":
                        items = items.OrderBy(itm => DateTime.Parse(itm.CreatedAt.Date)).ToList();
                        break;
                    case "Name":
                        items = items.OrderBy(itm => itm.Name).ToList();
                        break;
                    // An unknown field keeps the current order, but "desc" below still reverses
                    // it.
                    default:
                        break;
                };
                // Descending order comes from reversing the ascending list, and only the exact
                // lowercase "desc" triggers it.
                if (message.SortDir == "desc")
                    items.Reverse();
            }
            #endregion
            #region Refine Results
            var proxies = new List<ItemProxy>();
            // Browse mode offers mappings that match the requested site and the item's template,
            // with a null template treated as 0. Imported mode offers the mapping recorded in the
            // item's logs. Items with no mapping are dropped, so the total counts only items that
            // can actually be imported.
            items.ToList().ForEach(item =>
            {
                CollectionResponse<MappingProxy> mappings;
                if (!message.OnlyImportedItems)
                    mappings = Utilities.LazyGetMappingMessages(Guid.Parse(message.SitefinitySiteId), item.TemplateId ?? 0);
                else
                    mappings = Utilities.FindMappingFromLogForItem(item, importLogs);

                if (mappings.TotalCount > 0)
                    proxies.Add(new ItemProxy { AvailableMappings = mappings, Item = item });
            });
            // Store the original count.
            var count = proxies.Count;
            // Paging runs after filtering, so TotalCount is the full filtered size. For example,
            // 25 proxies with Skip 20 and Take 10 return 5 items and a TotalCount of 25. A Take of
            // 0 means no limit.
            proxies = proxies.Skip(message.Skip).ToList();
            if (message.Take > 0)
                proxies = proxies.Take(message.Take).ToList();

            return new CollectionResponse<ItemProxy>
            {
                Items = proxies,
                TotalCount = count
            };
            #endregion
        }

        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public CollectionResponse<PageTemplateProxy> Get(PageTemplateMessage message)
        {
            var pageManager = PageManager.GetManager();
            var result = new List<PageTemplateProxy>();

            // Only the Id and Title of each page template of the site are copied into the proxy.
            Utilities.GetSfTemplatesBySite(pageManager, message.SitefinitySiteId).ToList().ForEach(t => result.Add(new PageTemplateProxy { Id = t.Id, Name = t.Title }));

            return new CollectionResponse<PageTemplateProxy>
            {
                Items = result,
                TotalCount = result.Count()
            };
        }

        /// <summary>
        /// Starts an import and returns at once with the id that is handed to every importer and
        /// log created in this run. The work runs on a background task, and the UI follows its
        /// progress through the import status endpoint.
        /// </summary>
        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public Guid Post(ImportDataMessage message)
        {
            // Only one import runs at a time, so a request made while one is in progress is
            // rejected with InvalidOperationException.
            if (ImportStatusManager.IsImportInProgress)
            {
                throw new InvalidOperationException("Another import is already running.");
            }

            // BeginImport is called before the task is queued, so a status poll made right after
            // this request returns already shows the import as in progress.
            ImportStatusManager.BeginImport();
            var importId = Guid.NewGuid();
            ImportStatusManager.CurrentAction = "Prepairing to import";
            // This task is not awaited, and the finally block ends the import whether the run
            // succeeds or fails.
            Task.Run(() =>
            {
                try
                {                
                    // Runs the whole import with elevated privileges, so writing content does not
                    // depend on the requesting user's permissions.
                    SystemManager.RunWithElevatedPrivilege(d =>
                    {
                        var config = Config.Get<GatherContentConfig>();
                        REST client = new REST(config.GatherContentUser, config.GatherContentApiKey, CurrentUserId.ToString());

                        //  We need this list first to load potential parents, as the list of import item is not guarantee the order
                        var gatherContentItems = new List<Item>();
                        message.GatherContentImportItemInfos.ToList().ForEach((item) =>
                        {
                            // Fetches the items one request at a time, in selection order.
                            gatherContentItems.Add(Task.Run(() => client.GetItemByIdAsync(item.Id, true)).Result);
                        });

                        //load the referenced items in the GatherContentItems;
                        Utilities.LoadRootItemsGraph(message.GatherContentImportItemInfos,gatherContentItems);

                        // Each template is fetched once and enriched with its project and account
                        // for the log's meta fields.
                        var templates = GetTemplatesForCurrentImport(client,gatherContentItems);

                        // When a parent has a lower ImportOrder than its child, the parent's log
                        // is saved in the finally block before the child looks it up. The per-item
                        // try/catch lets the remaining items continue after one fails.
                        message.GatherContentImportItemInfos.OrderBy(gcItem => gcItem.ImportOrder).ToList().ForEach((gcItem) =>
                        {
                            // importer can be null!
                            IGCImporter importerCurrent = null;
                            try
                            {
                                ImportCurrentItem(message, gatherContentItems, gcItem, config, importId, templates, out importerCurrent);
                                

                                // A status of 0 means the GatherContent status is left unchanged.
                                // The change is started but not awaited, so the loop moves on
                                // without waiting for it.
                                if (message.GatherContentStatus != 0)
                                {
                                    Task.Run(() => client.ChangeItemStatusAsync(gcItem.Id, message.GatherContentStatus));
                                }

                            }
                            catch (Exception e)
                            {
                                // The error is always written to the Sitefinity log, but it is
                                // recorded on the import log only if the importer got far enough
                                // to create one.
                                Log.Write(e);
                                if (importerCurrent?.CurrentImportLog != null)
                                {
                                    importerCurrent.CurrentImportLog.HasError = true;
                                    importerCurrent.CurrentImportLog.ErrorMessage = $"{e.Message}";
                                }
                            }
                            finally
                            {
                                // After any attempt that created a log, including a failed one,
                                // the previous log for the same item and mapping is archived. This
                                // leaves one non-archived log per item, which is what the
                                // imported-items listing filters on. SaveChanges then persists
                                // both logs before the imported event is raised.
                                if (importerCurrent?.CurrentImportLog != null)
                                {
                                    if (importerCurrent.PreviousImportLog != null)
                                    {
                                        // Archive the previous log.
                                        
                                        importerCurrent.PreviousImportLog.IsArchived = true;
                                    }

                                    importerCurrent.LogManager.SaveChanges();
                                    EventHubManager.RaiseItemImportedEvent(importerCurrent);
                                }
                            }
                        });               
                        
                    });
                }
                catch (Exception e)
                {
                    // This catch handles failures outside the per-item handling, such as fetching
                    // items or templates, and marks the run as unsuccessful in the status.
                    Log.Write(e);
                    ImportStatusManager.Success = false;
                    throw new Exception($"Import Error: {e.Message} , {e.StackTrace}, {e.InnerException}");
                }
                finally
                {
                    ImportStatusManager.EndImport();
                }
            });

            return importId;
        }

        /// <summary>
        /// Imports one selected item. It finds the item's mapping and, inside the mapping's site,
        /// creates the importer for the mapped Sitefinity type and finds the fetched item and its
        /// content type. It links the parent log for hierarchical imports, then runs the import in
        /// the mapping's language. The importer is returned through an out parameter so the
        /// caller's catch and finally blocks can reach it and its log even when Import throws.
        /// </summary>
        private void ImportCurrentItem(ImportDataMessage message, List<Item> gatherContentItems, GatherContentImportItemInfo gcItem, GatherContentConfig config, Guid importId, List<Template> templates, out IGCImporter importerCurrent)
        {
            var mapping = config.ContentMappings[gcItem.MappingKey];
            if (mapping == null)
            {
                throw new InvalidOperationException("Selected mapping was not found.");
            }

            //prepare the site region scope
            using (SiteRegion.FromSiteId(Guid.Parse(mapping.SitefinitySiteId), SiteContextResolutionTypes.BackendIPFallback))
            {
                // The importer is assigned first, so the caller can see it even if a later step
                // fails.
                importerCurrent = Utilities.CreateImporterForType(mapping.SitefinityType);
                var item = gatherContentItems.FirstOrDefault((gcItemCandidate) => gcItemCandidate.Id == gcItem.Id);
                var contentTypeProxy = importerCurrent.GetContentTypes().FirstOrDefault((t) => t.FullTypeName == mapping.SitefinityType);

                var importLogManager = ImportLogManager.GetManager();
                
                // The parent is looked up only among the items selected in this same request,
                // through the fetched item's ParentId. If the parent was not selected,
                // ParentImportLog stays unset.
                if (message.IsHierarchyImport == true)
                {
                    var parent = message.GatherContentImportItemInfos.FirstOrDefault((parentCandidate) => parentCandidate.Id == item.ParentId);
                    if (parent != null)
                    {
                        var parentMapping = config.ContentMappings[parent.MappingKey];

                        // The parent's log is found by the parent mapping's type, the parent's
                        // GatherContent id and the parent mapping id.
                        importerCurrent.ParentImportLog = importLogManager.FindByTypeAndMapping(parentMapping.SitefinityType, parent.Id, parentMapping.Id);
                    }
                }

                ImportStatusManager.CurrentAction = $"Importing {item.Name}";
                // Content is written in the culture named by mapping.Language, and a name that
                // .NET does not recognise throws CultureNotFoundException.
                using (new CultureRegion(new System.Globalization.CultureInfo(mapping.Language)))
                {
                    // The previous log is looked up before CreateLogForImport adds the new one,
                    // and the finally block in Post archives it.
                    importerCurrent.PreviousImportLog = importLogManager.FindByTypeAndMapping(mapping.SitefinityType, gcItem.Id, mapping.Id);
                    importerCurrent.IsHierarchicalImport = message.IsHierarchyImport;
                    importerCurrent.LogManager = importLogManager;
                    importerCurrent.CurrentImportLog = importLogManager.CreateLogForImport(mapping, importId, item, templates);
                    importerCurrent.Import(item, gatherContentItems, mapping, contentTypeProxy, importId);
                }
            }
        }

        /// <summary>
        /// Makes one accounts call, one template call per distinct TemplateId and one project call
        /// per template, then gives each template its project and matching account. For example,
        /// items using templates 3, 3 and 8 lead to two template fetches and two project fetches.
        /// Every item must have a TemplateId, since reading .Value on a null one throws
        /// InvalidOperationException.
        /// </summary>
        private List<Template> GetTemplatesForCurrentImport(REST client, List<Item> gatherContentItems)
        {
            // Get all templates and project and account information for each of the gatherContent items that have been selectect for import.
            // this information is required for meta field table. 
            var accounts = Task.Run(() => client.GetAccountsAsync()).Result;
            var templateIds = gatherContentItems.Select(itm => itm.TemplateId).Distinct().ToList();
            var templates = new List<Template>();
            templateIds.ForEach(templateId =>
            {
                templates.Add(Task.Run(() => client.GetTemplateByIdAsync(templateId.Value)).Result);
            });

            templates.Where(t => templateIds.Contains(t.Id)).ToList().ForEach(tpl =>
                {
                    //fill in empty project and account;
                    tpl.Project = Task.Run(() => client.GetProjectByIdAsync(tpl.ProjectId)).Result;
                    // Account stays null when the project's AccountId is not among the accounts
                    // these credentials return.
                    tpl.Account = accounts.FirstOrDefault(acct => acct.Id == tpl.Project.AccountId);
                });

            return templates;
        }


        /// <summary>
        /// Saves GatherContent credentials only after checking them. Both values must be non-blank,
        /// and fetching the user with the new credentials must succeed. Any failure in that check
        /// is logged and reported as "Invalid credentials", and the stored configuration is left
        /// unchanged.
        /// </summary>
        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public void Post(CredentialsMessage message)
        {
            #region Guard Clauses
            if (string.IsNullOrWhiteSpace(message.Username))
                throw new ArgumentNullException("Username");

            if (string.IsNullOrWhiteSpace(message.ApiKey))
                throw new ArgumentNullException("ApiKey");
            #endregion
            try
            {
                // Test the connection. 
                REST client = new REST(message.Username, message.ApiKey, CurrentUserId.ToString());
                var user = Task.Run(() => client.GetUserAsync()).Result;
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                throw new InvalidOperationException("Invalid credentials");
            }
            // Save the credentials to the configuration section
            var manager = ConfigManager.GetManager();
            var section = manager.GetSection<GatherContentConfig>();
            section.GatherContentUser = message.Username;
            section.GatherContentApiKey = message.ApiKey;
            manager.SaveSection(section);
        }

        /// <summary>
        /// Returns templates in one of three modes, in this order of precedence. A non-zero
        /// TemplateId returns that single template, for synchronising a mapping. Otherwise
        /// ProjectId returns that project's templates, and if GetAllProjectsForCurrentSite is set,
        /// the templates of every project referenced by any content mapping are returned.
        /// </summary>
        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public CollectionResponse<Template> Get(TemplatesMessage message)
        {
            if (!message.GetAllProjectsForCurrentSite && message.ProjectId == 0)
                throw new ArgumentNullException("ProjectId");

            var cfg = Config.Get<GatherContentConfig>();
            REST client = new REST(cfg.GatherContentUser, cfg.GatherContentApiKey, CurrentUserId.ToString());

            var templates = new List<Template>();
            // If a TemplateId is passed, we are going to do a synchronization
            if (message.TemplateId != 0)
            {
                // Get the Template from GatherContent using the TemplateId.
                var existingTemplate = Task.Run(() => client.GetTemplateByIdAsync(message.TemplateId)).Result;
                templates.Add(existingTemplate);
            }
            // If not we need the templates for the current project. 
            else if(!message.GetAllProjectsForCurrentSite)
            {
                templates.AddRange(Task.Run(() => client.GetTemplatesAsync(message.ProjectId)).Result.ToList());
            }
            else
            {
                // Project ids come from every mapping in the configuration, and each distinct
                // project is queried once. A non-numeric id makes int.Parse throw.
                cfg.ContentMappings.Values.ToList().Select(mapping => mapping.ProjectId).Distinct().ToList().ForEach(id =>
                {
                    templates.AddRange(Task.Run(() => client.GetTemplatesAsync(int.Parse(id))).Result.ToList());
                });
            }

            return new CollectionResponse<Template>
            {
                Items = templates,
                TotalCount = templates.Count
            };
        }


        /// <summary>
        /// Gathers the statuses of every distinct project used by the mappings and joins them into
        /// one list, so a status that appears in several projects is listed once per project.
        /// </summary>
        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public CollectionResponse<Status> Get(GetAllStatusesMessage message)
        {
            var cfg = Config.Get<GatherContentConfig>();
            REST client = new REST(cfg.GatherContentUser, cfg.GatherContentApiKey, CurrentUserId.ToString());

            var statuses = new List<Status>();

            cfg.ContentMappings.Values.ToList().Select(mapping => mapping.ProjectId).Distinct().ToList().ForEach(id =>
            {
                statuses.AddRange(Task.Run(() => client.GetProjectStatusesAsync(int.Parse(id))).Result.ToList());
            });

            return new CollectionResponse<Status>
            {
                Items = statuses,
                TotalCount = statuses.Count
            };
        }


        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public CollectionResponse<ContentTypeProxy> Get(ContentTypeMessage message)
        {
            // Content types are resolved inside the requested site's context and sorted by their
            // friendly name.
            using (SiteRegion.FromSiteId(message.SitefinitySiteId, SiteContextResolutionTypes.BackendIPFallback))
            {
                var types = ContentTypeManager.GetContentTypes(0, 0).OrderBy(t => t.FriendlyName);
                return new CollectionResponse<ContentTypeProxy>
                {
                    Items = types,
                    TotalCount = types.Count()
                };
            }
        }



        /// <summary>
        /// Saving is delegated to the mapping manager, and any exception it throws reaches the
        /// caller instead of the success message.
        /// </summary>
        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public ResponseStatus Post(GatherContentSaveMappingsMessage message)
        {
            GatherContentMappingManager.SaveGatherContentMapping(message);
            return new ResponseStatus { Message = "Success." };
        }


        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public CollectionResponse<MappingProxy> Get(GatherContentMappingMessage message)
        {
            int totalCount = 0;
            // Filtering and paging happen in the mapping manager, which also reports the total
            // before paging through totalCount.
            var results = GatherContentMappingManager.GetMappings(message.MappingId, message.MappingName
                , message.TemplateId, message.SitefinitySiteId, out totalCount, message.Skip, message.Take);

            return new CollectionResponse<MappingProxy>
            {
                Items = results,
                TotalCount = totalCount
            };
        }

        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public bool Delete(DeleteMappingMessage message)
        {
            // A blank mapping id is rejected, and true is returned whenever the delete call
            // completes without throwing.
            if (string.IsNullOrWhiteSpace(message.MappingId))
                throw new ArgumentNullException("Mapping Id");

            GatherContentMappingManager.DeleteMappingByKey(message.MappingId);

            return true;
        }

        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public StatusResponse Get(GetImportStatusMessage message)
        {
            // Returns the shared import state, which the UI polls while a background import runs.
            return new StatusResponse
            {
                ImportName = ImportStatusManager.ImportName,
                IsImportInProgress = ImportStatusManager.IsImportInProgress,
                Message = ImportStatusManager.CurrentAction,
                Success = ImportStatusManager.Success
            };
        }

        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public CollectionResponse<ContentTypeField> Get(GatherContentFieldMessage message)
        {
            #region Guard Clauses
            // Both the type name and a non-empty site id are required before the lookup.
            if (string.IsNullOrEmpty(message.TypeName))
                throw new ArgumentNullException("TypeName");
            if (message.SitefinitySiteId == Guid.Empty)
                throw new ArgumentNullException("SitefinitySiteId");
            #endregion
            using (SiteRegion.FromSiteId(message.SitefinitySiteId, SiteContextResolutionTypes.BackendIPFallback))
            {
                // The type name is resolved to a CLR type, and the importer created for that same
                // name lists its fields.
                var actualType = TypeResolutionService.ResolveType(message.TypeName);
                var fields = Utilities.CreateImporterForType(message.TypeName).GetFields(actualType);

                return new CollectionResponse<ContentTypeField>
                {
                    Items = fields,
                    TotalCount = fields.Count()
                };
            }
        }

        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public CollectionResponse<ImportLogProxy> Get(GetImportLogsMessage message)
        {
            var totalCount = 0;
            // An empty ImportGroup asks for the list of groups, and any other value asks for the
            // log items of that group. Each manager call fills totalCount.
            return new CollectionResponse<ImportLogProxy> 
            { 
                Items = message.ImportGroup == Guid.Empty ? ImportLogManager.GetImportLogGroups(message, out totalCount) : ImportLogManager.GetImportLogItems(message, out totalCount),
                TotalCount = totalCount
            };
        }

        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public CollectionResponse<ParentItemProxy> Get(GetParentItemsMessage message)
        {
            using (SiteRegion.FromSiteId(message.SitefinitySiteId, SiteContextResolutionTypes.BackendIPFallback))
            {
                // TotalCount here is the number of items in the returned page, not the overall
                // number.
                var items = Utilities.GetParentItems(message.Type, message.Provider, message.Skip, message.Take);
                return new CollectionResponse<ParentItemProxy>
                {
                    Items = items,
                    TotalCount = items.Count()
                };
            }
        }


        [AddHeader(ContentType = "application/json; charset=utf-8")]
        public CollectionResponse<SiteDataSourceProxy> Get(GetProvidersMessage message)
        {
            // A blank ContentType is rejected, and TotalCount is left unset in the response.
            if (String.IsNullOrWhiteSpace(message.ContentType))
                throw new ArgumentNullException("ContentType");
            
            using (SiteRegion.FromSiteId(message.SitefinitySiteId, SiteContextResolutionTypes.BackendIPFallback))
            {
                var providers = Utilities.GetDataSourceProviders(message.ContentType);
                return new CollectionResponse<SiteDataSourceProxy>
                {
                    Items = providers
                };
            }
        }

        public CollectionResponse<SiteInfoProxy> Get(SiteInfoMessage message)
        {
            var sites = new List<SiteInfoProxy>();
            var resConfig = Config.Get<ResourcesConfig>();
            // Each site's culture keys are looked up in ResourcesConfig.Cultures to build the
            // culture view models.
            MultisiteManager.GetManager().GetSites().ToList().ForEach(site =>
            {
                sites.Add(new SiteInfoProxy
                {
                    Id = site.Id,
                    Name = site.Name,
                    DefinedCultures = site.CultureKeys.Select(ck => { return new CultureViewModel(resConfig.Cultures[ck]); }).ToList()
                });
            });

            return new CollectionResponse<SiteInfoProxy>
            {
                Items = sites,
                TotalCount = sites.Count
            };
        }
    }
}
