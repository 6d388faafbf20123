/*
 * Keeps a toggled flag for a photo view. A nested handler flips the flag, calls G on its owner,
 * and then passes the new state to the callback if one is set.
 */
namespace A {
	using System;

	using Android.Graphics;
	using Android.Widget;
	using Android.Views;
	using Android.App;
	using Android.Content.PM;
	using Android.OS;
	using Android.Media;
	using Android.Views.Animations;

	internal sealed class TogglePhotoView : PQN {
		bool isToggled;

		protected override void G() { base.G(); }

		sealed class ToggleHandler {
			public TogglePhotoView Owner;
			public System.Action<bool> Callback;

			internal bool Toggle() {
				this.Owner.isToggled = !this.Owner.isToggled;
				this.Owner.G();
				if (this.Callback != null)
					this.Callback(this.Owner.isToggled);
				return true;
			}
		}
	}
}
