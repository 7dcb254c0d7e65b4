// Stand-in for Sitefinity Feather (the MVC front-end of Sitefinity CMS): the grid layout control of MVC page templates.
using Telerik.Sitefinity.Web.UI;

namespace Telerik.Sitefinity.Frontend.GridSystem
{
    /// <summary>
    /// A Feather grid: a layout whose column containers carry <c>data-placeholder-label</c>s, each a placeholder.
    /// </summary>
    public class GridControl : LayoutControl
    {
    }
}
