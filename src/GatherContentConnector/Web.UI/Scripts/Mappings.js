// The mappings screen: lists the site's mappings, deletes them, and creates or edits one (GatherContent account,
// project and template, Sitefinity type, provider, parent and language, a field for each GatherContent field and
// a workflow status for each GatherContent status).
Type.registerNamespace('GatherContentConnector.Web.UI.Widgets');

(function (W) {
    var sitefinityStatuses = ['Draft', 'Published', 'Unpublished'];
    var emptyGuid = '00000000-0000-0000-0000-000000000000';

    W.Mappings = function (element) {
        W.Mappings.initializeBase(this, [element]);
    };

    W.Mappings.prototype = {
        setup: function () {
            this.on('gcNew', 'click', function () { this.edit(null); });
            this.on('gcCancel', 'click', function () { this.el('gcEditor').style.display = 'none'; });
            this.on('gcSave', 'click', this.save);
            this.on('gcAccount', 'change', this.loadProjects);
            this.on('gcProject', 'change', this.projectChanged);
            this.on('gcTemplate', 'change', this.loadTemplate);
            this.on('gcType', 'change', this.typeChanged);
            this.on('gcProvider', 'change', this.loadParents);
        },

        refresh: function () {
            this.call('GET', 'mappings', { SitefinitySiteId: this.site() }, function (result) {
                var table = this.el('gcList'), self = this;
                W.clear(table);
                result.Items.forEach(function (mapping) {
                    var item = mapping.Item || {};
                    W.row(table, [mapping.Name, item.TypeFriendlyName, item.ProjectName, item.TemplateName, item.Language, item.LastModified,
                        item.Exception || '',
                        W.button('Edit', function () { self.open(item.Id); }),
                        W.button('Delete', function () { self.remove(item.Id, mapping.Name); })]);
                });
                if (!result.Items.length) {
                    W.row(table, ['No mappings yet.']);
                }
            });
        },

        open: function (id) {
            this.call('GET', 'mappings', { MappingId: id }, function (result) {
                this.edit(result.Items[0].Item);
            });
        },

        remove: function (id, name) {
            if (window.confirm('Delete the mapping ' + name + '?')) {
                this.call('DELETE', 'mappings/' + encodeURIComponent(id), null, function () {
                    this.message('Mapping ' + name + ' deleted.', false);
                    this.refresh();
                });
            }
        },

        // Opens the editor for a mapping (null: a new one) and loads its choices.
        edit: function (mapping) {
            this._mapping = mapping;
            this._template = null;
            this.message('', false);
            this.el('gcEditor').style.display = '';
            this.el('gcName').value = mapping ? mapping.Name : '';
            if (mapping) {
                this.el('ddlLanguagesForThisSite').value = mapping.Language;
            }
            W.clear(this.el('gcFields'));
            W.clear(this.el('gcStatuses'));
            this.loadAccounts();
            this.loadTypes();
        },

        selected: function (name) {
            return this._mapping ? this._mapping[name] : null;
        },

        loadAccounts: function () {
            this.call('GET', 'accounts', null, function (result) {
                this._accounts = result.Items;
                W.fill(this.el('gcAccount'), result.Items, function (a) { return a.id; }, function (a) { return a.name; }, '- account -', this.selected('AccountId'));
                this.loadProjects();
            });
        },

        loadProjects: function () {
            var account = this.el('gcAccount').value;
            W.fill(this.el('gcProject'), [], null, null, '- project -');
            W.fill(this.el('gcTemplate'), [], null, null, '- template -');
            if (account) {
                this.call('GET', 'projects/' + account, null, function (result) {
                    this._projects = result.Items;
                    W.fill(this.el('gcProject'), result.Items, function (p) { return p.id; }, function (p) { return p.name; }, '- project -', this.selected('ProjectId'));
                    this.projectChanged();
                });
            }
        },

        projectChanged: function () {
            var project = this.find(this._projects, 'id', this.el('gcProject').value);
            this.renderStatuses(project ? project.statuses || [] : []);
            W.fill(this.el('gcTemplate'), [], null, null, '- template -');
            if (project) {
                this.call('GET', 'templates/' + project.id, null, function (result) {
                    W.fill(this.el('gcTemplate'), result.Items, function (t) { return t.id; }, function (t) { return t.name; }, '- template -', this.selected('TemplateId'));
                    this.loadTemplate();
                });
            }
        },

        loadTemplate: function () {
            var project = this.el('gcProject').value, template = this.el('gcTemplate').value;
            this._template = null;
            this.renderFields();
            if (template) {
                this.call('GET', 'templates/' + project, { TemplateId: template }, function (result) {
                    this._template = result.Items[0];
                    this.renderFields();
                });
            }
        },

        loadTypes: function () {
            this.call('GET', 'types', { SitefinitySiteId: this.site() }, function (result) {
                this._types = result.Items;
                W.fill(this.el('gcType'), result.Items, function (t) { return t.FullTypeName; }, function (t) { return t.FriendlyName + (t.Category ? ' (' + t.Category + ')' : ''); },
                    '- content type -', this.selected('SitefinityType'));
                this.typeChanged();
            });
        },

        type: function () {
            return this.find(this._types, 'FullTypeName', this.el('gcType').value);
        },

        typeChanged: function () {
            var type = this.type();
            W.fill(this.el('gcProvider'), [], null, null);
            this.renderFields();
            this.loadParents();
            if (type) {
                this.call('GET', 'providers', { ContentType: type.FullTypeName, SitefinitySiteId: this.site() }, function (result) {
                    var chosen = this.selected('SitefinityProvider');
                    W.fill(this.el('gcProvider'), result.Items, function (p) { return p.Name; }, function (p) { return p.Title || p.Name; });
                    result.Items.forEach(function (p, i) {
                        if (chosen ? p.Name === chosen : p.IsDefault) {
                            this.el('gcProvider').selectedIndex = i;
                        }
                    }, this);
                    this.loadParents();
                });
            }
        },

        loadParents: function () {
            var type = this.type(), provider = this.el('gcProvider').value;
            this.el('gcParentRow').style.display = type && type.HasParent ? '' : 'none';
            W.fill(this.el('gcParent'), [], null, null, '- none -');
            if (type && type.HasParent && provider) {
                this.call('GET', 'parentItems', { Type: type.FullTypeName, Provider: provider, SitefinitySiteId: this.site() }, function (result) {
                    W.fill(this.el('gcParent'), result.Items, function (p) { return p.Id; }, function (p) { return p.Title; }, '- none -', this.selected('ParentId'));
                });
            }
        },

        // One row per GatherContent field with a choice of the type's Sitefinity fields.
        renderFields: function () {
            var table = this.el('gcFields'), type = this.type(), fields = this._mapping && this._mapping.Fields || {};
            W.clear(table);
            if (!this._template || !type) {
                return;
            }
            (this._template.config || []).forEach(function (tab) {
                (tab.elements || []).forEach(function (element) {
                    if (element.type === 'section') {
                        return;
                    }
                    var select = document.createElement('select'), current = fields[element.name];
                    W.fill(select, type.Fields, function (f) { return f.Identifier; }, function (f) { return f.FriendlyName + (f.Category ? ' (' + f.Category + ')' : ''); },
                        '- not imported -', current && current.SitefinityFields ? current.SitefinityFields[0] : null);
                    select.gcField = { GatherContentId: element.name, GatherContentFieldName: element.label, GatherContendFieldSectionName: tab.label };
                    W.row(table, [tab.label, element.label || element.name, element.type, select]);
                });
            });
        },

        // One row per GatherContent status with a choice of Sitefinity workflow status.
        renderStatuses: function (statuses) {
            var table = this.el('gcStatuses'), chosen = this._mapping && this._mapping.Statuses || {};
            W.clear(table);
            statuses.forEach(function (status) {
                var select = document.createElement('select'), current = chosen[status.id];
                W.fill(select, sitefinityStatuses, function (s) { return s; }, function (s) { return s; }, '- unchanged -', current ? current.SitefinityStatus : null);
                select.gcStatus = String(status.id);
                W.row(table, [status.name, select]);
            });
        },

        save: function () {
            var type = this.type(), account = this.find(this._accounts, 'id', this.el('gcAccount').value);
            var project = this.find(this._projects, 'id', this.el('gcProject').value), template = this._template;
            if (!this.el('gcName').value || !account || !project || !template || !type) {
                this.message('Choose a name, account, project, template and content type.', true);
                return;
            }
            var message = {
                Id: this._mapping ? this._mapping.Id : null,
                IsNewMapping: !this._mapping,
                Name: this.el('gcName').value,
                Account: { id: account.id, name: account.name },
                Project: { id: project.id, name: project.name },
                Template: { id: template.id, name: template.name },
                selectedSitefinityType: { FullTypeName: type.FullTypeName, FriendlyName: type.FriendlyName, AdditionalInformation: type.AdditionalInformation, HasParent: type.HasParent },
                SitefinityProvider: this.el('gcProvider').value,
                ParentId: type.HasParent && this.el('gcParent').value || emptyGuid,
                SitefinitySiteId: this.site(),
                Language: this.el('ddlLanguagesForThisSite').value,
                Fields: {},
                Statuses: {}
            };
            var selects = this.el('gcFields').getElementsByTagName('select');
            for (var i = 0; i < selects.length; i++) {
                if (selects[i].value) {
                    var field = selects[i].gcField;
                    message.Fields[field.GatherContentId] = Object.assign({ SitefinityFields: [selects[i].value] }, field);
                }
            }
            selects = this.el('gcStatuses').getElementsByTagName('select');
            for (i = 0; i < selects.length; i++) {
                if (selects[i].value) {
                    message.Statuses[selects[i].gcStatus] = { GatherContentStatus: selects[i].gcStatus, SitefinityStatus: selects[i].value };
                }
            }
            this.call('POST', 'mappings', message, function (result) {
                this.message('Mapping ' + message.Name + ' saved: ' + (result && result.Message || ''), false);
                this.el('gcEditor').style.display = 'none';
                this.refresh();
            });
        },

        find: function (items, key, value) {
            return (items || []).filter(function (item) { return String(item[key]) === String(value); })[0];
        }
    };

    W.Mappings.registerClass('GatherContentConnector.Web.UI.Widgets.Mappings', W.Screen);
    W.attach('gcMappingsScreen', W.Mappings);
})(GatherContentConnector.Web.UI.Widgets);

if (typeof (Sys) !== 'undefined') {
    Sys.Application.notifyScriptLoaded();
}
