<%@ Control Language="C#" LinePragmas="false" %>
<div class="gcScreen gcMappingsScreen">
    <h2>Mappings</h2>
    <input type="button" class="gcNew" value="New mapping" />
    <table class="gcList">
        <thead><tr><th>Name</th><th>Content type</th><th>Project</th><th>Template</th><th>Language</th><th>Last modified</th><th></th><th></th><th></th></tr></thead>
        <tbody></tbody>
    </table>
    <div class="gcMessage"></div>
    <div class="gcEditor" style="display: none">
        <h3>Mapping</h3>
        <table>
            <tr><td>Name</td><td><input type="text" class="gcName" /></td></tr>
            <tr><td>GatherContent account</td><td><select class="gcAccount"></select></td></tr>
            <tr><td>GatherContent project</td><td><select class="gcProject"></select></td></tr>
            <tr><td>GatherContent template</td><td><select class="gcTemplate"></select></td></tr>
            <tr><td>Sitefinity content type</td><td><select class="gcType"></select></td></tr>
            <tr><td>Provider</td><td><select class="gcProvider"></select></td></tr>
            <tr class="gcParentRow"><td>Parent</td><td><select class="gcParent"></select></td></tr>
            <tr><td>Language</td><td><select id="ddlLanguagesForThisSite" runat="server"></select></td></tr>
        </table>
        <h4>Fields</h4>
        <table class="gcFields">
            <thead><tr><th>Tab</th><th>GatherContent field</th><th>Type</th><th>Sitefinity field</th></tr></thead>
            <tbody></tbody>
        </table>
        <h4>Statuses</h4>
        <table class="gcStatuses">
            <thead><tr><th>GatherContent status</th><th>Sitefinity status</th></tr></thead>
            <tbody></tbody>
        </table>
        <input type="button" class="gcSave" value="Save mapping" />
        <input type="button" class="gcCancel" value="Cancel" />
    </div>
    <asp:HiddenField ID="hdnServicePath" runat="server" />
</div>
