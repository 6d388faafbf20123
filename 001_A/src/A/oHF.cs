using System;

using Android.Widget;

namespace A
{
	// QR Code protected
	internal sealed class OHF : JHF
	{
		private NIF scannerView;
		private bool scanningPaused = false;

		/// <summary>
		/// Initializes a new instance of the QR Code protected content class
		/// </summary>
		/// <param name="lockDrive">Linked <see cref="LDL">LDL</see> instance.</param>
		/// <param name="lockActivity">Linked <see cref="NHF">NHF</see> instance.</param>
		public OHF(LDL lockDrive, NHF lockActivity)
			: base(lockActivity.RS)
		{		
			KTL.D("LockDrive", lockDrive);
			KTL.D("LockActivity", lockActivity);
		
			ContentLock = lockDrive;
			eht = lockActivity;			

      this.C();
		}

	    public OHF(LDL lockDrive)
			: base(lockDrive)
		{
			}

		internal override void C()
		{
        // The guard keeps the scanner view from being created twice if C runs more than once.
        if (scannerView == null)
          scannerView = ALF.D(new NIF(OnScanned, null, true), this, -1, -1, false, null);
		}

		private void OnScanned(ZXing.Result result)
		{
			// A paused scanner or blank text is ignored, so one code is handled only once.
			if (scanningPaused || ICF.Z(result.Text))
				return;

			// Scanning pauses before the check so frames that arrive during the delay and dialog
			// are dropped.
			PauseScanning();
			LPF.D(250);

			LHL status = new LHL().C("QRCode", result.Text);
			if (!this.D(status))
			{
				// Scanning resumes only after the failure message is dismissed. On success it
				// stays paused.
				GM.D(BEL.D["614"], BEL.D["615"], ResumeScanning);
			}			
		}

		private void PauseScanning()
		{
			scanningPaused = true;

			// The callback is detached in addition to setting the flag, so the view stops
			// delivering results.
			scannerView.Callback = null;
		}

    private void ResumeScanning()
		{
      scanningPaused = false;

			scannerView.Callback = OnScanned;
		}

		// Called when the view is destroyed
		internal override void Z()
		{

		}

		public string ExpectedCode
		{
			get { return ContentLock["QRCodeString"]; }
		}

		// Checks the scanned code
		internal override bool D(LHL status)
		{
			KTL.D("status", status);

			string code = status.C<string>("QRCode", null);
			// An empty scan or an empty configured code never unlocks.
			if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(ExpectedCode))
				return false;

			// The comparison is exact, ordinal and case-sensitive.
			if (ExpectedCode.Equals(code))
			{
				ContentLock.D();
				return true;
			}
			else return false;
		}
	}
}
