/*
 * Renders the LockContent widget placeholder: a centered lock image above a web view explaining
 * that the lock building block is placed above the content it protects. ActivityDidWire creates
 * both views and appends them to the root view, which must be a LinearLayout. OnShow and OnHide
 * resume and pause the web view.
 */
using System;
using Android.Views;
using Android.Widget;

namespace Pelvedor.Widgets
{
    [Widget("LockContent")]
    class LCPlaceholder : WidgetBase
    {
        private LinearLayout linContent;
        
        private DWImageView imgLocked;

        private DWWebView wvHeader;

        public LCPlaceholder() : base(Resource.Layout.widget_content_placeholder, Resource.String.building_block_lock_name_de) { }

        public LCPlaceholder(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner)
        {
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            imgLocked = new DWImageView(Context);
            imgLocked.ImageUrl = "d1db4d74-170c-405e-8aa4-194cf379e651";
            imgLocked.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterHorizontal,
                TopMargin = 20,
                BottomMargin = 10
            };

            var description = "<p style=\"text-align:center;\">You can use the lock building block to lock certain content in your app.</p>" +
                              "<p style=\"text-align:center;\">Place the building blocks you want to protect with this lock underneath this building block.</p>";

            // The web view takes its styling from the widget's application item.
            wvHeader = new DWWebView(Context, ApplicationItem.Style);
            wvHeader.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                TopMargin = 20
            };
            wvHeader.LoadHtml(description);

            (rootview as LinearLayout).AddViews(
                imgLocked,
                wvHeader
            );
        }

        /// <summary>
        /// Keeps the header web view running only while the widget is visible; OnHide does the
        /// reverse.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            wvHeader.NotDestroyed(v => v.Resume());
        }

        public override void OnHide()
        {
            base.OnHide();
            wvHeader.NotDestroyed(v => v.Pause());
        }
    }
}
