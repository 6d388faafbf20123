/*
 * Binds a menu item to an action object and keeps the menu item only through a weak reference, so
 * this binding does not hold it alive. The constructor stores both and starts loading the icon,
 * which may swap the action's drawable for a resized copy chosen by the action's sizing mode.
 * Refresh copies enabled and visible state onto the menu item and then applies one of: an action
 * provider, an action view or the dimmed-or-full drawable icon. SetEnabled updates both the menu
 * item and the action, then fades or sets the drawable's alpha.
 */
using System;

using Android.Graphics.Drawables;
using Android.Support.V4.View;
using Android.Views;

using Pelvedor;

using Com.NineOldAndroids.Animations;

namespace A
{
	sealed class DrawerActionItem
	{
		internal DrawerActionItem(IMenuItem menuItem, JY action)
		{
			MenuItem = menuItem;
			Action = action;
			this.LoadIcon();
		}

		internal static readonly int IconSize;
		/// <summary>
		/// Alpha out of 255 used for disabled icons, roughly 45% opacity.
		/// </summary>
		internal const int DisabledAlpha = 114;
		private WeakReference<IMenuItem> menuItemReference;
		private JY action;


		static DrawerActionItem()
		{
			// Computed once for all instances: 32.Dip() multiplied by MOL.ML, truncated to an int.
			IconSize = (int)(32.Dip() * MOL.ML);
		}

		internal IMenuItem MenuItem
		{
			get
			{
				IMenuItem menuItem;
				// Yields null both when no item was ever set and when the item has been collected.
				return this.menuItemReference != null && this.menuItemReference.TryGetTarget(out menuItem) ? menuItem : null;
			}
			set
			{
				this.menuItemReference = WG.T(this.menuItemReference, value);
			}
		}
		internal JY Action
		{
			get
			{
				return this.action;
			}
			set
			{
				this.action = value;
			}
		}

		internal void Refresh(IMenuItem menuItem = null)
		{
			if (menuItem != null)
			{
				MenuItem = menuItem;
			}
			// Nothing can be applied unless both ends of the binding are still present.
			if (MenuItem == null || Action == null)
				return;

			MenuItem.SetEnabled(Action.W);
			MenuItem.SetVisible(Action.Visible);
			// Only the first non-null of provider, action view and drawable is applied, in that
			// order of precedence.
			if (Action.H != null)
			{
				MenuItemCompat.SetActionProvider(MenuItem, Action.H);
			}
			else if (Action.U != null)
			{
				MenuItem.SetActionView(Action.U);
			}
			else if (!Action.T.T())
			{
				// Alpha is set before the icon is assigned so a disabled item appears dimmed at
				// once.
				Action.T.SetAlpha(MenuItem.IsEnabled ? 255 : DisabledAlpha);
				MenuItem.SetIcon(Action.T);
			}
			else
			{
				Action.C = true;
			}
		}

		internal void SetEnabled(bool enabled = true, bool animate = true)
		{
			IMenuItem menuItem = MenuItem;
			if (menuItem == null)
				return;
			// Returning when the state already matches keeps the fade from replaying.
			if (menuItem.IsEnabled == enabled)
				return;
			menuItem.SetEnabled(enabled);
			Action.W = enabled;
			if (!Action.T.T())
			{
				if (animate)
				{
					// The fade runs from the opposite alpha to the target; enabling animates 114
					// to 255, disabling 255 to 114.
					int x = enabled ? DisabledAlpha : 255;
					int y = enabled ? 255 : DisabledAlpha;
					int[] values = { x, y };
					ObjectAnimator objectAnimator = ObjectAnimator.OfInt(Action.T, OJK.N(27762), values);
					objectAnimator.Start();
				}
				else
				{
					// IsEnabled was already changed above, so this reads the new state.
					Action.T.SetAlpha(menuItem.IsEnabled ? 255 : DisabledAlpha);
				}
			}
		}

		/// <summary>
		/// Being async void, everything before the first await runs inside the constructor; any
		/// resized drawable replaces Action.T only after the constructor has returned.
		/// </summary>
		private async void LoadIcon()
		{
			if (Action.T == null)
				if (Action.J != -1)
					Action.T = QE.I(Action.J).Mutate();
			if (Action.T.T())
			{
				return;
			}
			switch (Action.V)
			{
				case JY.PY.J:
					int iWidth = Action.T.IntrinsicWidth.IphoneTrueSize();
					int iHeight = Action.T.IntrinsicHeight.IphoneTrueSize();
					Action.T = await QE.I((View)null, Action.T, iWidth, iHeight, CacheMode.Persistent);
					break;
				case JY.PY.I:
					// Keeps the aspect ratio at a height of IconSize; a 64x32 drawable with
					// IconSize 64 becomes 128 wide.
					float width = (float)(Action.T.IntrinsicWidth * IconSize) / (float)Action.T.IntrinsicHeight;
					Action.T = await QE.I((View)null, Action.T, (int)width, IconSize, CacheMode.Persistent);
					break;
				case JY.PY.Q:
					break;
				case JY.PY.N:
					// A square of IconSize, with Fill gravity stretching a bitmap drawable to
					// cover it.
					Action.T.SetBounds(0, 0, IconSize, IconSize);
					WG.Q<BitmapDrawable>(Action.T, bitmap => { bitmap.Gravity = GravityFlags.Fill; });
					break;
				case JY.PY.T:
					Drawable scaled;
					scaled = await QE.I((View)null, Action.T, IconSize, IconSize, CacheMode.Persistent);
					Action.T = scaled;
					break;
			}
		}
	}
}
