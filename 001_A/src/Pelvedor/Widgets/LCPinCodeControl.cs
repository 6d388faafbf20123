using System;
using MitaDex;
using static Pelvedor.Environment;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Pelvedor.IoC;

namespace Pelvedor.Widgets {
	/// <summary>
	/// Pin code lock content control.
	/// </summary>
	class LCPinCodeControl : LCUnlockControl {
		#region - - - - - - Fields - - - - - -

		/// <summary>
		/// Created in Initialize; CleanUp unhooks its editor action.
		/// </summary>
		private global::Android.Widget.EditText txtPinCode;

		#endregion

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
			txtPinCode = new global::Android.Widget.EditText(unlockController.Context);
			txtPinCode.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
			txtPinCode.InputType = InputTypes.ClassNumber | InputTypes.NumberVariationPassword;
			txtPinCode.TransformationMethod = PasswordTransformationMethod.Instance;
			txtPinCode.ImeOptions = ImeAction.Done;

			txtPinCode.SetBackgroundColor(new Color(255, 255, 255, 120));

			txtPinCode.EditorAction += OnDoneAction;
			txtPinCode.Hint = L.S["Please enter the pincode"];

			txtPinCode.Gravity = GravityFlags.CenterVertical;

			txtPinCode.SetBorder(new Color(txtPinCode.CurrentHintTextColor), 1, radius: 10);
			txtPinCode.SetPadding(15.Ios());
			txtPinCode.SetMargin(25.Ios());

			AddView(txtPinCode, txtPinCode.LayoutParameters);
		}

		/// <summary>
		/// The first pin is stored by the user-bound lock; after that a pin unlocks or shows the alert.
		/// </summary>
		void OnDoneAction(object sender, TextView.EditorActionEventArgs e) {
			var pinCode = txtPinCode.Text;

			var imm = Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
			imm.HideSoftInputFromWindow(txtPinCode.WindowToken, 0);
			txtPinCode.ClearFocus();
			txtPinCode.Text = string.Empty;

			if (ContentLock.UserBoundLock.RequiredInitialUserSetup) {
				HandleInitialSetup(pinCode);
			} else {
				HandlePasswordEntrySuccess(pinCode);
			}
		}

		/// <summary>
		/// Cleans up internal stuff...
		/// </summary>
		internal override void CleanUp() {
			if (!txtPinCode.IsDisposed()) {
				txtPinCode.EditorAction -= OnDoneAction;
			}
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
