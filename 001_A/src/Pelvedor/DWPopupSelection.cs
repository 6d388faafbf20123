/*
 * Builds a vertical list of clickable items from a markup template and shows it in a popup window.
 * Each AddItem call builds one item view under this layout from a template definition that is
 * parsed once and cached. It fills the item's image and title controls and hooks the item's click
 * to raise Click with the caller's id. Popup measures the layout at its natural size and opens a
 * PopupWindow of that size.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;

namespace Pelvedor
{
    class DWPopupSelection : LinearLayout
    {
        private LayoutDefinition definition;
        /// <summary>
        /// Markup for each item; it is parsed only on the first AddItem, so changing it afterwards
        /// has no effect on this instance.
        /// </summary>
        public string ItemTemplate = @"  <container direction=""vertical"" padding=""0"" backgroundColor=""#00FF00""><image name=""image"" width=""33"" height=""33"" padding=""11,0,11,11"" /><label name=""title"" padding=""11"" /></container>";
        /// <summary>
        /// Raised with the clickId that was given to AddItem for the tapped item.
        /// </summary>
        public event Action<int> Click;

        public DWPopupSelection(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private void Initialize()
        {
            this.SetBackgroundColor(Color.Red);
            this.SetPadding(5, 5, 5, 5);
        }

        public DWPopupSelection(Context context) : base(context)
        {
            this.Orientation = Orientation.Vertical;
        }

        private void InitTemplate()
        {
            if (definition == null)
                definition = LayoutTemplate.LoadDefinition(ItemTemplate);
        }

        public void AddItem(string title, string image, int clickId, Style style)
        {
            InitTemplate();
            var template = LayoutManager.BuildView(definition, Context, this, style);

            Scripting.ControlProxy label;

            // Both lookups reuse one variable; a template lacking either named control just leaves
            // that value unset.
            if (template.Controls.TryGetValue("image", out label))
                label.Value = image;

            if (template.Controls.TryGetValue("title", out label))
                label.Value = title;

            EventHandler OnClick = (s, e) => { DoClick(clickId); };

            // The handler is detached when the built template is disposed, so the item view stops
            // calling DoClick after that.
            template.OnDispose += () => { template.VisualRoot.Click -= OnClick; };
            template.VisualRoot.Click += OnClick;
        }

        public void DoClick(int id)
        {
            Click?.Invoke(id);
        }

        public PopupWindow Popup(View view, GravityFlags gravity)
        {
            // Measure(0, 0) passes UNSPECIFIED specs on both axes, so the measured size is the
            // content's natural size, which then sizes the popup.
            this.Measure(0, 0);

            var p = new PopupWindow(this, MeasuredWidth, MeasuredHeight);
            // With zero offsets, placement comes from gravity alone within the window of the given
            // view; the caller owns the returned window and dismisses it.
            p.ShowAtLocation(view, gravity, 0, 0);

            return p;
        }
    }
}
