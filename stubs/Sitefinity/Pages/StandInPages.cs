// Stand-in for Sitefinity CMS (the host program): the built-in pages data made at start (front-end root node, page templates).
using System;
using Telerik.Sitefinity.Abstractions;
using Telerik.Sitefinity.Data;
using Telerik.Sitefinity.Pages.Model;
using Telerik.Sitefinity.Web.UI;

namespace Telerik.Sitefinity.Modules.Pages
{
    /// <summary>
    /// Registers the page manager and creates the front-end root node and the page templates.
    /// </summary>
    internal static class StandInPages
    {
        private const string TemplatePlaceHolder = "Contentplaceholder1";

        private const string WebFormsLayout =
            @"<div runat=""server"" class=""sf_cols"">" +
            @"<div runat=""server"" class=""sf_colsOut sf_2cols_1_50"" data-placeholder-label=""Left column""><div runat=""server"" class=""sf_colsIn sf_2cols_1in_50""></div></div>" +
            @"<div runat=""server"" class=""sf_colsOut sf_2cols_2_50"" data-placeholder-label=""Right column""><div runat=""server"" class=""sf_colsIn sf_2cols_2in_50""></div></div>" +
            @"</div>";

        private const string FeatherGrid =
            @"<div class=""row"" data-sf-element=""Row"">" +
            @"<div runat=""server"" class=""sf_colsIn col-md-8"" data-sf-element=""Column 1"" data-placeholder-label=""Main content""></div>" +
            @"<div runat=""server"" class=""sf_colsIn col-md-4"" data-sf-element=""Column 2"" data-placeholder-label=""Sidebar""></div>" +
            @"</div>";

        // Feather's grid control lives in an assembly of its own, loaded when a grid is first instantiated.
        private const string FeatherGridControlType = "Telerik.Sitefinity.Frontend.GridSystem.GridControl, Telerik.Sitefinity.Frontend.ContentBlock";

        /// <summary>
        /// Maps the pages model types to the page manager, creates the front-end root node
        /// (id <see cref="SiteInitializer.CurrentFrontendRootNodeId"/>), a Web Forms and a Feather page template.
        /// </summary>
        internal static void Initialize()
        {
            ManagerBase.RegisterMappedManager(t => t != null && t.Namespace == typeof(PageNode).Namespace, p => PageManager.GetManager(p));

            var manager = PageManager.GetManager();
            var root = manager.Provider.CreateNode(SiteInitializer.CurrentFrontendRootNodeId, NodeType.Group);
            root.RootNodeId = root.Id;
            root.Name = "Pages";
            root.Title = "Pages";
            root.UrlName = "pages";

            var webForms = manager.CreateTemplate("Two columns (Web Forms)", PageTemplateFramework.Hybrid);
            webForms.Controls.Add(manager.CreateControl<TemplateControl>(new LayoutControl { ID = "T001", Layout = WebFormsLayout }, TemplatePlaceHolder));

            // Feather's grid control is a layout control: recorded as one, then typed as the grid.
            var feather = manager.CreateTemplate("Two columns (Feather)", PageTemplateFramework.Mvc);
            var grid = manager.CreateControl<TemplateControl>(new LayoutControl { ID = "T002", Layout = FeatherGrid }, TemplatePlaceHolder);
            grid.ObjectType = FeatherGridControlType;
            feather.Controls.Add(grid);

            manager.SaveChanges();
        }
    }
}
