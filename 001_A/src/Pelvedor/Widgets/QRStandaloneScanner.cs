/*
 * Standalone scanner screen that returns a code to its caller. It shows a ScannerFragment and, on
 * the first non-empty decoded text, sets an Ok result with the text in the "scanresult" extra and
 * finishes. didHandleResult drops any further callbacks the fragment delivers before the activity
 * closes.
 */
namespace Pelvedor.Widgets
{
    using System;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.Runtime;

    internal class QRStandaloneScanner : WidgetBase
    {
        internal const string RESULT_KEY = "scanresult";

        ScannerFragment scannerFragment;
        bool didHandleResult;
        
        public QRStandaloneScanner() : base(Resource.Layout.qr_scanner, Resource.Drawable.qrscanstand)
        {
            
        }

        public QRStandaloneScanner(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
        {
            
        }
        
        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            // Scanner
            scannerFragment = new ScannerFragment(HandleScanResult);
            // Shown under the "SCAN_FRAGMENT" tag in the same placeholder the scanner widget uses.
            scannerFragment.DisplayAt(Resource.Id.qr_scanner_placeholder, tag: "SCAN_FRAGMENT");
        }

        void HandleScanResult(ZXing.Result result)
        {
            // Empty decodes are ignored, and scanning continues.
            if (string.IsNullOrEmpty(result.Text))
            {
                return;
            }

            if (didHandleResult)
            {
                return;
            }

            didHandleResult = true;

            SetResult(Result.Ok, new Intent().PutExtra(RESULT_KEY, result.Text));

            Finish();
        }
    }
}
