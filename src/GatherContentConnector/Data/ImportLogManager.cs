/*
 * Manages import log records on top of a Sitefinity provider whose name and settings come from
 * GatherContentConfig, passing create, read, update and delete straight to it. Import code builds
 * one log per item, and then logs per media file or taxon that copy the item log's session id and
 * mapping, so the rows of one run share an ImportSessionId. Lookups skip archived rows and filter
 * by site, and the static statistics methods page rows grouped by session as ImportLogProxy
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GatherContentConnector.Configuration;
using GatherContentConnector.Models;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Pages;
using Telerik.Sitefinity.Pages.Model;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Taxonomies.Model;
using System.Linq.Expressions;
using GatherContent.API.Models;
using GatherContentConnector.Web.Services.Model;
using Telerik.Sitefinity.Security;
using GatherContentConnector.Web.Services;

namespace GatherContentConnector.Data
{
    public class ImportLogManager : ManagerBase<ImportLogDataProvider>
    {
        #region Constructors

        public ImportLogManager()
            : this(null)
        {
        }

        public ImportLogManager(string providerName)
            : base(providerName)
        {
        }

        public ImportLogManager(string providerName, string transactionName)
            : base(providerName, transactionName)
        {
        }

        #endregion Constructors

        #region Overriden properties

        /// <summary>
        /// Supplies the provider name used when none is given, read from GatherContentConfig each
        /// time the delegate runs.
        /// </summary>
        protected override GetDefaultProvider DefaultProviderDelegate
        {
            get
            {
                return new GetDefaultProvider(() =>
                {
                    return Config.Get<GatherContentConfig>().DefaultProvider;
                });
            }
        }

        public override string ModuleName
        {
            get
            {
                return "GatherContentConnector";
            }
        }
        /// <summary>
        /// Provider definitions are read from the same GatherContentConfig section as the default
        /// name.
        /// </summary>
        protected override ConfigElementDictionary<string, DataProviderSettings> ProvidersSettings
        {
            get
            {
                return Config.Get<GatherContentConfig>().Providers;
            }
        }
        #endregion

        /// <summary>
        /// Static shortcuts that get a manager from the ManagerBase factory: with the default
        /// provider, a named provider, or a named provider in a named transaction.
        /// </summary>
        public static ImportLogManager GetManager()
        {
            return ManagerBase<ImportLogDataProvider>.GetManager<ImportLogManager>();
        }

        public static ImportLogManager GetManager(string providerName)
        {
            return ManagerBase<ImportLogDataProvider>.GetManager<ImportLogManager>(providerName);
        }

        public static ImportLogManager GetManager(string providerName, string transactionName)
        {
            return ManagerBase<ImportLogDataProvider>.GetManager<ImportLogManager>(providerName, transactionName);
        }

        #region Methods

        /// <summary>
        /// With the OpenAccess provider the new log is already added to its context, so fields set
        /// afterwards are stored when that context's changes are saved.
        /// </summary>
        public ImportLog CreateImportLogItem()
        {
            return this.Provider.CreateImportLog();
        }

        /// <summary>
        /// Saves nothing by itself; the OpenAccess provider only stamps LastModified in UTC.
        /// </summary>
        public void UpdateImportLogItem(ImportLog entity)
        {
            this.Provider.UpdateImportLog(entity);
        }

        public void DeleteImportLogItem(ImportLog entity)
        {
            this.Provider.DeleteImportLog(entity);
        }

        public ImportLog GetImportLog(Guid id)
        {
            return this.Provider.GetImportLog(id);
        }

        public IQueryable<ImportLog> GetImportLogs()
        {
            return this.Provider.GetImportLogs();
        }

        #endregion

        #region Logs Methods

        public void EnsureItemsRelevancy(string contentType)
        {
            var logs = GetImportLogs()
                .Where(log => log.SitefinityType == contentType && !log.IsArchived);

            var m = ManagerBase.GetMappedManager(contentType);

            logs.ToList().ForEach(record =>
            {
            });
        }

        /// <summary>
        /// Takes the site from the current Sitefinity context, so it needs a current site to be
        /// set.
        /// </summary>
        public ImportLog FindByTypeAndId(string sitefinityTypeName, int gatherContentId)
        {
            var sitefinitySiteId = SystemManager.CurrentContext.CurrentSite.Id;

            return FindByTypeAndId(sitefinityTypeName, gatherContentId, sitefinitySiteId);
        }

        /// <summary>
        /// Returns the most recently modified non-archived log for this type, GatherContent id and
        /// site, or null when none matches. For example, two live logs for item 42 modified at
        /// 10:00 and 11:00 yield the 11:00 one.
        /// </summary>
        public ImportLog FindByTypeAndId(string sitefinityTypeName, int gatherContentId, Guid sitefinitySiteId)
        {
            return GetImportLogs()
                .Where(l => !l.IsArchived
                        && l.SitefinitySiteId == sitefinitySiteId
                        && l.SitefinityType == sitefinityTypeName
                        && l.GatherContentId == gatherContentId)
                .OrderByDescending(log => log.LastModified)
                .FirstOrDefault();
        }

        /// <summary>
        /// Adds the mapping id to the match on the current site and applies no ordering, so when
        /// several logs match, the store decides which one is returned.
        /// </summary>
        public ImportLog FindByTypeAndMapping(string sitefinityTypeName, int gatherContentId, string mappingId)
        {
            var sitefinitySiteId = SystemManager.CurrentContext.CurrentSite.Id;

            return GetImportLogs()
                .Where(l => !l.IsArchived
                        && l.SitefinitySiteId == sitefinitySiteId
                        && l.SitefinityType == sitefinityTypeName
                        && l.GatherContentId == gatherContentId
                        && l.MappingId == mappingId)
                .FirstOrDefault();
        }

        /// <summary>
        /// Fills the fields known from the mapping and the item alone. The title joins the mapping
        /// name and the current local time, so mapping Blog gives Blog followed by the time.
        /// Account, project and type names start empty.
        /// </summary>
        public ImportLog CreateLogForImport(GatherContentMapping mapping, Guid importId, Item gatherContentItem)
        {
            var log = CreateImportLogItem();

            log.DateCreated = DateTime.Now;
            log.Title = String.Format("{0} {1}", mapping.Name, DateTime.Now);
            log.ImportSessionId = importId;
            log.SitefinityType = mapping.SitefinityType;
            log.SitefinitySiteId = SystemManager.CurrentContext.CurrentSite.Id;
            log.Mapping = mapping.Name;
            log.GatherContentId = gatherContentItem.Id;

            log.AccountUrl = "";
            log.AccountName = "";
            log.ProjectName = "";
            log.GatherContentItemName = gatherContentItem.Name;
            log.GatherContentTypeName = "";

            return log;
        }

        /// <summary>
        /// Logs one media file of an item. Session and mapping are copied from currentItemLog so
        /// the row falls in the same import group, and the Sitefinity type comes from the field
        /// definition rather than from the mapping.
        /// </summary>
        public ImportLog CreateLogForMediaImport(ImportLog currentItemLog, ContentTypeField propertyInfo, GatherContent.API.Models.File gatherContentFile, string gatherContentFieldName, Guid sitefinityMediaItemId, Guid sitefinityParentId)
        {
            var log = CreateImportLogItem();

            log.DateCreated = DateTime.Now;
            log.Title = gatherContentFile.Filename;
            log.ImportSessionId = currentItemLog.ImportSessionId;
            log.SitefinityType = propertyInfo.SitefinityType;
            log.Mapping = currentItemLog.Mapping;
            log.GatherContentId = gatherContentFile.Id;
            log.SitefinityId = sitefinityMediaItemId;
            log.SitefinityParentId = sitefinityParentId;
            log.GatherContentFieldName = gatherContentFieldName;

            return log;
        }

        /// <summary>
        /// Same pattern for a taxon, but no GatherContent id is set, so it keeps the value a new
        /// ImportLog holds.
        /// </summary>
        public ImportLog CreateLogForClassificationsImport(ImportLog currentItemLog, ContentTypeField propertyInfo, string title, string gatherContentFieldName, Guid sitefinityTaxonItemId, Guid sitefinityParentId)
        {
            var log = CreateImportLogItem();

            log.DateCreated = DateTime.Now;
            log.Title = title;
            log.ImportSessionId = currentItemLog.ImportSessionId;
            log.SitefinityType = propertyInfo.SitefinityType;
            log.Mapping = currentItemLog.Mapping;
            log.SitefinityId = sitefinityTaxonItemId;
            log.SitefinityParentId = sitefinityParentId;
            log.GatherContentFieldName = gatherContentFieldName;

            return log;
        }

        /// <summary>
        /// Adds details from the item's template, which is found in templates by matching
        /// item.TemplateId.
        /// </summary>
        internal ImportLog CreateLogForImport(GatherContentMapping mapping, Guid importId, Item item, List<Template> templates)
        {
            var log = CreateLogForImport(mapping, importId, item);
            var gatherContentTemplate = templates.FirstOrDefault(t => t.Id == item.TemplateId);

            // The leading slash in /item/{id} replaces any path in the account URI, so item 42
            // points to /item/42 at the root of that host.
            log.AccountUrl = new Uri(gatherContentTemplate.Account.AccountUri, string.Format("/item/{0}", item.Id)).AbsoluteUri;
            log.AccountName = gatherContentTemplate.Account.Name;
            log.ProjectName = gatherContentTemplate.Project.Name;
            log.GatherContentTypeName = gatherContentTemplate.Name;
            log.MappingId = mapping.Id;
            // Replaces the mapping-and-time title from the basic builder with the item's name.
            log.Title = item.Name;

            return log;
        }

        #endregion

        #region Import Log Statistics Methods

        /// <summary>
        /// Returns one representative row per import session. Sessions are ordered newest first by
        /// their latest LastModified, and within a session HasError true sorts first, so any
        /// session with an error shows an erroneous row.
        /// </summary>
        public static IEnumerable<ImportLogProxy> GetImportLogGroups(GetImportLogsMessage message, out int total)
        {
            var logManager = GetManager();
            total = 0;
            var query = logManager.GetImportLogs()
                .GroupBy(log => log.ImportSessionId)
                .OrderByDescending(lg => lg.Max(log => log.LastModified))
                .SelectMany(lg => lg.OrderByDescending(log => log.HasError).Take(1));

            // Total counts the sessions before paging.
            total = query.Count();

            query = query.Skip(message.Skip);

            // A Take of zero or less means no page limit; Skip is always applied.
            if (message.Take > 0)
                query = query.Take(message.Take);

            return query.ToList().Select(itm => new ImportLogProxy(itm));
        }

        /// <summary>
        /// Lists the rows of one import session, errors first and then oldest first by
        /// LastModified. With an empty ImportGroup it returns an empty sequence and total stays 0.
        /// </summary>
        public static IEnumerable<ImportLogProxy> GetImportLogItems(GetImportLogsMessage message, out int total)
        {
            var logManager = GetManager();
            var query = new List<ImportLog>().AsQueryable();
            total = 0;

            if (message.ImportGroup != Guid.Empty)
            {
                var queryAll = logManager
                    .GetImportLogs()
                    .Where(log => log.ImportSessionId == message.ImportGroup)
                    .OrderByDescending(log => log.HasError)
                    .ThenBy(log => log.LastModified);

                query = queryAll.Skip(message.Skip);

                if (message.Take > 0)
                    query = query.Take(message.Take);

                // Counts the whole session, not just the returned page.
                total = queryAll.Count();
            }

            return query.Select(itm => new ImportLogProxy(itm));
        }

        #endregion
    }
}
