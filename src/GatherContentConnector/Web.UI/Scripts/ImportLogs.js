// The import logs screen: lists the imports, newest first, and shows the items and errors of one import.
Type.registerNamespace('GatherContentConnector.Web.UI.Widgets');

(function (W) {
    W.ImportLogs = function (element) {
        W.ImportLogs.initializeBase(this, [element]);
    };

    W.ImportLogs.prototype = {
        setup: function () {
            this._skip = 0;
            this.on('gcPrev', 'click', function () { this._skip = Math.max(0, this._skip - this.take()); this.refresh(); });
            this.on('gcNext', 'click', function () { this._skip += this.take(); this.refresh(); });
            this.on('gcTake', 'change', function () { this._skip = 0; this.refresh(); });
        },

        take: function () {
            return parseInt(this.el('gcTake').value, 10);
        },

        refresh: function () {
            this.call('GET', 'log', { Skip: this._skip, Take: this.take() }, function (result) {
                var table = this.el('gcImports'), self = this;
                W.clear(table);
                result.Items.forEach(function (log) {
                    W.row(table, [W.date(log.LastModified), log.AccountName, log.ProjectName, log.Mapping, log.HasError ? 'With errors' : 'Succeeded',
                        W.button('Details', function () { self.details(log.ImportSessionId); })]);
                });
                if (!result.Items.length) {
                    W.row(table, ['No imports yet.']);
                }
                this.el('gcPage').innerHTML = '';
                this.el('gcPage').appendChild(W.text((result.TotalCount ? this._skip + 1 : 0) + '-' + (this._skip + result.Items.length) + ' of ' + result.TotalCount));
                this.el('gcPrev').disabled = this._skip === 0;
                this.el('gcNext').disabled = this._skip + result.Items.length >= result.TotalCount;
            });
        },

        details: function (importGroup) {
            this.call('GET', 'log/' + importGroup, null, function (result) {
                var table = this.el('gcLogItems');
                W.clear(table);
                this.el('gcDetails').style.display = '';
                result.Items.forEach(function (log) {
                    W.row(table, [log.Title, log.GatherContentId, log.TemplateName, log.Mapping, log.SitefinityType, log.SitefinityId,
                        log.IsArchived ? 'Replaced by a later import' : '', log.HasError ? 'Error' : 'Imported',
                        (log.GatherContentFieldName ? log.GatherContentFieldName + ': ' : '') + (log.ErrorMessage || '')]);
                });
            });
        }
    };

    W.ImportLogs.registerClass('GatherContentConnector.Web.UI.Widgets.ImportLogs', W.Screen);
    W.attach('gcLogsScreen', W.ImportLogs);
})(GatherContentConnector.Web.UI.Widgets);

if (typeof (Sys) !== 'undefined') {
    Sys.Application.notifyScriptLoaded();
}
