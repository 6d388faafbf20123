// Stand-in for ZXing.Net.Mobile's ZXing.Mobile.ZXingSurfaceView: the camera preview that scans for barcodes and hands
// each one found to the callback. There is no camera here: the device delivers no preview frames unless one is given
// to OnPreviewFrame (NV21, luminance first), which ZXing.Net decodes with the scanning options while the camera is
// active.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using ZXing.Common;

namespace ZXing.Mobile
{
	public partial class ZXingSurfaceView : SurfaceView
	{
		readonly MobileBarcodeScanningOptions options;
		readonly Action<Result> callback;
		bool shutdown;
		bool paused;

		public ZXingSurfaceView(Context context, MobileBarcodeScanningOptions options, Action<Result> callback) : base(context)
		{
			this.options = options ?? MobileBarcodeScanningOptions.Default;
			this.callback = callback;
		}

		protected ZXingSurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		// While false the camera is held but its frames are not decoded.
		public bool CameraActive { get; set; } = true;

		public void Pause()
		{
			paused = true;
		}

		public void Resume()
		{
			if (!shutdown)
				paused = false;
		}

		// Releases the camera; after this no frame is decoded. onShutdown, when given, is called once it is released.
		public void ShutdownCamera(Action onShutdown = null)
		{
			shutdown = true;
			paused = true;
			onShutdown?.Invoke();
		}

		// A preview frame from the camera: decodes it and hands a barcode found to the callback.
		public void OnPreviewFrame(byte[] data, int width, int height)
		{
			if (shutdown || paused || !CameraActive || data == null)
				return;
			var reader = new BarcodeReaderGeneric();
			reader.Options.TryHarder = options.TryHarder ?? false;
			if (options.PossibleFormats != null && options.PossibleFormats.Count > 0)
				reader.Options.PossibleFormats = new List<BarcodeFormat>(options.PossibleFormats);
			Result result = reader.Decode(new PlanarYUVLuminanceSource(data, width, height, 0, 0, width, height, false));
			if (result != null)
				callback?.Invoke(result);
		}
	}
}
