/*
 * The app's bridge for CustomJS pages: window.App. The native side fills in the marked lines (the base address of
 * its local server, the user, the device and the block's properties), answers requests to its app/... addresses and
 * reports results through App.Core.callback(identifier, value).
 */
(function (window) {
	var App = window.App = window.App || {};
	var callbacks = {};
	var next = 0;

	App.Core = {
		// Remembers the page's callback under a new identifier, sent along with the request.
		_register: function (callback) {
			if (typeof callback !== 'function') {
				return null;
			}
			var identifier = 'cb' + (++next);
			callbacks[identifier] = callback;
			return identifier;
		},

		// Called by the native side with the result of a request.
		callback: function (identifier, value) {
			var callback = callbacks[identifier];
			delete callbacks[identifier];
			if (callback) {
				callback(value);
			}
		},

		// Sends a request to the native side: the address, its arguments and the callback for its result.
		_call: function (path, args, callback) {
			args = args || {};
			var identifier = App.Core._register(callback);
			if (identifier !== null) {
				args.callbackIdentifier = identifier;
			}
			App.Core._send(path, args);
		},

		navigateTo: function (target) { App.Core._call('app/navigateTo', { target: target }); },
		navigateToDetail: function (activeItemId) { App.Core._call('app/navigateToDetail', { activeItemId: activeItemId }); },
		goBack: function () { App.Core._call('app/goBack'); },
		getVariable: function (key, callback) { App.Core._call('app/getVariable', { key: key }, callback); },
		setVariable: function (key, value) { App.Core._call('app/setVariable', { key: key, value: value }); },
		getImageUrl: function (imageid, callback) { App.Core._call('app/getImageUrl', { imageid: imageid }, callback); },
		showLoader: function () { App.Core._call('app/showLoader'); },
		hideLoader: function () { App.Core._call('app/hideLoader'); },

		cache: {
			setItem: function (key, value, secure) { App.Core._call('app/core/cache/setItem', { key: key, value: value, secure: secure !== false }); },
			getItem: function (key, callback) { App.Core._call('app/core/cache/getItem', { key: key }, callback); },
			removeItem: function (key) { App.Core._call('app/core/cache/removeItem', { key: key }); },
			downloadImage: function (url, type, callback) { App.Core._call('app/core/cache/downloadImage', { url: url, type: type }, callback); }
		},

		notification: {
			createLocalNotification: function (message, fireDate, repeatInterval, callback) {
				App.Core._call('app/core/notification/createLocalNotification', { message: message, fireDate: fireDate, repeatInterval: repeatInterval || 0 }, callback);
			},
			cancelLocalNotification: function (notificationId, callback) {
				App.Core._call('app/core/notification/cancelLocalNotification', { notificationId: notificationId }, callback);
			},
			showAlert: function (title, message, buttons, callback) {
				App.Core._call('app/core/notification/showAlert', { title: title, message: message, buttons: JSON.stringify(buttons || []) }, callback);
			}
		},

		share: function (content, imageUrl, link) { App.Core._call('app/core/share', { content: content, imageUrl: imageUrl, link: link }); },
		shareToFacebook: function (content, imageUrl, link) { App.Core._call('app/core/shareToFacebook', { content: content, imageUrl: imageUrl, link: link }); },
		shareToTwitter: function (content, imageUrl) { App.Core._call('app/core/shareToTwitter', { content: content, imageUrl: imageUrl }); },
		shareToEmail: function (subject, content, imageUrl) { App.Core._call('app/core/shareToEmail', { subject: subject, content: content, imageUrl: imageUrl }); }
	};

	//<!-- inject[BaseUrl] -->
	//<!-- inject[User] -->
	//<!-- inject[Device] -->
	//<!-- inject[Properties] -->
})(window);
