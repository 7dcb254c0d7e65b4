// Stand-in for Sitefinity CMS (the host program): the controls that pages and templates hold
// (layout control, content block, MVC controller proxy).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Telerik.Sitefinity.Utilities.TypeConverters;

namespace Telerik.Sitefinity.Web.UI
{
    /// <summary>
    /// A layout: HTML markup whose column containers (<c>class="sf_colsIn ..."</c>) are placeholders for other controls.
    /// </summary>
    public class LayoutControl : Control
    {
        private static readonly Regex ColumnTag = new Regex(@"<div\b[^>]*\bclass\s*=\s*[""'][^""']*\bsf_colsIn\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex LabelAttribute = new Regex(@"\bdata-placeholder-label\s*=\s*[""'](?<label>[^""']*)[""']", RegexOptions.IgnoreCase);

        /// <summary>
        /// Gets or sets the layout markup.
        /// </summary>
        public string Layout { get; set; }

        /// <summary>
        /// Gets the placeholders of the layout: one per column container, with id <c>{ID}_Col00</c>, <c>{ID}_Col01</c>, ...
        /// and the container's <c>data-placeholder-label</c> attribute.
        /// </summary>
        public IList<Control> Placeholders
        {
            get
            {
                var result = new List<Control>();
                // Layout is read only as markup in this stub, so a template path or embedded
                // template name matches no column and gives no placeholders, unlike Sitefinity,
                // which loads that template first.
                foreach (Match column in ColumnTag.Matches(this.Layout ?? string.Empty))
                {
                    var placeholder = new HtmlGenericControl("div") { ID = string.Format("{0}_Col{1:00}", this.ID, result.Count) };
                    var label = LabelAttribute.Match(column.Value);
                    if (label.Success)
                    {
                        placeholder.Attributes["data-placeholder-label"] = label.Groups["label"].Value;
                    }

                    result.Add(placeholder);
                }

                return result;
            }
        }
    }
}

namespace Telerik.Sitefinity.Modules.GenericContent.Web.UI
{
    /// <summary>
    /// A block of HTML content.
    /// </summary>
    public class ContentBlock : Control
    {
        /// <summary>
        /// Gets or sets the HTML.
        /// </summary>
        public string Html { get; set; }

        /// <summary>
        /// Writes the HTML.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write(this.Html);
        }
    }
}

namespace Telerik.Sitefinity.Mvc.Proxy
{
    /// <summary>
    /// Places an MVC controller (a Feather widget) on a page.
    /// </summary>
    public class MvcControllerProxy : Control
    {
        private ControllerSettings settings;

        /// <summary>
        /// Gets or sets the full name of the controller type.
        /// </summary>
        public string ControllerName { get; set; }

        /// <summary>
        /// Gets or sets the settings: the controller and its properties (made from <see cref="ControllerName"/> when not set).
        /// </summary>
        public ControllerSettings Settings
        {
            get
            {
                if (this.settings == null && !string.IsNullOrEmpty(this.ControllerName))
                {
                    this.settings = new ControllerSettings((Controller)Activator.CreateInstance(TypeResolutionService.ResolveType(this.ControllerName)));
                }

                return this.settings;
            }

            set
            {
                this.settings = value;
            }
        }
    }

    /// <summary>
    /// The settings of a proxied controller: the controller whose properties they are.
    /// </summary>
    public class ControllerSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControllerSettings"/> class.
        /// </summary>
        public ControllerSettings(Controller controller)
        {
            this.Controller = controller;
        }

        /// <summary>
        /// Gets the controller.
        /// </summary>
        public Controller Controller { get; private set; }
    }
}
