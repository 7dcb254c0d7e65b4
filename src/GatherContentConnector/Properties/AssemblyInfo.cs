using System.Reflection;
using System.Web;
using System.Web.UI;
using GatherContentConnector;

[assembly: AssemblyVersion("1.4.0.0")]
[assembly: PreApplicationStartMethod(typeof(GatherContentModule), "PreApplicationStart")]

[assembly: WebResource("GatherContentConnector.Web.UI.Scripts.gatherContentConnector.js", "text/javascript")]
[assembly: WebResource("GatherContentConnector.Web.UI.Scripts.Import.js", "text/javascript")]
[assembly: WebResource("GatherContentConnector.Web.UI.Scripts.Mappings.js", "text/javascript")]
[assembly: WebResource("GatherContentConnector.Web.UI.Scripts.Update.js", "text/javascript")]
[assembly: WebResource("GatherContentConnector.Web.UI.Scripts.ImportLogs.js", "text/javascript")]
[assembly: WebResource("GatherContentConnector.Web.UI.Scripts.LoginForm.js", "text/javascript")]
