/*
 * The camera: takePicture gives the picture as a data address; storePicture saves one to the gallery. The native
 * side reads the picture to store from App.Camera._tempImages and removes it there.
 */
(function (window) {
	var App = window.App;
	var next = 0;

	App.Camera = {
		_tempImages: {},
		takePicture: function (allowCrop, callback) { App.Core._call('app/camera/takePicture', { allowCrop: !!allowCrop }, callback); },
		storePicture: function (image, callback) {
			var name = 'image' + (++next);
			App.Camera._tempImages[name] = image;
			App.Core._call('app/camera/storePicture', { image: name }, callback);
		}
	};
})(window);
