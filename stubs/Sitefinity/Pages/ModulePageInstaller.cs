// Stand-in for Sitefinity CMS (the host program): the installer that modules use to create their backend pages.
using System;
using System.Web.UI;
using Telerik.Sitefinity.Fluent.Modules;
using Telerik.Sitefinity.Localization;
using Telerik.Sitefinity.Modules.Pages;
using Telerik.Sitefinity.Pages.Model;

namespace Telerik.Sitefinity.Abstractions
{
    /// <summary>
    /// The site initializer gives modules the installer of backend pages.
    /// </summary>
    public partial class SiteInitializer
    {
        /// <summary>
        /// Gets the installer of the module's backend pages.
        /// </summary>
        public ModuleInstaller Installer
        {
            get { return new ModuleInstaller(); }
        }
    }
}

namespace Telerik.Sitefinity.Fluent.Modules
{
    /// <summary>
    /// Installs backend pages of modules.
    /// </summary>
    public class ModuleInstaller
    {
        internal ModuleInstaller()
        {
        }

        /// <summary>
        /// Starts describing a backend page with the id and name; <see cref="ModulePageFacade.Done"/> creates it.
        /// </summary>
        public ModulePageFacade CreateModulePage(Guid pageId, string pageName)
        {
            return new ModulePageFacade(pageId, pageName);
        }
    }

    /// <summary>
    /// Describes a backend page: its place, template, localized texts and control.
    /// </summary>
    public class ModulePageFacade
    {
        private readonly Guid pageId;
        private readonly string pageName;
        private Guid parentId;
        private Guid templateId;
        private Func<string, string> localize = key => key;
        private string title;
        private string urlName;
        private string description;
        private Control control;
        private bool showInNavigation;

        internal ModulePageFacade(Guid pageId, string pageName)
        {
            this.pageId = pageId;
            this.pageName = this.title = this.urlName = pageName;
        }

        /// <summary>Places the page under the backend node with the id.</summary>
        public ModulePageFacade PlaceUnder(Guid parentNodeId)
        {
            this.parentId = parentNodeId;
            return this;
        }

        /// <summary>Sets the page template.</summary>
        public ModulePageFacade SetTemplate(Guid pageTemplateId)
        {
            this.templateId = pageTemplateId;
            return this;
        }

        /// <summary>Takes the localized texts from the resource class.</summary>
        public ModulePageFacade LocalizeUsing<TResource>() where TResource : Resource, new()
        {
            this.localize = key => Res.Get<TResource>(key);
            return this;
        }

        /// <summary>Sets the title from the resource entry with the key.</summary>
        public ModulePageFacade SetTitleLocalized(string key)
        {
            this.title = this.localize(key);
            return this;
        }

        /// <summary>Sets the URL name from the resource entry with the key.</summary>
        public ModulePageFacade SetUrlNameLocalized(string key)
        {
            this.urlName = this.localize(key);
            return this;
        }

        /// <summary>Sets the description from the resource entry with the key.</summary>
        public ModulePageFacade SetDescriptionLocalized(string key)
        {
            this.description = this.localize(key);
            return this;
        }

        /// <summary>Sets the control the page holds.</summary>
        public ModulePageFacade AddControl(Control pageControl)
        {
            this.control = pageControl;
            return this;
        }

        /// <summary>Shows the page in the backend navigation.</summary>
        public ModulePageFacade ShowInNavigation()
        {
            this.showInNavigation = true;
            return this;
        }

        /// <summary>
        /// Creates the backend page node (unless a node with its id exists) with published page data holding the control.
        /// </summary>
        public void Done()
        {
            var manager = PageManager.GetManager();
            if (manager.GetItemOrDefault(typeof(PageNode), this.pageId) != null)
            {
                return;
            }

            var node = manager.Provider.CreateNode(this.pageId, NodeType.Standard);
            node.ParentId = node.RootNodeId = this.parentId;
            node.Name = this.pageName;
            node.Title = this.title;
            node.UrlName = this.urlName;
            node.Description = this.description;
            node.ShowInNavigation = this.showInNavigation;

            var pageData = manager.CreatePageData();
            pageData.NavigationNode = node;
            pageData.TemplateId = this.templateId;
            if (this.control != null)
            {
                pageData.Controls.Add(manager.CreateControl<PageControl>(this.control, "Content", true));
            }

            pageData.Visible = true;
            manager.SaveChanges();
        }
    }
}
