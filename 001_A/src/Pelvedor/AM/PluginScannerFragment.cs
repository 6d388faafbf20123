/*
 * Shows a barcode scanner and hands the first non-empty result back to the caller. OnAwake places
 * a ScanningFragment into the capture container with HandleBarcodeResult as its callback. That
 * handler closes this fragment with Result.Ok and an intent whose "scanresult" extra holds the
 * text, then destroys itself.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;

using ZXing;
using ZXing.Mobile;

using Pelvedor;
using Pelvedor.DataModel;

namespace Pelvedor.AM
{
	sealed class PluginScannerFragment : AMFragment
	{
		internal const string RESULT_IDENTIFIER = "scanresult";

		private ScanningFragment captureFragment;

		public PluginScannerFragment()
			: base(Resource.Layout.plugin_scanner_activity, Resource.Id.fragmentContainer)
		{
		}

		public PluginScannerFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			captureFragment = new ScanningFragment(HandleBarcodeResult, null, true);
			var fragment = captureFragment.DisplayAt(Resource.Id.captureContainer, -1, -1, false, "qrscanning", null);
		}

		private bool IsScanned = false;
		void HandleBarcodeResult(ZXing.Result result)
		{
			// An empty result is ignored, which leaves the scanner open.
			if (string.IsNullOrEmpty(result.Text))
			{
				return;
			}

			// The flag keeps any later callback from closing and destroying the fragment a second
			// time.
			if (!IsScanned)
			{
				IsScanned = true;
				CloseFragment(global::Android.App.Result.Ok, new Intent().PutExtra("scanresult", result.Text));
				DestroySelf();
			}
		}
	}
}
