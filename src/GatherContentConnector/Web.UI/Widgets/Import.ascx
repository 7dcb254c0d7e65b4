<%@ Control Language="C#" LinePragmas="false" %>
<div class="gcScreen gcImportScreen">
    <h2>Import</h2>
    Account <select class="gcAccount"></select>
    Project <select class="gcProject"></select>
    <p>
        Title <input type="text" class="gcTitle" />
        <select class="gcStatus"></select>
        <select class="gcTemplate"></select>
        Sort <select class="gcSort"><option value="">-</option><option value="Item.Name">Name</option><option value="Item.UpdatedAt">Updated</option><option value="Item.CreatedAt">Created</option></select>
        <select class="gcSortDir"><option value="asc">ascending</option><option value="desc">descending</option></select>
        <select class="gcTake"><option>10</option><option>25</option><option>50</option></select>
        <input type="button" class="gcSearch" value="Search" />
    </p>
    <table class="gcItems">
        <thead><tr><th></th><th>Item</th><th>Status</th><th>Parent</th><th>Updated</th><th>Mapping</th></tr></thead>
        <tbody></tbody>
    </table>
    <input type="button" class="gcPrev" value="&lt;" /> <span class="gcPage"></span> <input type="button" class="gcNext" value="&gt;" />
    <p>
        <span class="gcChosen"></span>.
        GatherContent status after import <select class="gcNewStatus"></select>
        <label><input type="checkbox" class="gcHierarchy" /> Import the hierarchy (parents before children)</label>
        <input type="button" class="gcImport" value="Import" />
    </p>
    <div class="gcMessage"></div>
    <asp:HiddenField ID="hdnServicePath" runat="server" />
</div>
