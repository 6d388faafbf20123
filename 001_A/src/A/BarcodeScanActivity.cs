/*
 * Shows a barcode scanner and hands the first scan with non-empty text back to the calling
 * activity as an Intent extra under ScanResultExtra, then closes. The scanner is created in
 * ActivityDidWire after the base wiring, and OnScanResult is its callback.
 */
namespace A
{
    using Android.App;
    using Android.Content;
    using Android.Runtime;
    using System;
    using ZXing.Mobile;
    using Pelvedor;

    internal sealed class BarcodeScanActivity : OO {
        internal const string ScanResultExtra = "scanresult";
        private VNL barcodeScanner;
        /// <summary>
        /// Set on the first accepted result, so later callbacks cannot set the result or call
        /// Finish a second time.
        /// </summary>
        private bool resultHandled;

        public BarcodeScanActivity() : base(2130903105, 2131493137){}

        public BarcodeScanActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer){}

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            MobileBarcodeScanningOptions mobileBarcodeScanningOptions = null;
            barcodeScanner = new VNL(OnScanResult, mobileBarcodeScanningOptions, true, null);
            barcodeScanner.DisplayAt(2131493138, -1, -1, false, OJK.N(243483), null);
        }

        private void OnScanResult(ZXing.Result result)
        {
            if(string.IsNullOrEmpty(result.Text)) return;
            if(resultHandled) return;
            resultHandled = true;

            SetResult(Result.Ok, new Intent().PutExtra(ScanResultExtra, result.Text));

            Finish();
        }
    }
}
