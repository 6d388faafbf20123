using System;
using Android.Runtime;
using Android.Views;

namespace Pelvedor
{
	/// <summary>
	/// Base of the menu screens of another framework version, whose layout root is a
	/// <typeparamref name="TRoot"/>; it is a <see cref="WidgetBase"/>, and its hooks run at the
	/// matching points of WidgetBase's lifecycle.
	/// </summary>
	class FragmentWithNavigationMenu<TRoot> : WidgetBase where TRoot : View
	{
		protected FragmentWithNavigationMenu()
		{
		}

		protected FragmentWithNavigationMenu(int layout, int root)
			: base(layout, root)
		{
		}

		public FragmentWithNavigationMenu(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Runs once the view is created, to look up the menu's views.
		/// </summary>
		protected virtual void OnCreateViewBase()
		{
		}

		/// <summary>
		/// Runs once the screen is wired, to fill the menu from the application item.
		/// </summary>
		protected virtual void OnReload()
		{
		}

		/// <summary>
		/// Runs each time the screen is shown, to set up the action bar for it.
		/// </summary>
		public virtual void UpdateActionBar()
		{
		}

		protected TView GetElement<TView>(int id) where TView : View
		{
			return FindView<TView>(id);
		}

		protected override void Initialize()
		{
			base.Initialize();
			OnCreateViewBase();
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			OnReload();
		}

		public override void OnShow()
		{
			base.OnShow();
			UpdateActionBar();
		}
	}
}
