/*
 * The app's live web services: App.WebServices.<name>, with its inputParameters (which the page may set) and
 * execute(callback). The native side reads the parameters back when it runs the service.
 */
(function (window) {
	var App = window.App;
	App.WebServices = App.WebServices || {};

	window._executeWebService = function (webService, callback) {
		App.Core._call('app/webservice/execute/', { webserviceId: webService.__id }, callback);
	};

	//<!-- inject[WebServices] -->
})(window);
