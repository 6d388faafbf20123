/*
 * Mirrors an action's settings onto an Android menu item: its enabled and visible flags, and then
 * one way of showing it, chosen in this order: action provider, custom view, icon, or title. The
 * menu item is held only through a weak reference, so each method checks it for null first and
 * does nothing once it has gone. The constructor runs Update once. Later Update calls can swap in
 * a new menu item, and SetEnabled keeps the item, the action and the icon's alpha in step.
 */
namespace Pelvedor.Controls.ActionBar {
    using global::Android.Views;
    using Com.NineOldAndroids.Animations;
    using global::Android.Graphics.Drawables;
    using System;

    internal class ActionItem {
        /// <summary>
        /// Icon alpha for disabled items; Update and SetEnabled set 255 for enabled ones.
        /// </summary>
        internal const int DISABLED_ALPHA = 0x72;
        internal static readonly int ICON_SIZE = (int)(32.Dip() * SystemInfo.ScreenDensity);
        /// <summary>
        /// Weak so this wrapper does not keep the menu item alive; Item returns null after the item
        /// is collected.
        /// </summary>
        private System.WeakReference<IMenuItem> _Item;

        internal IMenuItem Item {
            get { return this._Item.GetTarget(); }
            set { this._Item = this._Item.SetTargetOrCreate(value); }
        }

        internal AMAction Action {
            get;
            set;
        }

        internal ActionItem(IMenuItem item, AMAction action) {
            this.Item = item;
            this.Action = action;
            this.Update();
        }

        internal void Update(IMenuItem item = null) {
            if (item != null)
                this.Item = item;

            if (this.Item == null || this.Action == null)
                return;

            this.Item.SetEnabled(this.Action.Enabled);
            this.Item.SetVisible(this.Action.Visible);

            if (this.Action.ActionProvider != null)
                global::Android.Support.V4.View.MenuItemCompat.SetActionProvider(this.Item, this.Action.ActionProvider);
            else if (this.Action.CustomView != null)
                this.Item.SetActionView(this.Action.CustomView);
            else if (!this.Action.Icon.IsDisposed()) {
                // Reads IsEnabled after SetEnabled above, so the icon's alpha matches the action's
                // Enabled value.
                this.Action.Icon.SetAlpha(this.Item.IsEnabled ? 255 : DISABLED_ALPHA);
                this.Item.SetIcon(this.Action.Icon);
            }
            else
                this.Action.ShowTitleIfSpace = true;
        }

        internal void SetEnabled(bool enabled = true, bool animate = true) {
            var item = this.Item;
            if (item == null)
                return;
            // Returning when nothing changes leaves Action.Enabled untouched and avoids replaying
            // the fade animation.
            if (item.IsEnabled == enabled)
                return;

            item.SetEnabled(enabled);
            this.Action.Enabled = enabled;

            // recolor
            if (!this.Action.Icon.IsDisposed()) {
                if (animate) {
                    // Enabling fades from the disabled alpha up to 255; disabling runs the same
                    // range in reverse.
                    var from = enabled ? DISABLED_ALPHA : 255;
                    var to = enabled ? 255 : DISABLED_ALPHA;
                    ObjectAnimator.OfInt(this.Action.Icon, "alpha", from, to).Start();
                } else
                    this.Action.Icon.SetAlpha(item.IsEnabled ? 255 : DISABLED_ALPHA);
            }
        }

        private async void ResizeIcon() {
            // Loads from IconResource only when no icon is set and the resource id isn't -1.
            // Mutate gives a drawable whose alpha changes don't affect other users of the same
            // resource.
            if (this.Action.Icon == null && this.Action.IconResource != -1)
                this.Action.Icon = ImageHandler.GetResourceDrawable(this.Action.IconResource).Mutate();

            if (this.Action.Icon.IsDisposed())
                return;

            switch (this.Action.Iconcaling) {
                case AMAction.IconScaling.Auto:
                    this.Action.Icon.SetBounds(0, 0, ICON_SIZE, ICON_SIZE);
                    this.Action.Icon.Is<BitmapDrawable>(bd => bd.Gravity = GravityFlags.Fill);

                    break;
                case AMAction.IconScaling.IconSize:
                    this.Action.Icon = await ImageHandler.GetResizedDrawableAsync(null, this.Action.Icon, ICON_SIZE, ICON_SIZE, CacheMode.Persistent);
                    break;
                case AMAction.IconScaling.IphoneTrueSize:
                    var width = this.Action.Icon.IntrinsicWidth.IphoneTrueSize();
                    var height = this.Action.Icon.IntrinsicHeight.IphoneTrueSize();
                    this.Action.Icon = await ImageHandler.GetResizedDrawableAsync(null, this.Action.Icon, width, height, CacheMode.Persistent);
                    break;
                case AMAction.IconScaling.Scale:
                    // Keeps the aspect ratio at ICON_SIZE height: a 64x32 icon with ICON_SIZE 96
                    // gives 64*96/32.0 = 192 wide.
                    var width2 = this.Action.Icon.IntrinsicWidth * ICON_SIZE / (float)this.Action.Icon.IntrinsicHeight;
                    this.Action.Icon = await ImageHandler.GetResizedDrawableAsync(null, this.Action.Icon, (int)width2, ICON_SIZE, CacheMode.Persistent);
                    break;
                default:
                    break;
            }
        }
    }
}
