// Stand-in for Sitefinity Feather (the MVC front-end of Sitefinity CMS): the content block widget's controller.
using System.Web.Mvc;

namespace Telerik.Sitefinity.Frontend.ContentBlock.Mvc.Controllers
{
    /// <summary>
    /// The controller of the Feather content block widget.
    /// </summary>
    public class ContentBlockController : Controller
    {
        /// <summary>
        /// Gets or sets the HTML content.
        /// </summary>
        public new string Content { get; set; }
    }
}
