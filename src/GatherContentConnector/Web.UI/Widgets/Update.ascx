<%@ Control Language="C#" LinePragmas="false" %>
<div class="gcScreen gcUpdateScreen">
    <h2>Update imported items</h2>
    <table class="gcItems">
        <thead><tr><th></th><th>Item</th><th>Status</th><th>Updated</th><th>Mapping</th></tr></thead>
        <tbody></tbody>
    </table>
    <input type="button" class="gcPrev" value="&lt;" /> <span class="gcPage"></span> <input type="button" class="gcNext" value="&gt;" />
    <select class="gcTake"><option>10</option><option>25</option><option>50</option></select>
    <input type="button" class="gcUpdate" value="Update" />
    <div class="gcMessage"></div>
    <asp:HiddenField ID="hdnServicePath" runat="server" />
</div>
