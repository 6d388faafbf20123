using System;
using Android.Runtime;
using Android.Views;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The name that the menu screens of another framework version (IconGridMenuFragment, the copy of
	/// Pelvedor's Thumbnails; ImageMenuFragment; MailFragment, the copy of MailActivity) give to their base:
	/// <see cref="FragmentWithNavigationMenu{TRoot}"/>, whose hooks run here under that version's names.
	/// </summary>
	class AR<TRoot> : FragmentWithNavigationMenu<TRoot> where TRoot : View
	{
		public AR()
		{
		}

		protected AR(int layout, int root)
			: base(layout, root)
		{
		}

		public AR(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Runs once the view is created, to look up the menu's views (OnCreateViewBase).
		/// </summary>
		protected virtual void GQK()
		{
		}

		/// <summary>
		/// Runs once the screen is wired, to fill the menu from the application item (OnReload).
		/// </summary>
		protected virtual void KQK()
		{
		}

		/// <summary>
		/// The same hook as <see cref="KQK"/> under the name ImageMenuFragment's version gives it.
		/// </summary>
		protected virtual void VIK()
		{
		}

		/// <summary>
		/// Runs each time the screen is shown, to set up the action bar for it (UpdateActionBar).
		/// </summary>
		public virtual void QQK()
		{
		}

		/// <summary>
		/// Closes the screen, as MailActivity does once the composer is started.
		/// </summary>
		protected void RKK()
		{
			Finish();
		}

		protected TView TAK<TView>(int id) where TView : View
		{
			return GetElement<TView>(id);
		}

		protected override void OnCreateViewBase()
		{
			base.OnCreateViewBase();
			GQK();
		}

		protected override void OnReload()
		{
			base.OnReload();
			KQK();
			VIK();
		}

		public override void UpdateActionBar()
		{
			base.UpdateActionBar();
			QQK();
		}
	}
}
