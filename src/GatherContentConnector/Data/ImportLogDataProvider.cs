/*
 * Defines the storage contract for import log records. It is a Sitefinity data provider base whose
 * abstract create, get, query, update and delete methods are left to a concrete store, while it
 * supplies the known entity types and the root key itself.
 */
using System;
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
    public abstract class ImportLogDataProvider : DataProviderBase
    {
        public abstract ImportLog CreateImportLog();

        public abstract ImportLog GetImportLog(Guid id);

        public abstract IQueryable<ImportLog> GetImportLogs();

        public abstract void UpdateImportLog(ImportLog entity);

        public abstract void DeleteImportLog(ImportLog entity);

        /// <summary>
        /// Builds the known-types array on the first call and reuses the static copy after that.
        /// The array holds ImportLog only.
        /// </summary>
        public override Type[] GetKnownTypes()
        {
            if (knownTypes == null)
            {
                knownTypes = new Type[]
                {
                    typeof(ImportLog)
                };
            }
            return knownTypes;
        }

        /// <summary>
        /// Constant key that this provider reports as its root key.
        /// </summary>
        public override string RootKey
        {
            get
            {
                return "ImportLogDataProvider";
            }
        }

        private static Type[] knownTypes;
    }
}
