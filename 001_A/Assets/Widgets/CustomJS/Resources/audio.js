/*
 * Audio playback through the app's player.
 */
(function (window) {
	var App = window.App;

	App.Audio = {
		play: function (url) { App.Core._call('app/audio/play', { url: url }); },
		playTrack: function (name, url, artist, artwork, purchaseUrl) {
			App.Core._call('app/audio/playTrack', { name: name, url: url, artist: artist, artwork: artwork, purchaseUrl: purchaseUrl });
		},
		pause: function () { App.Core._call('app/audio/pause'); },
		stop: function () { App.Core._call('app/audio/stop'); }
	};
})(window);
