// The update screen: lists the items imported before into this site and imports the chosen ones again.
Type.registerNamespace('GatherContentConnector.Web.UI.Widgets');

(function (W) {
    W.Update = function (element) {
        W.Update.initializeBase(this, [element]);
    };

    W.Update.prototype = {
        setup: function () {
            this._skip = 0;
            this.on('gcPrev', 'click', function () { this._skip = Math.max(0, this._skip - this.take()); this.refresh(); });
            this.on('gcNext', 'click', function () { this._skip += this.take(); this.refresh(); });
            this.on('gcTake', 'change', function () { this._skip = 0; this.refresh(); });
            this.on('gcUpdate', 'click', this.updateItems);
        },

        take: function () {
            return parseInt(this.el('gcTake').value, 10);
        },

        refresh: function () {
            this.call('GET', 'items', { OnlyImportedItems: true, SitefinitySiteId: this.site(), Skip: this._skip, Take: this.take() }, function (result) {
                var table = this.el('gcItems');
                W.clear(table);
                result.Items.forEach(function (proxy) {
                    var item = proxy.Item, box = document.createElement('input'), select = document.createElement('select');
                    box.type = 'checkbox';
                    box.gcItem = item.id;
                    box.gcMapping = select;
                    W.fill(select, proxy.AvailableMappings.Items, function (m) { return m.Item.Id; }, function (m) { return m.Name; });
                    W.row(table, [box, item.name, item.status ? item.status.name : '', item.updated_at ? W.date(item.updated_at.date) : '', select]);
                });
                if (!result.Items.length) {
                    W.row(table, ['', 'No imported items.']);
                }
                this.el('gcPage').innerHTML = '';
                this.el('gcPage').appendChild(W.text((result.TotalCount ? this._skip + 1 : 0) + '-' + (this._skip + result.Items.length) + ' of ' + result.TotalCount));
                this.el('gcPrev').disabled = this._skip === 0;
                this.el('gcNext').disabled = this._skip + result.Items.length >= result.TotalCount;
            });
        },

        updateItems: function () {
            var boxes = this.el('gcItems').getElementsByTagName('input'), infos = [];
            for (var i = 0; i < boxes.length; i++) {
                if (boxes[i].checked) {
                    infos.push({ Id: boxes[i].gcItem, MappingKey: boxes[i].gcMapping.value });
                }
            }
            if (!infos.length) {
                this.message('Choose the items to update.', true);
                return;
            }
            W.startImport(this, { GatherContentImportItemInfos: infos, GatherContentStatus: 0, IsHierarchyImport: false }, this.refresh);
        }
    };

    W.Update.registerClass('GatherContentConnector.Web.UI.Widgets.Update', W.Screen);
    W.attach('gcUpdateScreen', W.Update);
})(GatherContentConnector.Web.UI.Widgets);

if (typeof (Sys) !== 'undefined') {
    Sys.Application.notifyScriptLoaded();
}
