/*
 * Shows a masked text field for a password lock. Pressing Done hides the keyboard and passes the
 * typed text to Unlock; on a mismatch it shows an alert and empties the field. Unlock compares the
 * text with the lock's stored Password and opens the content lock on an exact match.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Pelvedor.DataModel;
using MitaDex;
using static Pelvedor.Environment;

namespace Pelvedor.Widgets {
	/// <summary>
	/// Password lock content control.
	/// </summary>
	class LCPasswordControl : LCUnlockControl {
		#region - - - - - - Fields - - - - - -

		private global::Android.Widget.EditText txtPassword;

		#endregion

		#region - - - - - - Constructors - - - - - -

		/// <summary>
		/// Initializes a new instance of the <see cref="LCPasswordControl"/> class.
		/// </summary>
		/// <param name="lockInstance">Lock instance.</param>
		public LCPasswordControl(ContentLock lockInstance, LCUnlockController unlockController) : base(unlockController.Context) {
			Arg.NotNull("lockInstance", lockInstance);
			Arg.NotNull("unlockController", unlockController);

			// Both fields are set before Initialize, which builds the field with
			// unlockController.Context; the single-argument constructor neither sets
			// unlockController nor calls Initialize.
			ContentLock = lockInstance;
			this.unlockController = unlockController;

			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LCPasswordControl"/> class.
		/// </summary>
		/// <param name="instance">Instance.</param>
		public LCPasswordControl(ContentLock instance) : base(instance) { }
		#endregion

		#region - - - - - - Methods - - - - - -

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		internal override void Initialize() {
			txtPassword = new global::Android.Widget.EditText(unlockController.Context);
			txtPassword.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
			txtPassword.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
			txtPassword.TransformationMethod = PasswordTransformationMethod.Instance;
			txtPassword.ImeOptions = ImeAction.Done;

			// White at alpha 120 of 255, so the background partly shows through; the border reuses
			// the hint text color.
			txtPassword.SetBackgroundColor(new Color(255, 255, 255, 120));

			txtPassword.EditorAction += OnDoneAction;
			txtPassword.Hint = L.S["Please enter the password"];

			txtPassword.Gravity = GravityFlags.CenterVertical;

			txtPassword.SetBorder(new Color(txtPassword.CurrentHintTextColor), 1, radius: 10);
			txtPassword.SetPadding(15.Ios());
			txtPassword.SetMargin(25.Ios());

			AddView(txtPassword, txtPassword.LayoutParameters);
		}

		void OnDoneAction(object sender, TextView.EditorActionEventArgs e) {
			// The text is captured here, before a failed attempt clears the field.
			var args = new ArgumentStore().Add("Password", txtPassword.Text);

			var imm = Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
			imm.HideSoftInputFromWindow(txtPassword.WindowToken, 0);
			txtPassword.ClearFocus();
			if (!Unlock(args)) {
				DWAlertView.Show(L.S["Incorrect password"], L.S["The password is incorrect."]);
				txtPassword.Text = string.Empty;
			}
		}

		/// <summary>
		/// Cleans up internal stuff...
		/// </summary>
		internal override void CleanUp() {
			// Unsubscribes only while the native view still exists.
			if (!txtPassword.IsDisposed()) {
				txtPassword.EditorAction -= OnDoneAction;
			}
		}

		/// <summary>
		/// Checks the lock.
		/// </summary>
		/// <returns><c>true</c>, if lock is unlocked, <c>false</c> otherwise.</returns>
		/// <param name="arguments">Optional arguments.</param>
		internal override bool Unlock(ArgumentStore arguments) {
			Arg.NotNull("arguments", arguments);

			// A lock with no stored password never unlocks. Otherwise the match must be exact and
			// case-sensitive, and an absent entry (null) fails.
			var password = ContentLock["Password"];
			var passwordToTest = arguments.Get<string>("Password", null);

			if (password != null && password.Equals(passwordToTest)) {
				ContentLock.Unlock();
				return true;
			} else {
				return false;
			}
		}
		#endregion
	}
}
