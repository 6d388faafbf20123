// The item of a MenuBuilder (the device's MenuItemImpl): title, icon, state and listener, kept as set.
using Android.Graphics.Drawables;

namespace Android.Views
{
	internal sealed partial class MenuItemImpl : Java.Lang.Object, IMenuItem
	{
		bool enabled = true, visible = true, checkable, isChecked;

		public MenuItemImpl(int groupId, int itemId, int order, Java.Lang.ICharSequence title)
		{
			GroupId = groupId;
			ItemId = itemId;
			Order = order;
			TitleFormatted = title;
		}

		public int ItemId { get; private set; }

		public int GroupId { get; private set; }

		public int Order { get; private set; }

		public Java.Lang.ICharSequence TitleFormatted { get; private set; }

		public IMenuItem SetTitle(Java.Lang.ICharSequence title)
		{
			TitleFormatted = title;
			return this;
		}

		public Drawable Icon { get; private set; }

		public IMenuItem SetIcon(Drawable icon)
		{
			Icon = icon;
			return this;
		}

		public bool IsEnabled
		{
			get { return enabled; }
		}

		public IMenuItem SetEnabled(bool enabled)
		{
			this.enabled = enabled;
			return this;
		}

		public bool IsVisible
		{
			get { return visible; }
		}

		public IMenuItem SetVisible(bool visible)
		{
			this.visible = visible;
			return this;
		}

		public bool IsCheckable
		{
			get { return checkable; }
		}

		public IMenuItem SetCheckable(bool checkable)
		{
			this.checkable = checkable;
			return this;
		}

		public bool IsChecked
		{
			get { return isChecked; }
		}

		public IMenuItem SetChecked(bool @checked)
		{
			isChecked = @checked;
			return this;
		}

		public View ActionView { get; private set; }

		public IMenuItem SetActionView(View view)
		{
			ActionView = view;
			return this;
		}

		public ActionProvider ActionProvider { get; private set; }

		public IMenuItem SetActionProvider(ActionProvider actionProvider)
		{
			ActionProvider = actionProvider;
			return this;
		}

		public ShowAsAction ShowAsAction { get; private set; }

		public void SetShowAsAction(ShowAsAction actionEnum)
		{
			ShowAsAction = actionEnum;
		}

		internal IMenuItemOnMenuItemClickListener ClickListener { get; private set; }

		public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener)
		{
			ClickListener = menuItemClickListener;
			return this;
		}

		public override string ToString()
		{
			return TitleFormatted != null ? TitleFormatted.ToString() : string.Empty;
		}
	}
}
