/*
 * Builds the credentials form, filling the user and API key boxes from the stored GatherContent
 * configuration and putting the REST service root in a hidden field. The values are read on each
 * initialization, so the form shows whatever is saved in configuration when the page is built.
 */
using GatherContentConnector.Configuration;
using System;
using System.Web.UI.WebControls;
using Telerik.Sitefinity.Web.UI;

namespace GatherContentConnector.Web.UI.Widgets
{
    public class LoginForm : SimpleView
    {
        private readonly string layoutTemplatePath =
           String.Format("{0}GatherContentConnector.Web.UI.Widgets.LoginForm.ascx", GatherContentModule.ModuleVirtualPath);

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

        /// <summary>
        /// Both text boxes are required controls of the template, found by id.
        /// </summary>
        protected virtual TextBox UserTextBox
        {
            get
            {
                return this.Container.GetControl<TextBox>("txtUser", true);
            }
        }

        protected virtual TextBox ApiKeyTextBox
        {
            get
            {
                return this.Container.GetControl<TextBox>("txtApiKey", true);
            }
        }

        protected virtual HiddenField HdnServicePath
        {
            get
            {
                return this.Container.GetControl<HiddenField>("hdnServicePath", true);
            }
        }

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        /// <param name="container">The container.</param>
        protected override void InitializeControls(GenericContainer container)
        {
            // This is the same configuration section the main widget checks to decide whether the
            // credentials page opens first.
            var gcConfig = Telerik.Sitefinity.Configuration.Config.Get<GatherContentConfig>();

            this.UserTextBox.Text = gcConfig.GatherContentUser;

            // The stored API key is placed in the box, so it becomes part of the rendered form.
            this.ApiKeyTextBox.Text = gcConfig.GatherContentApiKey;

            this.HdnServicePath.Value = "/restapi/gathercontent/";
        }
    }
}
