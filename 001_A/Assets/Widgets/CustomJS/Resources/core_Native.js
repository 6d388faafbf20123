/*
 * The native side of the bridge on this platform: a request is a GET of the native local server's address with the
 * arguments in its query.
 */
(function (window) {
	var App = window.App;

	App.Core._send = function (path, args, done) {
		var query = [];
		for (var name in args) {
			if (args.hasOwnProperty(name) && args[name] !== undefined && args[name] !== null) {
				query.push(encodeURIComponent(name) + '=' + encodeURIComponent(args[name]));
			}
		}
		var request = new XMLHttpRequest();
		request.onreadystatechange = function () {
			if (request.readyState === 4 && typeof done === 'function') {
				done(request.responseText);
			}
		};
		request.open('GET', App.BaseUrl + path + (query.length > 0 ? '?' + query.join('&') : ''), true);
		request.send();
	};
})(window);
