<%@ Control Language="C#" LinePragmas="false" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="gc" Namespace="GatherContentConnector.Web.UI.Widgets" Assembly="GatherContentConnector" %>
<style>
    .gcTabs a { display: inline-block; padding: 4px 10px; border: 1px solid #999; text-decoration: none; }
    .gcTabs a.sfSel { background: #ddd; font-weight: bold; }
    .gcScreen table { border-collapse: collapse; }
    .gcScreen td, .gcScreen th { border: 1px solid #ccc; padding: 2px 6px; text-align: left; }
</style>
<h1>Connector for GatherContent</h1>
<div class="gcTabs">
    <asp:LinkButton ID="btnCredentials" runat="server" Text="Credentials" />
    <asp:LinkButton ID="btnMappings" runat="server" Text="Mappings" />
    <asp:LinkButton ID="btnImport" runat="server" Text="Import" />
    <asp:LinkButton ID="btnUpdate" runat="server" Text="Update" />
    <asp:LinkButton ID="btnLogs" runat="server" Text="Import logs" />
</div>
<div id="importWrapper" runat="server" style="display: none">Import status: <span id="importStatusWrapper" runat="server"></span></div>
<telerik:RadMultiPage ID="mpControl" runat="server">
    <telerik:RadPageView ID="pvCredentials" runat="server"><gc:LoginForm ID="loginForm" runat="server" /></telerik:RadPageView>
    <telerik:RadPageView ID="pvMappings" runat="server"><gc:Mappings ID="mappings" runat="server" /></telerik:RadPageView>
    <telerik:RadPageView ID="pvImport" runat="server"><gc:Import ID="import" runat="server" /></telerik:RadPageView>
    <telerik:RadPageView ID="pvUpdate" runat="server"><gc:Update ID="update" runat="server" /></telerik:RadPageView>
    <telerik:RadPageView ID="pvLogs" runat="server"><gc:ImportLogs ID="importLogs" runat="server" /></telerik:RadPageView>
</telerik:RadMultiPage>
