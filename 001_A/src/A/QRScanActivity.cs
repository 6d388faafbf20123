/*
 * Hosts a barcode scanner fragment and finishes with the first non-empty decoded text as an OK
 * result. OnInitialize creates the scanner with OnScanResult as its callback and shows it.
 * OnScanResult ignores empty text and every result after the first, puts the text in the
 * "scanresult" intent extra, and closes.
 */
using System;

using Android.App;
using Android.Content;

using Pelvedor;

namespace A
{
    /// <summary>
    /// Scans a code and returns its text as result
    /// </summary>
    internal sealed class QRScanActivity : WidgetFragment
    {
        internal const string ScanResultKey = "scanresult";

        /// <summary>
        /// Scanner fragment
        /// </summary>
        private BarcodeScannerFragment scanner;

        /// <summary>
        /// Set by the first accepted scan so that callbacks arriving before Close takes effect
        /// return without setting a second result.
        /// </summary>
        private bool hasResult;

        public QRScanActivity() : base(2130903103, 2131427568)
        {
        }

        public QRScanActivity(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            scanner = new BarcodeScannerFragment(this.OnScanResult, null, true);
            FragmentHelper.Show(scanner, 2131427569, -1, -1, false, StringTable.Get(173892), null);
        }

        void OnScanResult(ZXing.Result result)
        {
            if (string.IsNullOrEmpty(result.Text))
                return;

            if (hasResult)
                return;

            hasResult = true;

            this.SetResult(Result.Ok, new Intent().PutExtra("scanresult", result.Text));
            this.Close();
        }
    }
}
