/*
 * Hosts a ZXing scanner view and hands the first non-empty scanned text back to the caller. HA
 * builds the scanner with a callback into OnScanned and places it in the layout. OnScanned then
 * passes the text on with Result.Ok in an Intent extra and calls GA.
 */
using A;
using System;
using System.Data.Common;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using ZXing;
using ZXing.Mobile;
using Android.Util;
using Android.Media;

namespace Pelvedor
{
	internal sealed class BarcodeScannerScreen : SW
	{
		public BarcodeScannerScreen ()
			: base(2130903103, 2131427568)
		{
		}

		public BarcodeScannerScreen (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		protected override void HA ()
		{
			base.HA ();

			scanner = new VXA (delegate(ZXing.Result result) {
				OnScanned (result);
			}, null, true);

			IIA.Z (scanner, 2131427569, -1, -1, false, UQI.Z(175702), null);
		}

		private VXA scanner;

		internal const string ScanResultKey = "scanresult";

		private void OnScanned (ZXing.Result result)
		{
			if (string.IsNullOrEmpty (result.Text))
				return;

			// The callback may fire again after a code is read, so this flag keeps WW and GA to a
			// single call per screen instance.
			if (resultHandled)
				return;

			resultHandled = true;

			WW (global::Android.App.Result.Ok, new Intent ().PutExtra (UQI.Z(207546), result.Text));
			GA ();
		}

		private bool resultHandled;
	}
}
