// Stand-in for Sitefinity CMS (the host program): SimpleView, SimpleScriptView and GenericContainer,
// the base classes of template-driven backend widgets.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Sitefinity.Modules.Pages;

namespace Telerik.Sitefinity.Web.UI
{
    /// <summary>
    /// A control that loads its layout template from <see cref="LayoutTemplatePath"/> into a <see cref="GenericContainer"/>.
    /// </summary>
    public abstract class SimpleView : CompositeControl
    {
        private GenericContainer container;

        /// <summary>
        /// Gets or sets the virtual path of the layout template.
        /// </summary>
        public virtual string LayoutTemplatePath { get; set; }

        /// <summary>
        /// Gets the name of the embedded layout template.
        /// </summary>
        protected abstract string LayoutTemplateName { get; }

        /// <summary>
        /// Gets the container that holds the instantiated layout template.
        /// </summary>
        protected virtual GenericContainer Container
        {
            get
            {
                this.EnsureChildControls();
                return this.container;
            }
        }

        /// <summary>
        /// Renders the control as a div.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        /// <summary>
        /// Finds the controls of the layout template that the view uses.
        /// </summary>
        /// <param name="container">The container.</param>
        protected abstract void InitializeControls(GenericContainer container);

        /// <summary>
        /// Loads the layout template into a new container and initializes the controls.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.EnsureID();

            this.Controls.Clear();
            this.container = new GenericContainer();
            this.Page.LoadTemplate(this.LayoutTemplatePath).InstantiateIn(this.container);
            this.Controls.Add(this.container);
            this.InitializeControls(this.container);
        }
    }

    /// <summary>
    /// A <see cref="SimpleView"/> with client-side behaviour, registered with the page's ScriptManager.
    /// </summary>
    public abstract class SimpleScriptView : SimpleView, IScriptControl
    {
        /// <summary>
        /// Gets the script descriptors of the control.
        /// </summary>
        public abstract IEnumerable<ScriptDescriptor> GetScriptDescriptors();

        /// <summary>
        /// Gets the script references of the control.
        /// </summary>
        public abstract IEnumerable<ScriptReference> GetScriptReferences();

        /// <summary>
        /// Gets the Sitefinity core scripts the control needs.
        /// </summary>
        protected virtual ScriptRef GetRequiredCoreScripts()
        {
            return ScriptRef.MicrosoftAjax;
        }

        /// <summary>
        /// Registers the control with the page's ScriptManager.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ScriptManager.GetCurrent(this.Page).RegisterScriptControl(this);
        }

        /// <summary>
        /// Renders the control and its script descriptors.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            ScriptManager.GetCurrent(this.Page).RegisterScriptDescriptors(this);
        }
    }

    /// <summary>
    /// The container of a layout template's controls.
    /// </summary>
    public class GenericContainer : Control, INamingContainer
    {
        /// <summary>
        /// Finds a control of the template by its id.
        /// </summary>
        /// <param name="id">The control id.</param>
        /// <param name="required">Whether a missing control is an error.</param>
        public T GetControl<T>(string id, bool required) where T : class
        {
            var control = GenericContainer.Find(this, id) as T;
            if (control == null && required)
            {
                throw new InvalidOperationException(String.Format("The layout template has no required control '{0}' of type {1}.", id, typeof(T).FullName));
            }

            return control;
        }

        // Searches the template's controls, the template control itself included, but not inside other views.
        private static Control Find(Control parent, string id)
        {
            foreach (Control child in parent.Controls)
            {
                if (child.ID == id)
                {
                    return child;
                }

                var found = child is SimpleView ? null : GenericContainer.Find(child, id);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
