// The menu that the stand-in hands to OnCreateOptionsMenu and to popup menus (the device's MenuBuilder): items in
// order, found by id; PerformIdentifierAction runs an item's listener as a tap on it does.
using System.Collections.Generic;
using System.Linq;

namespace Android.Views
{
	internal sealed partial class MenuBuilder : Java.Lang.Object, IMenu
	{
		readonly List<MenuItemImpl> items = new List<MenuItemImpl>();

		// Called when an item without a listener of its own is chosen (the activity's OnOptionsItemSelected).
		public System.Func<IMenuItem, bool> ItemSelected { get; set; }

		public IMenuItem Add(Java.Lang.ICharSequence title)
		{
			return Add(0, 0, 0, title);
		}

		public IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title)
		{
			MenuItemImpl item = new MenuItemImpl(groupId, itemId, order, title);
			int index = items.Count;
			while (index > 0 && items[index - 1].Order > order)
				index--;
			items.Insert(index, item);
			return item;
		}

		public IMenuItem FindItem(int id)
		{
			return items.FirstOrDefault(i => i.ItemId == id);
		}

		public IMenuItem GetItem(int index)
		{
			return items[index];
		}

		public void RemoveItem(int id)
		{
			items.RemoveAll(i => i.ItemId == id);
		}

		public void Clear()
		{
			items.Clear();
		}

		public int Size()
		{
			return items.Count;
		}

		public bool HasVisibleItems
		{
			get { return items.Any(i => i.IsVisible); }
		}

		public void SetGroupVisible(int group, bool visible)
		{
			foreach (MenuItemImpl item in items.Where(i => i.GroupId == group))
				item.SetVisible(visible);
		}

		public void SetGroupEnabled(int group, bool enabled)
		{
			foreach (MenuItemImpl item in items.Where(i => i.GroupId == group))
				item.SetEnabled(enabled);
		}

		public bool PerformIdentifierAction(int id, MenuPerformFlags flags)
		{
			MenuItemImpl item = (MenuItemImpl)FindItem(id);
			return item != null && Perform(item);
		}

		// Chooses an item as a tap does: its own listener first, then the menu's owner.
		internal bool Perform(MenuItemImpl item)
		{
			if (!item.IsEnabled || !item.IsVisible)
				return false;
			if (item.IsCheckable)
				item.SetChecked(!item.IsChecked);
			if (item.ClickListener != null && item.ClickListener.OnMenuItemClick(item))
				return true;
			return ItemSelected != null && ItemSelected(item);
		}
	}
}
