using System;
using MitaDex;
using static Pelvedor.Environment;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Android.Content;
using Android.Views;
using Pelvedor.IoC;

namespace Pelvedor.Widgets {
	/// <summary>
	/// Pin code lock content control.
	/// </summary>
	class LCPinCodeControl : LCUnlockControl {
		#region - - - - - - Constructors - - - - - -

		/// <summary>
		/// Initializes a new instance of the <see cref="LCPinCodeControl"/> class.
		/// </summary>
		/// <param name="lockInstance">Lock instance.</param>
		public LCPinCodeControl(ContentLock lockInstance, LCUnlockController unlockController) : base(lockInstance) {
			Arg.NotNull("lockInstance", lockInstance);
			Arg.NotNull("unlockController", unlockController);

			ContentLock = lockInstance;
			this.unlockController = unlockController;

			// Initialize builds no view, so this control adds no input of its own.
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LCPinCodeControl"/> class.
		/// </summary>
		/// <param name="instance">Instance.</param>
		public LCPinCodeControl(ContentLock instance) : base(instance) { }
		#endregion

		#region - - - - - - Methods - - - - - -

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		internal override void Initialize() {
		}

		/// <summary>
		/// Cleans up internal stuff...
		/// </summary>
		internal override void CleanUp() {
		}

		/// <summary>
		/// After the first PIN is stored by the user-bound lock, the same PIN unlocks right away.
		/// </summary>
		void HandleInitialSetup(string pinCode) {
			var args = new ArgumentStore().Add("PinCode", pinCode);

			if (ContentLock.UserBoundLock.PerformInitialSetup(args)) {
				Unlock(args);
			}
		}

		/// <summary>
		/// A wrong PIN shows an alert with a retry button.
		/// </summary>
		void HandlePasswordEntrySuccess(string pinCode) {
			var args = new ArgumentStore().Add("PinCode", pinCode);

			if (!Unlock(args)) {
				ServiceLocator.Default
							  .Resolve<IUIService>()
							  .ShowAlertMessage(L.S["Invalid pincode"], L.S["The pincode you've entered is incorrect."], new string[] { L.S["Retry"] });
			}
		}

		void HandleToMuchRetries() {
		}

		/// <summary>
		/// Checks the lock.
		/// </summary>
		/// <returns><c>true</c>, if lock is unlocked, <c>false</c> otherwise.</returns>
		/// <param name="arguments">Optional arguments.</param>
		internal override bool Unlock(ArgumentStore arguments) {
			// Arguments are required; the user-bound lock checks the PIN and receives the same
			// arguments when it unlocks.
			Arg.NotNull("arguments", arguments);

			if (ContentLock.UserBoundLock.TryToUnlock(arguments)) {
				ContentLock.Unlock(arguments);
				return true;
			} else {
				return false;
			}
		}
		#endregion
	}
}
