// Stand-in for Telerik UI for ASP.NET AJAX (shipped with Sitefinity): RadMultiPage and RadPageView, a set of
// views of which one is shown, with a small client component so that client scripts can switch the view.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>
    /// A container of <see cref="RadPageView"/> controls that shows the selected one.
    /// </summary>
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class RadMultiPage : WebControl, IScriptControl
    {
        private const string ClientType =
            "Type.registerNamespace('Telerik.Web.UI');" +
            "if(!Telerik.Web.UI.RadMultiPage){" +
            "Telerik.Web.UI.RadMultiPage=function(e){Telerik.Web.UI.RadMultiPage.initializeBase(this,[e]);this._selectedIndex=0;};" +
            "Telerik.Web.UI.RadMultiPage.prototype={" +
            "get_pageViews:function(){var r=[],c=this.get_element().childNodes;for(var i=0;i<c.length;i++){if(c[i].nodeType===1){r.push(c[i]);}}return r;}," +
            "get_selectedIndex:function(){return this._selectedIndex;}," +
            "set_selectedIndex:function(v){this._selectedIndex=v;var p=this.get_pageViews();for(var i=0;i<p.length;i++){p[i].style.display=i===v?'':'none';}}};" +
            "Telerik.Web.UI.RadMultiPage.registerClass('Telerik.Web.UI.RadMultiPage',Sys.UI.Control);}";

        /// <summary>
        /// Gets or sets the index of the page view shown.
        /// </summary>
        public int SelectedIndex { get; set; }

        /// <summary>
        /// Gets the page views.
        /// </summary>
        public IList<RadPageView> PageViews
        {
            get { return this.Controls.OfType<RadPageView>().ToList(); }
        }

        /// <summary>
        /// Renders the control as a div.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        /// <summary>
        /// Gets the client component of the control.
        /// </summary>
        public IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            var descriptor = new ScriptControlDescriptor(typeof(RadMultiPage).FullName, this.ClientID);
            descriptor.AddProperty("selectedIndex", this.SelectedIndex);
            return new ScriptDescriptor[] { descriptor };
        }

        /// <summary>
        /// Gets the script references of the control: none, its client type is written inline.
        /// </summary>
        public IEnumerable<ScriptReference> GetScriptReferences()
        {
            return new ScriptReference[0];
        }

        /// <summary>
        /// Registers the control and its client type with the page's ScriptManager.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            this.EnsureID();

            ScriptManager.GetCurrent(this.Page).RegisterScriptControl(this);
            ScriptManager.RegisterStartupScript(this, typeof(RadMultiPage), "RadMultiPage", RadMultiPage.ClientType, true);
        }

        /// <summary>
        /// Renders the page views, hiding all but the selected one, and the script descriptors.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            var pageViews = this.PageViews;
            for (var i = 0; i < pageViews.Count; i++)
            {
                if (i != this.SelectedIndex)
                {
                    pageViews[i].Style[HtmlTextWriterStyle.Display] = "none";
                }
            }

            base.Render(writer);
            ScriptManager.GetCurrent(this.Page).RegisterScriptDescriptors(this);
        }
    }

    /// <summary>
    /// One view of a <see cref="RadMultiPage"/>.
    /// </summary>
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class RadPageView : WebControl
    {
        /// <summary>
        /// Renders the control as a div.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }
    }
}
