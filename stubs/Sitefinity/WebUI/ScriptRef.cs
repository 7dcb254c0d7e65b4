// Stand-in for Sitefinity CMS (the host program): the core scripts a backend script control can ask for.
using System;

namespace Telerik.Sitefinity.Modules.Pages
{
    /// <summary>
    /// Core client scripts of the backend.
    /// </summary>
    [Flags]
    public enum ScriptRef
    {
        /// <summary>The ASP.NET AJAX client library.</summary>
        MicrosoftAjax = 1,

        /// <summary>Kendo UI, all parts.</summary>
        KendoAll = 2,

        /// <summary>Kendo UI web widgets.</summary>
        KendoWeb = 4
    }
}
