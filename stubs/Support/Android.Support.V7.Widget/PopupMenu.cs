// Stand-in for the support library's Android.Support.V7.Widget.PopupMenu: a menu that pops up next to a view. Choosing
// one of its items calls the item-click listener and closes the menu.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V7.Widget
{
	public partial class PopupMenu : Java.Lang.Object
	{
		readonly MenuBuilder menu = new MenuBuilder();
		IOnMenuItemClickListener listener;

		public PopupMenu(Context context, global::Android.Views.View anchor)
		{
			Anchor = anchor;
			menu.ItemSelected = OnItemSelected;
		}

		protected PopupMenu(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public IMenu Menu
		{
			get { return menu; }
		}

		// The view the menu pops up next to.
		internal global::Android.Views.View Anchor { get; private set; }

		// Whether the menu is up.
		internal bool IsShowing { get; private set; }

		public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener)
		{
			this.listener = listener;
		}

		public void Show()
		{
			IsShowing = true;
		}

		public void Dismiss()
		{
			IsShowing = false;
		}

		bool OnItemSelected(IMenuItem item)
		{
			Dismiss();
			return listener != null && listener.OnMenuItemClick(item);
		}

		public interface IOnMenuItemClickListener : IJavaObject
		{
			bool OnMenuItemClick(IMenuItem item);
		}
	}
}
