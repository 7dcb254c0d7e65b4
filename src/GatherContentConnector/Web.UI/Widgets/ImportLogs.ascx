<%@ Control Language="C#" LinePragmas="false" %>
<div class="gcScreen gcLogsScreen">
    <h2>Import logs</h2>
    <table class="gcImports">
        <thead><tr><th>Date</th><th>Account</th><th>Project</th><th>Mapping</th><th>Result</th><th></th></tr></thead>
        <tbody></tbody>
    </table>
    <input type="button" class="gcPrev" value="&lt;" /> <span class="gcPage"></span> <input type="button" class="gcNext" value="&gt;" />
    <select class="gcTake"><option>10</option><option>25</option><option>50</option></select>
    <div class="gcMessage"></div>
    <div class="gcDetails" style="display: none">
        <h3>Items of the import</h3>
        <table class="gcLogItems">
            <thead><tr><th>Title</th><th>GatherContent id</th><th>Template</th><th>Mapping</th><th>Sitefinity type</th><th>Sitefinity id</th><th></th><th>Result</th><th>Error</th></tr></thead>
            <tbody></tbody>
        </table>
    </div>
    <asp:HiddenField ID="hdnServicePath" runat="server" />
</div>
