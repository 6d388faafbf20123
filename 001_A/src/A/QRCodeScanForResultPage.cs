/*
 * Hosts a barcode scanner fragment and hands the first non-empty scan text back to the starting
 * activity as an Ok result, then finishes. The hasResult flag ensures that only one result is
 * returned even if the scanner reports more than once.
 */
using System;
using Android.Content;
using Android.Runtime;

namespace A
{
    internal sealed class QRCodeScanForResultPage : Pelvedor.WidgetBase
    {
        internal const string ScanResultKey = "scanresult";
        private Pages.BarcodeScannerFragment scanner;
        private bool hasResult;

        public QRCodeScanForResultPage() : base(Pelvedor.Resource.Layout.plugin_scanner_activity, Pelvedor.Resource.Id.fragmentContainer)
        {
        }

        /// <summary>
        /// Constructor used by the Android runtime to wrap an existing Java peer.
        /// </summary>
        public QRCodeScanForResultPage(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            // OnScanResult becomes the fragment's callback, so each scan it reports goes there.
            scanner = new Pages.BarcodeScannerFragment(OnScanResult, null, true);

            YU.I(scanner, Pelvedor.Resource.Id.captureContainer, -1, -1, false, HRV.W(245329), null);
        }

        void OnScanResult(ZXing.Result result)
        {
            // Empty scans return before hasResult is set, so a later non-empty scan can still
            // produce the result.
            if (string.IsNullOrEmpty(result.Text))
            {
                return;
            }

            // Further callbacks can arrive before Finish takes effect. The flag keeps SetResult
            // and Finish to the first non-empty text.
            if (hasResult) return;
            hasResult = true;

            SetResult(Android.App.Result.Ok, new Intent().PutExtra(HRV.W(259371), result.Text));
            Finish();
        }
    }
}
