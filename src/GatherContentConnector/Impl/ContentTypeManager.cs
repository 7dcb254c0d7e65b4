/*
 * Builds the list of content types that can be imported. It draws them from every importer
 * registered in the connector configuration and keeps only those whose backing module exists and,
 * in multisite mode, is accessible to the current site. Each configuration mapping names an
 * importer type, which is resolved and created by reflection. That importer's types are then
 * checked one at a time. Page types skip the module check. Other types get a module name either
 * from the dynamic module builder or from a ModuleName property on their mapped manager.
 */
using GatherContentConnector.Configuration;
using GatherContentConnector.Interfaces;
using GatherContentConnector.Web.Services.Model;
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Web;
using Telerik.Sitefinity;
using Telerik.Sitefinity.Configuration;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.DynamicModules;
using Telerik.Sitefinity.DynamicModules.Builder;
using Telerik.Sitefinity.DynamicModules.Builder.Model;
using Telerik.Sitefinity.Model;
using Telerik.Sitefinity.Modules.Pages;
using Telerik.Sitefinity.Pages.Model;
using Telerik.Sitefinity.Services;
using Telerik.Sitefinity.Utilities.TypeConverters;

namespace GatherContentConnector.Impl
{
    public class ContentTypeManager
    {
        // Retrieves the available content types for importing.
        public static List<ContentTypeProxy> GetContentTypes(int skip = 0, int take = 0, string filter = "")
        {
            var contentTypes = new List<ContentTypeProxy>();
            var mappings = Config.Get<GatherContentConfig>().ImporterMappings.Values.ToList();
            mappings.ForEach(mapping =>
            {
                // A new importer instance is created for each mapping on every call. If the
                // resolved type does not implement IGCImporter, the cast throws and the whole call
                // fails.
                var types = ((IGCImporter)Activator.CreateInstance(TypeResolutionService.ResolveType(mapping.ImporterTypeName)))
                           .GetContentTypes();

                // This is where we check if the module is available on the current site.
                types.ToList().ForEach(type =>
                {
                    // Only the text before the first underscore is used as the CLR type name, so
                    // "A.B.Item_x" becomes "A.B.Item". A name made only of underscores leaves no
                    // entries, and First() throws.
                    var typeName = type.FullTypeName.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries).First();
                    var addType = true;

                    // We skip the check for pages because they don't have a module.
                    if (typeName != typeof(PageNode).FullName)
                    {
                        var mngr = ManagerBase.GetMappedManager(typeName);
                        var moduleName = string.Empty;

                        if (mngr is DynamicModuleManager)
                        {
                            // Type is a dynamic module.
                            var dynamicType = TypeResolutionService.ResolveType(typeName);
                            // Matches the resolved type to a builder definition by namespace and
                            // name. If nothing matches, moduleName stays empty and the type is
                            // dropped below.
                            var dynamicModuleType = ModuleBuilderManager.GetManager().Provider.GetDynamicModuleTypes().Where(dynType => dynType.TypeNamespace == dynamicType.Namespace && dynType.TypeName == dynamicType.Name).FirstOrDefault();

                            if (dynamicModuleType != null)
                            {
                                moduleName = dynamicModuleType.GetModuleName();
                            }
                        }
                        else
                        {
                            // Type is statically registered.
                            var moduleNameProperty = mngr.GetType().GetProperty("ModuleName");
                            // A manager with no ModuleName property leaves moduleName empty, which
                            // excludes the type.
                            if (moduleNameProperty != null)
                            {
                                // A non-string value becomes null through the as cast, which also
                                // excludes the type.
                                moduleName = moduleNameProperty.GetValue(mngr, null) as string;
                            }
                        }

                        // Check for a proper module name.
                        if (string.IsNullOrWhiteSpace(moduleName))
                        {
                            addType = false;
                        }
                        else
                        {
                            var currentModule = SystemManager.GetModule(moduleName);
                            // In single-site mode, the type is kept as long as the module exists.
                            if (currentModule == null || (SystemManager.CurrentContext.IsMultisiteMode && !SystemManager.CurrentContext.CurrentSite.IsModuleAccessible(currentModule)))
                            {
                                addType = false;
                            }
                        }
                    }

                    if (addType)
                    {
                        contentTypes.Add(type); 
                    }
                });
            });
            // Results follow the order of the configuration mappings, then each importer's own
            // order. Duplicate types from different importers are not merged.
            return contentTypes;
        }
    }
}
