using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Telerik.Sitefinity.Mvc.Proxy;
using Telerik.Sitefinity.Pages.Model;

namespace GatherContentConnector.Impl.Importers
{
    /// <summary>
    /// Contains methods for creating Feather layouts and Content Blocks with Feather
    /// </summary>
    public class FeatherHelper
    {
        /// <summary>
        /// Resolves Feather template placeholders helps for controls creation
        /// </summary>
        /// <param name="gridControl">The grid control in which placeholders are resolved</param>
        /// <param name="items">Items to add to dictionary</param>
        public static void ResolveFeatherLayouts(dynamic gridControl, Dictionary<string, string> items)
        {
            // gridControl is dynamic, so Placeholders is resolved at run time. Every placeholder
            // must be an HtmlGenericControl, or the cast throws.
            var placeholders = gridControl.Placeholders;
            foreach (var item in placeholders)
            {
                // Dictionary.Add throws on a duplicate ID, including an ID already put in items by
                // an earlier grid.
                items.Add(item.ID, ((HtmlGenericControl)item).Attributes[Constants.LayoutLabelHtmlAttributeName]);
            }
        }

        /// <summary>
        /// Adds the feather content block.
        /// </summary>
        /// <param name="placeholder">The placeholder.</param>
        /// <param name="value">The value.</param>
        /// <param name="controlToAdd">The control to add.</param>
        /// <param name="pageManager">The page manager.</param>
        /// <returns></returns>
        public static PageDraftControl AddFeatherContentBlock(string placeholder, object value, PageDraftControl controlToAdd,
                                                            Telerik.Sitefinity.Modules.Pages.PageManager pageManager)
        {
            var proxy = new MvcControllerProxy();
            proxy.ControllerName = PageImporter.FEATHER_CONTENT_BLOCK_TYPE_NAME;
            // The value is turned into its string form as the block's HTML, so a null value throws
            // here.
            proxy.Settings = new ControllerSettings(InstantiateFeatherContentBlock(value.ToString()));
            return pageManager.CreateControl<PageDraftControl>(proxy, placeholder, false);
        }

        /// <summary>
        /// Instantiates Feather content block.
        /// </summary>
        /// <param name="html">The Content of the block.</param>
        /// <returns>Content Controller</returns>
        private static Controller InstantiateFeatherContentBlock(string html)
        {
            // The controller type is looked up among the assemblies already loaded in the app
            // domain. If that assembly is not loaded, the lookup yields null and this call throws.
            var controller = Activator.CreateInstance(
                                    AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(
                                    (Assembly assembly) => assembly.GetName().Name == PageImporter.FEATHER_CONTENT_BLOCK_ASSEMBLY_NAME).GetType(
                                    PageImporter.FEATHER_CONTENT_BLOCK_TYPE_NAME));
            // The HTML is written to the property named by the constant, so the controller type
            // must have a property of that name.
            controller.GetType().GetProperties().FirstOrDefault(
                (PropertyInfo prop) => prop.Name == PageImporter.FEATHER_CONTENT_BLOCK_HTML_PROPERTY_NAME)
                        .SetValue(controller, html);
            return (Controller)controller;
        }
    }
}
