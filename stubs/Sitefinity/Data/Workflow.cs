// Stand-in for Sitefinity CMS (the host program): the workflow messages that publish and unpublish items.
using System;
using System.Collections.Generic;
using System.Globalization;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.Lifecycle;
using Telerik.Sitefinity.Model;

namespace Telerik.Sitefinity.Workflow
{
    /// <summary>
    /// Runs workflow operations on items.
    /// </summary>
    public static class WorkflowManager
    {
        private const string LanguageKey = "Language";

        /// <summary>
        /// Records the culture a workflow operation works in.
        /// </summary>
        public static void AddLanguageToWorkflowContext(Dictionary<string, string> contextBag, CultureInfo culture)
        {
            contextBag[LanguageKey] = (culture ?? CultureInfo.CurrentUICulture).Name;
        }

        /// <summary>
        /// Runs a workflow operation ("Publish" or "Unpublish") on an item and saves it.
        /// </summary>
        public static string MessageWorkflow(Guid itemId, Type itemType, string providerName, string operationName, bool isCheckedOut, Dictionary<string, string> contextBag)
        {
            var manager = (ILifecycleManager)ManagerBase.GetMappedManager(itemType, providerName);
            var item = (ILifecycleDataItem)manager.GetItem(itemType, itemId);
            string culture;
            var cultureInfo = contextBag != null && contextBag.TryGetValue(LanguageKey, out culture) ? CultureInfo.GetCultureInfo(culture) : null;

            switch (operationName)
            {
                case "Publish":
                    (manager.Lifecycle.GetMaster(item) as IApprovalWorkflowItem)?.SetWorkflowStatus(manager.Provider.ApplicationName, "Published", cultureInfo);
                    manager.Lifecycle.Publish(item, cultureInfo);
                    break;
                case "Unpublish":
                    manager.Lifecycle.Unpublish(item, cultureInfo);
                    (manager.Lifecycle.GetMaster(item) as IApprovalWorkflowItem)?.SetWorkflowStatus(manager.Provider.ApplicationName, "Unpublished", cultureInfo);
                    break;
                default:
                    throw new NotSupportedException(string.Format("The workflow operation '{0}' is not supported.", operationName));
            }

            manager.SaveChanges();
            return operationName;
        }
    }
}
