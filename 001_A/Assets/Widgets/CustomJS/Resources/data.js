/*
 * The records of the screen: the current record and the list it belongs to, as JSON from the native side.
 */
(function (window) {
	var App = window.App;

	function parse(text) {
		return text ? JSON.parse(text) : null;
	}

	App.Data = {
		getCurrentRecord: function (callback) { App.Core._send('app/getCurrentRecord', {}, function (text) { callback(parse(text)); }); },
		getRecords: function (callback) { App.Core._send('app/getRecords', {}, function (text) { callback(parse(text)); }); }
	};
})(window);
