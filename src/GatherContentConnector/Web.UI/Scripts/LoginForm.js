// The login form screen: saves the GatherContent user and API key after the service has checked them.
Type.registerNamespace('GatherContentConnector.Web.UI.Widgets');

(function (W) {
    W.LoginForm = function (element) {
        W.LoginForm.initializeBase(this, [element]);
    };

    W.LoginForm.prototype = {
        setup: function () {
            this.on('gcSave', 'click', function () {
                this.message('Checking the credentials...', false);
                this.call('POST', 'credentials', { Username: this.el('txtUser').value, ApiKey: this.el('txtApiKey').value }, function () {
                    this.message('The credentials are valid and saved.', false);
                });
            });
        }
    };

    W.LoginForm.registerClass('GatherContentConnector.Web.UI.Widgets.LoginForm', W.Screen);
    W.attach('gcLoginScreen', W.LoginForm);
})(GatherContentConnector.Web.UI.Widgets);

if (typeof (Sys) !== 'undefined') {
    Sys.Application.notifyScriptLoaded();
}
