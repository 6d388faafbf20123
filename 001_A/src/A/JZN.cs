/*
 * Barcode unlock view that adds a VNL scanner once camera permission is granted, with scan results
 * routed to OnScanResult. An accepted scan pauses scanning, vibrates and is compared with the
 * barcode stored in the content lock. A match unlocks, while a mismatch shows a message whose
 * callback resumes scanning. The isBusy flag and the scanner's Callback together keep only one
 * scan in flight at a time.
 */
using System;

using Android.Widget;
using Android.Content;
using Android.Views;

using Pelvedor;
using ZXing.Mobile;
using ZXing;

namespace A
{
	using ZXing = global::ZXing;

  	internal sealed class JZN : IZN
    {
        VNL scanner;
        bool isBusy;
        bool isCheckingPermission;
        PermissionsResult permissionsResult;

        public JZN (MTN contentLock, XZN parent) : base (parent.Context)
        {
			PEL.Q (OJK.N (65314), contentLock);
			PEL.Q (OJK.N (65339), parent);

			ContentLock = contentLock;
			O = parent;

			G ();
        }

        public JZN (MTN contentLock) : base (contentLock)
        {
        }

		internal void V () {
            if (scanner != null) {
               scanner.OnShow();
            }
        }

        /// <summary>
        /// A cached result with every permission granted is reused, and otherwise permission is
        /// requested again. While the await is pending, isCheckingPermission stops repeated G calls
        /// from starting overlapping checks.
        /// </summary>
        async internal override void G () {
            if (!isCheckingPermission) {
                isCheckingPermission		= true;
                permissionsResult 			= (permissionsResult != null && permissionsResult.AllGranted) ? permissionsResult : await PermissionsManager.CheckPermissionAsync (Permissions.Camera, null);

                StartScanner ();
            }

            // The flag is cleared once a result exists, so a later G call can ask again after a
            // denial.
            if (permissionsResult != null) {
                isCheckingPermission = false;
            }
        }

        void StartScanner () {
            // No scanner is created without full permission, and an existing scanner is never
            // added a second time.
            if (permissionsResult == null || !permissionsResult.AllGranted) {
                return;
            }

            if (scanner == null) {
                scanner = VZ.Q<VNL> (new VNL (OnScanResult, null, true, O), this, -1, -1, false, null);
            }
        }

        void OnScanResult (ZXing.Result result) {
            if (isBusy || WG.T (result.Text)) {
            	return;
      		}

            // The callback is cleared before the check, so scans that arrive while the message is
            // open are dropped.
            PauseScanning ();

            Pelvedor.Utils.Vibrate (250);

       		if (!H (new VBL ().J (OJK.N (252767), result.Text))) {
				NS.Q (AK.J [OJK.N (252782)], AK.J [OJK.N (252793)], ResumeScanning);
				return;
            }
        }

        void PauseScanning () {
            isBusy = true;

            if (scanner != null) {
                scanner.Callback = null;
            }
        }

        void ResumeScanning () {
            isBusy = false;

            if (scanner != null) {
                scanner.Callback = OnScanResult;
            }
        }

        internal override void U ()
        {
			PauseScanning ();
        }

		public string ExpectedBarcode {
			get { return ContentLock [OJK.N (252862)]; }
		}

        internal override bool H (VBL Q)
        {
            PEL.Q (OJK.N (65050), Q);

            var barcode = Q.J<string> (OJK.N (252767), null);

            // An empty scan or an empty stored barcode never unlocks, and the comparison is exact
            // and case-sensitive.
            if (string.IsNullOrEmpty (barcode) || string.IsNullOrEmpty (this.ExpectedBarcode)) {
                return false;
            }

            if (this.ExpectedBarcode.Equals (barcode)) {
                ContentLock.Unlock (null, default (TimeSpan));
                return true;
            }

            return false;
        }
    }
}
