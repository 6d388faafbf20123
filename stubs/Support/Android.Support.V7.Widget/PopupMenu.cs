// Stand-in for the support library's Android.Support.V7.Widget.PopupMenu: a menu that pops up next to a view. Choosing
// one of its items calls the item-click listener and closes the menu. The menus up are kept, the latest last, for the
// host to show and tap.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V7.Widget
{
	public partial class PopupMenu : Java.Lang.Object
	{
		static readonly List<PopupMenu> showing = new List<PopupMenu>();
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

		// The menus up, the latest last.
		internal static IReadOnlyList<PopupMenu> Showing
		{
			get { lock (showing) return showing.ToArray(); }
		}

		public void Show()
		{
			IsShowing = true;
			lock (showing)
				showing.Add(this);
		}

		public void Dismiss()
		{
			IsShowing = false;
			lock (showing)
				showing.Remove(this);
		}

		// A tap on the item with the title, as a finger chooses it; false when the menu has no such item.
		internal bool Choose(string title)
		{
			for (int i = 0; i < menu.Size(); i++)
				if (menu.GetItem(i) is MenuItemImpl item && item.IsVisible && item.TitleFormatted?.ToString() == title)
				{
					// The menu closes on a chosen item, whoever handles it.
					menu.Perform(item);
					Dismiss();
					return true;
				}
			return false;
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
