/*
 * Runs a barcode scanner inside a widget. Once the activity is wired, a BarcodeScannerFragment
 * with OnScanResult as its callback is placed in the pager container through CUJ.G. The first scan
 * with non-empty text is returned as an OK result extra, and the activity finishes.
 */
using OFJ = Pages.BarcodeScannerFragment;
namespace A
{
    using System;

    using Android.Runtime;

    using ZXing.Mobile;

    internal sealed class SEJ : Pelvedor.WidgetBase
    {
        internal const string JFJ = "scanresult";
        private OFJ scannerFragment;

        private bool hasResult;

        public SEJ()
            : base(Pelvedor.Resource.Layout.plugin_scanner_activity, Pelvedor.Resource.Id.root_7f0b00ff)
        {
        }

        public SEJ(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
            scannerFragment = new OFJ(OnScanResult, null, true);
            var v = CUJ.G<OFJ>(scannerFragment, Pelvedor.Resource.Id.PagerContainer_7f0b0100, -1, -1, false, BWU.J(176875), null);
        }

        private void OnScanResult(ZXing.Result result)
        {
            if (string.IsNullOrEmpty(result.Text))
            {
                return;
            }

            // A later callback that arrives before Finish takes effect cannot set the result a
            // second time.
            if (hasResult)
            {
                return;
            }
            hasResult = true;

            SetResult(Android.App.Result.Ok, new Android.Content.Intent().PutExtra(BWU.J(211636), result.Text));
            Finish();
        }
    }
}
