/*
 * Builds the connector's admin screen, a tabbed RadMultiPage whose buttons, wrappers and page
 * control are handed to a client-side component along with the current site id and the REST
 * service path. When the template's controls are initialized, the stored GatherContent user and
 * API key decide which page view opens first and how the tab buttons are styled. The server sends
 * only this starting state and the element ids. The six embedded scripts, loaded together with the
 * Kendo bundles, run the screen in the browser from there.
 */
using GatherContentConnector.Configuration;
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Sitefinity.Modules.Pages;
using Telerik.Sitefinity.Web.UI;
using Telerik.Web.UI;

namespace GatherContentConnector.Web.UI.Widgets
{
    public class GatherContentConnectorWidget : SimpleScriptView
    {
        /// <summary>
        /// Set by InitializeCredentials and read only there; true when both a user and an API key
        /// are stored.
        /// </summary>
        private bool validCredentials = false;

        private readonly string layoutTemplatePath =
            String.Format("{0}GatherContentConnector.Web.UI.Widgets.GatherContentConnectorWidget.ascx", GatherContentModule.ModuleVirtualPath);
        /// <summary>
        /// Manifest names of embedded script resources, resolved against this assembly in
        /// GetScriptReferences.
        /// </summary>
        private readonly string scriptPath = "GatherContentConnector.Web.UI.Scripts.gatherContentConnector.js";
        private readonly string importWidgetScriptPath = "GatherContentConnector.Web.UI.Scripts.Import.js";
        private readonly string mappingWidgetScriptPath = "GatherContentConnector.Web.UI.Scripts.Mappings.js";
        private readonly string updateWidgetScriptPath = "GatherContentConnector.Web.UI.Scripts.Update.js";
        private readonly string importLogsWidgetScriptPath = "GatherContentConnector.Web.UI.Scripts.ImportLogs.js";
        private readonly string loginFormWidgetScriptPath = "GatherContentConnector.Web.UI.Scripts.LoginForm.js";

        /// <summary>
        /// The getter returns the path fixed at construction, while a set value is passed on to the
        /// base class.
        /// </summary>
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
            // Returning null leaves the template to be found through LayoutTemplatePath.
            get { return null; }
        }

        /// <summary>
        /// Each control accessor looks its control up by id in the template's container, with true
        /// marking it as a required control.
        /// </summary>
        protected virtual RadMultiPage MultiPageControl
        {
            get
            {
                return this.Container.GetControl<RadMultiPage>("mpControl", true);
            }
        }

        protected virtual LinkButton BtnCredentials
        {
            get
            {
                return this.Container.GetControl<LinkButton>("btnCredentials", true);
            }
        }

        protected virtual LinkButton BtnMappings
        {
            get
            {
                return this.Container.GetControl<LinkButton>("btnMappings", true);
            }
        }

        protected virtual LinkButton BtnImport
        {
            get
            {
                return this.Container.GetControl<LinkButton>("btnImport", true);
            }
        }

        protected virtual LinkButton BtnUpdate
        {
            get
            {
                return this.Container.GetControl<LinkButton>("btnUpdate", true);
            }
        }

        protected virtual LinkButton BtnLogs
        {
            get
            {
                return this.Container.GetControl<LinkButton>("btnLogs", true);
            }
        }

        protected virtual System.Web.UI.HtmlControls.HtmlGenericControl ImportWrapper
        {
            get
            {
                return this.Container.GetControl<System.Web.UI.HtmlControls.HtmlGenericControl>("importWrapper", true);
            }
        }

        protected virtual System.Web.UI.HtmlControls.HtmlGenericControl ImportStatusWrapper
        {
            get
            {
                return this.Container.GetControl<System.Web.UI.HtmlControls.HtmlGenericControl>("importStatusWrapper", true);
            }
        }

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        /// <param name="container">The container.</param>
        protected override void InitializeControls(GenericContainer container)
        {
            // Runs once the template has been instantiated, so the accessors can find their
            // controls.
            this.InitializeCredentials();
        }

        /// <summary>
        /// The client component's type name is this class's full name, and it is attached to this
        /// control's ClientID.
        /// </summary>
        public override IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            var descriptors = new List<ScriptDescriptor>();
            var descriptor =
              new ScriptControlDescriptor(
                typeof(GatherContentConnectorWidget).FullName, this.ClientID);

