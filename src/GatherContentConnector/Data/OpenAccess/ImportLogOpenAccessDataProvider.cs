/*
 * Stores import logs through Sitefinity's OpenAccess layer, returning
 * ImportLogStorageMetadataSource as its metadata and implementing the provider's operations
 * against the provider context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GatherContentConnector.Models;
using Telerik.OpenAccess;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.Data.ContentLinks;
using Telerik.Sitefinity.Data.Linq;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.GenericContent.Model;
using Telerik.Sitefinity.Taxonomies.Model;
using Telerik.OpenAccess.Metadata;

namespace GatherContentConnector.Data.OpenAccess
{
    public class ImportLogOpenAccessDataProvider : ImportLogDataProvider, IOpenAccessDataProvider
    {
        public OpenAccessProviderContext Context { get; set; }

        public MetadataSource GetMetaDataSource(IDatabaseMappingContext context)
        {
            return new ImportLogStorageMetadataSource(context);
        }

        /// <summary>
        /// Limits every query to this provider's ApplicationName, so logs of other applications in
        /// the same table stay hidden.
        /// </summary>
        public override IQueryable<ImportLog> GetImportLogs()
        {
            return SitefinityQuery.Get<ImportLog>(this, MethodBase.GetCurrentMethod())
                .Where(b => b.ApplicationName == ApplicationName);
        }

        public override ImportLog GetImportLog(Guid id)
        {
            // An empty Guid is rejected with ArgumentException before any lookup.
            if (id == Guid.Empty)
                throw new ArgumentException("Id cannot be Empty Guid");

            return this.GetContext().GetItemById<ImportLog>(id.ToString());
        }

        /// <summary>
        /// Gives the log a fresh Guid and this provider's application name, then adds it to the
        /// context so it is stored when the context's changes are saved.
        /// </summary>
        public override ImportLog CreateImportLog()
        {
            ImportLog log = new ImportLog(Guid.NewGuid(), this.ApplicationName);

            this.GetContext().Add(log);

            return log;
        }

        /// <summary>
        /// Only stamps LastModified in UTC; nothing is saved here.
        /// </summary>
        public override void UpdateImportLog(ImportLog entity)
        {
            entity.LastModified = DateTime.UtcNow;
        }

        public override void DeleteImportLog(ImportLog entity)
        {
            this.GetContext().Remove(entity);
        }
    }
}
