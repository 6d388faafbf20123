/*
 * Password unlock view whose G adds one masked text field. Pressing the keyboard's action key
 * hides the keyboard, clears focus and compares the typed text with the password stored in the
 * content lock. A match unlocks with no duration, and a mismatch shows a message and empties the
 * field. U detaches the editor handler unless the field has already been disposed.
 */
using System;

using Android.Text;
using Android.Text.Method;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Pelvedor;

namespace A
{
	internal sealed class TZN : IZN
	{
		EditText passwordField;

        public TZN (MTN contentLock, XZN parent) : base (parent.Context)
        {
			PEL.Q (OJK.N (65314), contentLock);
			PEL.Q (OJK.N (65339), parent);

			ContentLock = contentLock;
			O = parent;

			G ();
        }

        public TZN (MTN contentLock) : base (contentLock)
        {
        }

        internal override void G ()
        {
			// The field uses the parent's context, so O must be set before G runs, as the
			// two-argument constructor does.
			passwordField = new EditText (O.Context)
			{
				LayoutParameters 	= new LayoutParams (-1,-2),
				InputType 			= InputTypes.ClassText | InputTypes.TextVariationPassword,
                TransformationMethod = PasswordTransformationMethod.Instance,
				ImeOptions 			= ImeAction.Done
			};
			passwordField.SetBackgroundColor (new Color (255, 255, 255, 120));
			passwordField.EditorAction += OnEditorAction;
			passwordField.Hint 		= AK.J [OJK.N (248114)];
			passwordField.Gravity 	= GravityFlags.CenterVertical;
			passwordField.SetBorder (new Color (passwordField.CurrentHintTextColor), 1, 10);
			Pelvedor.AndroidExtensions.SetPadding (passwordField, Pelvedor.AndroidExtensions.Ios (15));
			Pelvedor.AndroidExtensions.SetMargin (passwordField, Pelvedor.AndroidExtensions.Ios (25));

			AddView (passwordField, passwordField.LayoutParameters);
        }

		void OnEditorAction (object sender, TextView.EditorActionEventArgs e) {
			// The typed text goes under the same key that H reads back and that the lock stores
			// its password under.
			VBL credentials = new VBL ()
				.J (OJK.N (200096), passwordField.Text);

			// The result of hiding the keyboard is not used, and the check proceeds either way.
			bool hidden = ((InputMethodManager) Context.GetSystemService (OJK.N (22473)))
				.HideSoftInputFromWindow (passwordField.WindowToken, HideSoftInputFlags.None);
			passwordField.ClearFocus ();

			if (!H (credentials)) {
				NS.Q (AK.J [OJK.N (252565)], AK.J [OJK.N (252602)]);
				passwordField.Text = string.Empty;
			}
		}

		internal override void U ()
		{
			if (!Pelvedor.AndroidExtensions.IsDisposed (passwordField)) {
				passwordField.EditorAction -= OnEditorAction;
			}
		}

		internal override bool H (VBL Q)
		{
			PEL.Q (OJK.N (65050), Q);

			string expected = ContentLock [OJK.N (200096)];
			string entered = Q.J<string> (OJK.N (200096), null);

			// A lock without a stored password never unlocks, and the comparison is exact and
			// case-sensitive.
			if (expected != null && expected.Equals (entered)) {
				ContentLock.Unlock (null, default (TimeSpan));
				return true;
			}

			return false;
		}
	}
}
