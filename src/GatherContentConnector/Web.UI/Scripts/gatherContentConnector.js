// The client control of the connector's backend page: tabs, import status, and the helpers its screens share.
Type.registerNamespace('GatherContentConnector.Web.UI.Widgets');

(function (W) {
    // Sends a request to the module's web service; ok gets the parsed result, fail the error message.
    W.request = function (verb, url, data, ok, fail) {
        var xhr = new XMLHttpRequest();
        if (verb === 'GET' && data) {
            url += '?' + W.query(data);
        }
        xhr.open(verb, url, true);
        xhr.setRequestHeader('Content-Type', 'application/json');
        xhr.setRequestHeader('Accept', 'application/json');
        xhr.onreadystatechange = function () {
            if (xhr.readyState !== 4) {
                return;
            }
            var body = null;
            try {
                body = xhr.responseText ? JSON.parse(xhr.responseText) : null;
            } catch (e) {
            }
            if (xhr.status >= 200 && xhr.status < 300) {
                ok(body);
            } else {
                fail((body && body.ResponseStatus && body.ResponseStatus.Message) || ('Error ' + xhr.status + ' ' + xhr.statusText));
            }
        };
        xhr.send(verb === 'GET' ? null : JSON.stringify(data || {}));
    };

    W.query = function (data) {
        var parts = [];
        for (var key in data) {
            if (data[key] !== null && data[key] !== undefined && data[key] !== '') {
                parts.push(encodeURIComponent(key) + '=' + encodeURIComponent(data[key]));
            }
        }
        return parts.join('&');
    };

    W.text = function (value) {
        return document.createTextNode(value === null || value === undefined ? '' : value);
    };

    W.option = function (select, value, text, selected) {
        var option = document.createElement('option');
        option.value = value;
        option.text = text;
        option.selected = !!selected;
        select.appendChild(option);
        return option;
    };

    // Fills a select with items; first is the text of an empty first option (none when undefined).
    W.fill = function (select, items, value, text, first, selectedValue) {
        select.innerHTML = '';
        if (first !== undefined) {
            W.option(select, '', first);
        }
        for (var i = 0; i < (items || []).length; i++) {
            W.option(select, value(items[i]), text(items[i]), String(value(items[i])) === String(selectedValue));
        }
    };

    // Adds a row to the body of a table with one cell per value (text or element).
    W.row = function (table, values) {
        var row = table.tBodies[0].insertRow(-1);
        for (var i = 0; i < values.length; i++) {
            var cell = row.insertCell(-1);
            cell.appendChild(values[i] && values[i].nodeType ? values[i] : W.text(values[i]));
        }
        return row;
    };

    W.clear = function (table) {
        table.tBodies[0].innerHTML = '';
    };

    W.button = function (text, handler) {
        var button = document.createElement('input');
        button.type = 'button';
        button.value = text;
        $addHandler(button, 'click', handler);
        return button;
    };

    W.date = function (value) {
        return value ? String(value).replace('T', ' ').substr(0, 19) : '';
    };

    // Creates a client control of the given type on each element with the class name, when the page starts.
    W.attach = function (className, type) {
        Sys.Application.add_init(function () {
            var elements = document.querySelectorAll('.' + className);
            for (var i = 0; i < elements.length; i++) {
                $create(type, null, null, null, elements[i]);
            }
        });
    };

    // Starts an import and has the connector show its status.
    W.startImport = function (screen, message, done) {
        screen.call('POST', 'import', message, function (importId) {
            done.call(this);
            this.message('Import ' + importId + ' started for ' + message.GatherContentImportItemInfos.length + ' item(s).', false);
            W.connector.watchImport();
        });
    };

    // The base of the screens: finds their elements, calls the service and shows results and errors.
    W.Screen = function (element) {
        W.Screen.initializeBase(this, [element]);
    };

    W.Screen.prototype = {
        initialize: function () {
            W.Screen.callBaseMethod(this, 'initialize');
            this._servicePath = this.el('hdnServicePath').value;
            this.setup();
        },

        setup: function () {
        },

        refresh: function () {
        },

        // An element of the screen, by class name or by the id of its server control.
        el: function (name) {
            var root = this.get_element();
            return root.querySelector('.' + name) || root.querySelector('[id$="' + name + '"]');
        },

        on: function (name, eventName, handler) {
            $addHandler(this.el(name), eventName, Function.createDelegate(this, handler));
        },

        site: function () {
            return W.connector ? W.connector.get_currentSite() : '';
        },

        message: function (text, isError) {
            var element = this.el('gcMessage');
            element.innerHTML = '';
            element.appendChild(W.text(text));
            element.style.color = isError ? 'red' : 'green';
        },

        call: function (verb, route, data, ok) {
            var self = this;
            W.request(verb, this._servicePath + route, data, function (result) {
                ok.call(self, result);
            }, function (error) {
                self.message(error, true);
            });
        }
    };

    W.Screen.registerClass('GatherContentConnector.Web.UI.Widgets.Screen', Sys.UI.Control);

    // The connector's page: the tab buttons switch the page view; while an import runs, its status is shown.
    W.GatherContentConnectorWidget = function (element) {
        W.GatherContentConnectorWidget.initializeBase(this, [element]);
    };

    W.GatherContentConnectorWidget.prototype = {
        initialize: function () {
            W.GatherContentConnectorWidget.callBaseMethod(this, 'initialize');
            W.connector = this;
            var self = this;
            this._tabs = [this._btnCredentials, this._btnMappings, this._btnImport, this._btnUpdate, this._btnLogs];
            for (var i = 0; i < this._tabs.length; i++) {
                (function (index) {
                    $addHandler(self._tabs[index], 'click', function (e) {
                        e.preventDefault();
                        self.show(index);
                    });
                })(i);
            }
            this._onLoad = function () {
                Sys.Application.remove_load(self._onLoad);
                self.show(self._mpControl.get_selectedIndex());
                self.watchImport();
            };
            Sys.Application.add_load(this._onLoad);
        },

        // Shows the page view of a tab and refreshes its screen.
        show: function (index) {
            this._mpControl.set_selectedIndex(index);
            var views = this._mpControl.get_pageViews();
            for (var i = 0; i < views.length; i++) {
                Sys.UI.DomElement[i === index ? 'addCssClass' : 'removeCssClass'](views[i], 'sfSel');
                Sys.UI.DomElement[i === index ? 'addCssClass' : 'removeCssClass'](this._tabs[i], 'sfSel');
            }
            var screen = views[index].querySelector('.gcScreen');
            if (screen && screen.control) {
                screen.control.refresh();
            }
        },

        // Polls the import status while an import runs and shows its message.
        watchImport: function () {
            var self = this;
            W.request('GET', this._servicePath + 'status', null, function (status) {
                var running = status.IsImportInProgress || !!status.Message;
                if (running) {
                    self._watching = true;
                    self.status((status.ImportName ? status.ImportName + ': ' : '') + (status.Message || 'Importing...'), false);
                    window.setTimeout(function () {
                        self.watchImport();
                    }, 1500);
                } else if (self._watching) {
                    self._watching = false;
                    self.status(status.Success ? 'Import finished. See the import logs for each item.' : 'Import failed. See the import logs.', !status.Success);
                }
            }, function (error) {
                self.status(error, true);
            });
        },

        status: function (text, isError) {
            this._importWrapper.style.display = '';
            this._importStatusWrapper.innerHTML = '';
            this._importStatusWrapper.appendChild(W.text(text));
            this._importStatusWrapper.style.color = isError ? 'red' : '';
        }
    };

    // The element, component and value properties that the server's descriptor sets.
    ['btnCredentials', 'btnMappings', 'btnImport', 'btnUpdate', 'btnLogs', 'importWrapper', 'importStatusWrapper', 'mpControl', 'servicePath', 'currentSite'].forEach(function (name) {
        W.GatherContentConnectorWidget.prototype['get_' + name] = function () { return this['_' + name]; };
        W.GatherContentConnectorWidget.prototype['set_' + name] = function (value) { this['_' + name] = value; };
    });

    W.GatherContentConnectorWidget.registerClass('GatherContentConnector.Web.UI.Widgets.GatherContentConnectorWidget', Sys.UI.Control);
})(GatherContentConnector.Web.UI.Widgets);

if (typeof (Sys) !== 'undefined') {
    Sys.Application.notifyScriptLoaded();
}
