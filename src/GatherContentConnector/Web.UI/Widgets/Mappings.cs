/*
 * Prepares the mappings view: it sets the REST service root in a hidden field and fills a language
 * dropdown with the public content cultures of the current site.
 */
using System;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Sitefinity.Configuration.Web;
using Telerik.Sitefinity.Web.UI;

namespace GatherContentConnector.Web.UI.Widgets
{
    public class Mappings : SimpleView
    {
        private readonly string layoutTemplatePath =
           String.Format("{0}GatherContentConnector.Web.UI.Widgets.Mappings.ascx", GatherContentModule.ModuleVirtualPath);

        public override string LayoutTemplatePath
        {
            get
            {
                return this.layoutTemplatePath;
            }
            set
            {
                base.LayoutTemplatePath = value;
            }
        }

        /// <summary>
        /// Gets the name of the layout template.
        /// </summary>
        /// <value>The name of the layout template.</value>
        protected override string LayoutTemplateName
        {
            get { return null; }
        }

        protected virtual HiddenField HdnServicePath
        {
            get
            {
                return this.Container.GetControl<HiddenField>("hdnServicePath", true);
            }
        }

        /// <summary>
        /// A required HtmlSelect from the template, filled by data binding in InitializeControls.
        /// </summary>
        protected virtual HtmlSelect LanguagesForThisSiteDropdown
        {
            get
            {
                return this.Container.GetControl<HtmlSelect>("ddlLanguagesForThisSite", true);
            }
        }

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        /// <param name="container">The container.</param>
        protected override void InitializeControls(GenericContainer container)
        {
            this.HdnServicePath.Value = "/restapi/gathercontent/";

            // Language Selector
            var currentSite = Telerik.Sitefinity.Services.SystemManager.CurrentContext.CurrentSite;

            // One CultureViewModel for each public content culture; a site with no public cultures
            // binds an empty list. Each option shows DisplayName and submits Culture, so the model
            // needs properties with exactly those names.
            LanguagesForThisSiteDropdown.DataSource = currentSite.PublicContentCultures.Select(culture => new CultureViewModel(culture));
            LanguagesForThisSiteDropdown.DataTextField = "DisplayName";
            LanguagesForThisSiteDropdown.DataValueField = "Culture";
            // DataBind runs last, after the source and field names are set, and builds the options
            // from them.
            LanguagesForThisSiteDropdown.DataBind();
        }
    }
}
