// The import screen: lists the items of a mapped GatherContent project with filters, sort and paging, and imports
// the chosen items, each with one of its mappings.
Type.registerNamespace('GatherContentConnector.Web.UI.Widgets');

(function (W) {
    W.Import = function (element) {
        W.Import.initializeBase(this, [element]);
    };

    W.Import.prototype = {
        setup: function () {
            this._skip = 0;
            this._chosen = {};
            this.on('gcAccount', 'change', this.loadProjects);
            this.on('gcProject', 'change', this.projectChanged);
            this.on('gcSearch', 'click', function () { this._skip = 0; this.loadItems(); });
            this.on('gcPrev', 'click', function () { this._skip = Math.max(0, this._skip - this.take()); this.loadItems(); });
            this.on('gcNext', 'click', function () { this._skip += this.take(); this.loadItems(); });
            this.on('gcImport', 'click', this.importItems);
        },

        refresh: function () {
            this.call('GET', 'accounts', { OnlyAcountsWithMappings: true }, function (result) {
                var current = this.el('gcAccount').value;
                W.fill(this.el('gcAccount'), result.Items, function (a) { return a.id; }, function (a) { return a.name; }, undefined, current);
                if (!result.Items.length) {
                    this.message('No account has mappings for this site yet: create a mapping first.', true);
                }
                this.loadProjects();
            });
        },

        take: function () {
            return parseInt(this.el('gcTake').value, 10);
        },

        loadProjects: function () {
            var account = this.el('gcAccount').value, current = this.el('gcProject').value;
            if (!account) {
                W.fill(this.el('gcProject'), [], null, null);
                return this.projectChanged();
            }
            this.call('GET', 'projects/' + account, { OnlyProjectsWithMappings: true }, function (result) {
                this._projects = result.Items;
                W.fill(this.el('gcProject'), result.Items, function (p) { return p.id; }, function (p) { return p.name; }, undefined, current);
                this.projectChanged();
            });
        },

        // Fills the status and template filters of the project, then lists its items.
        projectChanged: function () {
            var project = (this._projects || []).filter(function (p) { return String(p.id) === this.el('gcProject').value; }, this)[0];
            var statuses = project && project.statuses || [];
            this._skip = 0;
            this._chosen = {};
            W.fill(this.el('gcStatus'), statuses, function (s) { return s.id; }, function (s) { return s.name; }, '- any status -');
            W.fill(this.el('gcNewStatus'), statuses, function (s) { return s.id; }, function (s) { return s.name; }, '- leave unchanged -');
            W.fill(this.el('gcTemplate'), [], null, null, '- any template -');
            W.clear(this.el('gcItems'));
            if (project) {
                this.call('GET', 'templates/' + project.id, null, function (result) {
                    W.fill(this.el('gcTemplate'), result.Items, function (t) { return t.id; }, function (t) { return t.name; }, '- any template -');
                });
                this.loadItems();
            }
        },

        loadItems: function () {
            var project = this.el('gcProject').value;
            if (!project) {
                return;
            }
            this.call('GET', 'items/' + project, {
                SitefinitySiteId: this.site(), Title: this.el('gcTitle').value, StatusId: this.el('gcStatus').value, TemplateId: this.el('gcTemplate').value,
                SortField: this.el('gcSort').value, SortDir: this.el('gcSortDir').value, Skip: this._skip, Take: this.take()
            }, function (result) {
                var table = this.el('gcItems'), self = this;
                W.clear(table);
                result.Items.forEach(function (proxy) {
                    var item = proxy.Item, box = document.createElement('input'), select = document.createElement('select');
                    box.type = 'checkbox';
                    box.checked = !!self._chosen[item.id];
                    W.fill(select, proxy.AvailableMappings.Items, function (m) { return m.Item.Id; }, function (m) { return m.Name; }, undefined, self._chosen[item.id]);
                    var choose = function () {
                        if (box.checked) {
                            self._chosen[item.id] = select.value;
                        } else {
                            delete self._chosen[item.id];
                        }
                        self.count();
                    };
                    $addHandler(box, 'click', choose);
                    $addHandler(select, 'change', choose);
                    W.row(table, [box, item.name, item.status ? item.status.name : '', item.parent_id || '', item.updated_at ? W.date(item.updated_at.date) : '', select]);
                });
                this.el('gcPage').innerHTML = '';
                this.el('gcPage').appendChild(W.text((result.TotalCount ? this._skip + 1 : 0) + '-' + (this._skip + result.Items.length) + ' of ' + result.TotalCount));
                this.el('gcPrev').disabled = this._skip === 0;
                this.el('gcNext').disabled = this._skip + result.Items.length >= result.TotalCount;
                this.count();
            });
        },

        count: function () {
            this.el('gcChosen').innerHTML = '';
            this.el('gcChosen').appendChild(W.text(Object.keys(this._chosen).length + ' item(s) chosen'));
        },

        importItems: function () {
            var infos = [];
            for (var id in this._chosen) {
                infos.push({ Id: parseInt(id, 10), MappingKey: this._chosen[id] });
            }
            if (!infos.length) {
                this.message('Choose the items to import.', true);
                return;
            }
            W.startImport(this, {
                GatherContentImportItemInfos: infos,
                GatherContentStatus: parseInt(this.el('gcNewStatus').value || '0', 10),
                IsHierarchyImport: this.el('gcHierarchy').checked
            }, function () {
                this._chosen = {};
                this.loadItems();
            });
        }
    };

    W.Import.registerClass('GatherContentConnector.Web.UI.Widgets.Import', W.Screen);
    W.attach('gcImportScreen', W.Import);
})(GatherContentConnector.Web.UI.Widgets);

if (typeof (Sys) !== 'undefined') {
    Sys.Application.notifyScriptLoaded();
}