            // Element properties carry DOM element ids, so the client script gets the rendered
            // buttons and wrappers by their generated ClientIDs.
            descriptor.AddElementProperty("btnCredentials", this.BtnCredentials.ClientID);
            descriptor.AddElementProperty("btnMappings", this.BtnMappings.ClientID);
            descriptor.AddElementProperty("btnImport", this.BtnImport.ClientID);
            descriptor.AddElementProperty("importWrapper", this.ImportWrapper.ClientID);
            descriptor.AddElementProperty("importStatusWrapper", this.ImportStatusWrapper.ClientID);
            descriptor.AddElementProperty("btnLogs", this.BtnLogs.ClientID);
            descriptor.AddElementProperty("btnUpdate", this.BtnUpdate.ClientID);
            
            // Passed as a component property rather than an element, because RadMultiPage has its
            // own client-side component object.
            descriptor.AddComponentProperty("mpControl", this.MultiPageControl.ClientID);
            // Id of the site the admin screen is opened under.
            descriptor.AddProperty("currentSite", Telerik.Sitefinity.Services.SystemManager.CurrentContext.CurrentSite.Id);
            // Same service root that the child views write into their hidden fields.
            descriptor.AddProperty("servicePath", "/restapi/gathercontent/");
            descriptors.Add(descriptor);
            return descriptors.ToArray();
        }

        public override IEnumerable<ScriptReference> GetScriptReferences()
        {
            // The full assembly name tells the script manager which assembly holds the embedded
            // resources.
            var assemblyInfo = typeof(GatherContentConnectorWidget).Assembly.FullName;
            var scripts = new List<ScriptReference>();
            var mainScript = new ScriptReference(this.scriptPath, assemblyInfo);
            var importScript = new ScriptReference(this.importWidgetScriptPath, assemblyInfo);
            var mappingsScript = new ScriptReference(this.mappingWidgetScriptPath, assemblyInfo);
            var updateScript = new ScriptReference(this.updateWidgetScriptPath, assemblyInfo);
            var importLogsScript = new ScriptReference(this.importLogsWidgetScriptPath, assemblyInfo);
            var loginFormScript = new ScriptReference(this.loginFormWidgetScriptPath, assemblyInfo);


            // References are returned in this order, main script first.
            scripts.Add(mainScript);
            scripts.Add(importScript);
            scripts.Add(mappingsScript);
            scripts.Add(updateScript);
            scripts.Add(importLogsScript);
            scripts.Add(loginFormScript);
            return scripts;
        }

        /// <summary>
        /// Gets the required core scripts.
        /// </summary>
        /// <returns>The required core scripts.</returns>
        protected override Telerik.Sitefinity.Modules.Pages.ScriptRef GetRequiredCoreScripts()
        {
            // ScriptRef is a flags value, so OR-ing adds both Kendo bundles to whatever the base
            // class already requires.
            return base.GetRequiredCoreScripts() | ScriptRef.KendoAll | ScriptRef.KendoWeb;
        }

        private void InitializeCredentials()
        {
            var gcConfig = Telerik.Sitefinity.Configuration.Config.Get<GatherContentConfig>();
            // Both values need non-whitespace text. For example, a user of "a" with a key of "  "
            // gives false, and the credentials page opens.
            this.validCredentials = !(string.IsNullOrWhiteSpace(gcConfig.GatherContentUser) || string.IsNullOrWhiteSpace(gcConfig.GatherContentApiKey));

            if (this.validCredentials)
            {
                // With credentials stored, the page view at index 2 opens first.
                MultiPageControl.SelectedIndex = 2;
            }
            else
            {
                MultiPageControl.SelectedIndex = 0;
                // Without credentials, page view 0 and the credentials button both get sfSel, so
                // the visible page and the highlighted tab match.
                MultiPageControl.PageViews[0].CssClass = "sfSel";
                BtnCredentials.CssClass = BtnCredentials.CssClass + " sfSel";
                // Assigning here replaces the button's whole class list instead of appending to
                // it.
                BtnImport.CssClass = "btnImport"; // User cannot import without API Key / Mappings
            }
        }
    }
}
