<%@ Page Language="C#" %>
<%@ Import Namespace="GatherContentConnector" %>
<%@ Import Namespace="Telerik.Sitefinity.Modules.Pages" %>
<%@ Import Namespace="Telerik.Sitefinity.Services" %>
<script runat="server">
    // Sitefinity's backend page of the module: the page node that the module installed as its landing page,
    // with the controls of its page data.
    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        var manager = PageManager.GetManager();
        var node = manager.GetPageNode(SystemManager.GetModule(GatherContentModule.ModuleName).LandingPageId);
        this.Title = node.Title;
        foreach (var control in node.GetPageData().Controls)
        {
            this.content.Controls.Add(manager.LoadControl(control));
        }
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form runat="server">
        <asp:ScriptManager runat="server" />
        <asp:PlaceHolder ID="content" runat="server" />
    </form>
</body>
</html>
