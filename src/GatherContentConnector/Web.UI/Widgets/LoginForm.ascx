<%@ Control Language="C#" LinePragmas="false" %>
<div class="gcScreen gcLoginScreen">
    <h2>GatherContent credentials</h2>
    <table>
        <tr><td>User (e-mail)</td><td><asp:TextBox ID="txtUser" runat="server" Columns="40" /></td></tr>
        <tr><td>API key</td><td><asp:TextBox ID="txtApiKey" runat="server" Columns="40" /></td></tr>
    </table>
    <input type="button" class="gcSave" value="Save" />
    <div class="gcMessage"></div>
    <asp:HiddenField ID="hdnServicePath" runat="server" />
</div>
