using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Pelvedor
{
	/// <summary>
	/// An entry of the action bar or its menu (see ActionsController and ActionList): what it shows
	/// (title, icon) and what it runs (Action, or OnClick with the action itself). Id and Order are
	/// -1 until the controller gives them; IconResource is -1 when there is no icon resource.
	/// </summary>
	internal class AMAction
	{
		/// <summary>
		/// How the icon is sized in the bar: Auto gives the drawable the icon size as bounds, IconSize
		/// resizes it to the icon size, IphoneTrueSize to its size in iPhone points on this device,
		/// Scale to the icon height keeping its proportions.
		/// </summary>
		internal enum IconScaling
		{
			Auto,
			IconSize,
			IphoneTrueSize,
			Scale
		}

		Drawable icon;
		Color iconColor;

		public AMAction()
		{
		}

		/// <summary>
		/// A copy of the action, so changes to the copy leave the original as it is. The menu item it
		/// was bound to is not copied.
		/// </summary>
		public AMAction(AMAction other)
		{
			Id = other.Id;
			Name = other.Name;
			Title = other.Title;
			DisplayName = other.DisplayName;
			ActionIcon = other.ActionIcon;
			Priority = other.Priority;
			Action = other.Action;
			OnClick = other.OnClick;
			Scope = other.Scope;
			Position = other.Position;
			Order = other.Order;
			Enabled = other.Enabled;
			Visible = other.Visible;
			ShowTitleIfSpace = other.ShowTitleIfSpace;
			IconResource = other.IconResource;
			Iconcaling = other.Iconcaling;
			ActionProvider = other.ActionProvider;
			CustomView = other.CustomView;
			icon = other.icon;
			iconColor = other.iconColor;
		}

		public int Id { get; set; } = -1;

		public string Name { get; set; }

		public string Title { get; set; }

		public string DisplayName { get; set; }

		public ActionIcon ActionIcon { get; set; }

		public ActionPriority Priority { get; set; }

		public Action Action { get; set; }

		public Action<AMAction> OnClick { get; set; }

		public ActionScope Scope { get; set; }

		public ActionPosition Position { get; set; }

		public int Order { get; set; } = -1;

		public bool Enabled { get; set; } = true;

		public bool Visible { get; set; } = true;

		/// <summary>
		/// Shown as text when the action has no icon and the bar has room.
		/// </summary>
		public bool ShowTitleIfSpace { get; set; }

		public int IconResource { get; set; } = -1;

		public IconScaling Iconcaling { get; set; }

		public ActionProvider ActionProvider { get; set; }

		public View CustomView { get; set; }

		/// <summary>
		/// The menu item wrapper the controller bound the action to.
		/// </summary>
		internal Controls.ActionBar.ActionItem ActionItem { get; set; }

		/// <summary>
		/// A new icon is tinted with IconColor once that is set.
		/// </summary>
		public Drawable Icon
		{
			get { return icon; }
			set
			{
				icon = value;
				if (icon != null && iconColor != default(Color) && icon.CanColor())
					icon = icon.Mutate().SetColor(iconColor);
			}
		}

		/// <summary>
		/// Tints the icon (when it may be coloured) in this colour.
		/// </summary>
		public Color IconColor
		{
			get { return iconColor; }
			set
			{
				iconColor = value;
				if (icon != null && value != default(Color) && icon.CanColor())
					icon = icon.Mutate().SetColor(value);
			}
		}
	}
}
