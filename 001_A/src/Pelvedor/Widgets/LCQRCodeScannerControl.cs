using System;
using Android;
using Android.Content;
using Android.Widget;
using Pelvedor.DataModel;
using MitaDex;
using static Pelvedor.Environment;
using Java.Util.Concurrent;
using ZXing;

namespace Pelvedor.Widgets {
	/// <summary>
	/// QR scanner lock content control.
	/// </summary>
	class LCQRCodeScannerControl : LCUnlockControl {
		#region - - - - - - Constructors - - - - - -

		/// <summary>
		/// Initializes a new instance of the <see cref="LCQRCodeScannerControl"/> class.
		/// </summary>
		/// <param name="lockInstance">Lock instance.</param>
		public LCQRCodeScannerControl(ContentLock lockInstance, LCUnlockController unlockController) : base(unlockController.Context) {
			Arg.NotNull("lockInstance", lockInstance);
			Arg.NotNull("unlockController", unlockController);

			ContentLock = lockInstance;
			this.unlockController = unlockController;

			// Initialize is async void, so this constructor returns before the camera permission
			// answer arrives.
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LCQRCodeScannerControl"/> class.
		/// </summary>
		/// <param name="instance">Instance.</param>
		public LCQRCodeScannerControl(ContentLock instance) : base(instance) { }
		#endregion

		#region - - - - - - Properties - - - - - -

		/// <summary>
		/// Gets the expected Q.
		/// </summary>
		/// <value>The expected Q.</value>
		public string ExpectedQRCodeValue { get { return ContentLock["QRCodeValue"]; } }
		#endregion

		#region - - - - - - Methods - - - - - -

		private ScannerFragment _scanner;
		private bool _paused;
		private bool _isAskingPermission = false;
		private PermissionsResult _permissionResult;

		/// <summary>
		/// Called each time the lock screen is shown, so the scanner restarts once it returns to
		/// view.
		/// </summary>
		internal void ActivateScanner() {
			_scanner?.OnShow();
		}

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		internal async override void Initialize() {
			// The flag stops a second call from asking for permission while the first request is
			// still pending.
			if (!_isAskingPermission) {
				_isAskingPermission = true;
				// A result already stored is reused, so permission is only requested once per
				// control.
				_permissionResult = _permissionResult ?? await PermissionsManager.CheckPermissionAsync(Permissions.Camera);
				SetupScanner();
			}
			if (_permissionResult != null) {
				_isAskingPermission = false;
			}
		}

		private void SetupScanner() {
			// Without a granted camera permission no scanner is created and the control stays
			// empty.
			if (_permissionResult == null || !_permissionResult.AllGranted) {
				return;
			}

			// Only one scanner fragment is ever attached to this control.
			if (_scanner == null) {
				_scanner = new ScannerFragment(HandleScanResult, controller: unlockController).DisplayAt(this);
			}
		}

		private void HandleScanResult(Result obj) {
			// Results arriving while paused, or with empty text, are dropped so a single code is
			// not checked twice.
			if (_paused || obj.Text.IsNullOrEmpty()) {
				return;
			}
			// Scanning pauses before the check and resumes only when the user dismisses the
			// failure alert.
			PauseScanner();

			// Vibrate...
			Utils.Vibrate();

			if (!Unlock(new ArgumentStore().Add("QRValue", obj.Text))) {
				DWAlertView.Show(L.S["Sorry"], L.S["Sorry, we didn't recognize that..."], ResumeScanner);
			}
		}

		void PauseScanner() {
			_paused = true;
			if (_scanner != null) {
				_scanner.Callback = null;
			}
		}

		void ResumeScanner() {
			_paused = false;
			if (_scanner != null) {
				_scanner.Callback = HandleScanResult;
			}
		}

		/// <summary>
		/// Cleans up internal stuff...
		/// </summary>
		internal override void CleanUp() {
			PauseScanner();
		}

		/// <summary>
		/// Checks the lock.
		/// </summary>
		/// <returns><c>true</c>, if lock is unlocked, <c>false</c> otherwise.</returns>
		/// <param name="arguments">Optional arguments.</param>
		internal override bool Unlock(ArgumentStore arguments) {
			Arg.NotNull("arguments", arguments);

			var scannedValue = arguments.Get<string>("QRValue", null);

			// An empty expected value never matches, so a lock without a configured code cannot be
			// opened by scanning.
			if (string.IsNullOrEmpty(scannedValue) || string.IsNullOrEmpty(ExpectedQRCodeValue)) {
				return false;
			}

			// The match is exact and case-sensitive.
			if (ExpectedQRCodeValue.Equals(scannedValue)) {
				ContentLock.Unlock();
				return true;
			}

			return false;
		}
		#endregion
	}
}
