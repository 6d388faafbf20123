/*
 * Shows a fixed locked-content notice made of an image and an HTML block, added to the root
 * LinearLayout of the layout given to the base constructor. QBI builds both views in code. NBI and
 * UBI resume and pause the web view through NotDestroyed.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;
using System;

using static Pelvedor.AndroidExtensions;

namespace Pelvedor
{

    [Pelvedor.Widget("LockContent")]
    internal sealed class LockedContentController : global::A.VK
    {
        private LinearLayout m_Root;
        private DWImageView m_Image;
        private DWWebView m_WebView;

        public LockedContentController() : base(2130903095, Resource.Id.RootContainer) { }

        public LockedContentController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        protected override void QBI()
        {
            base.QBI();
            m_Image = new DWImageView(Context);
            // The image URL and the string passed to LoadHtml are both fixed, so the notice is the
            // same for every item; only the web view's style comes from ApplicationItem.
            m_Image.ImageUrl = "LockedContentImg";
            m_Image.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterHorizontal,
				TopMargin = 20,
				BottomMargin = 10
            };
            var name = "LockedContentTitle";
            m_WebView = new DWWebView(Context, ApplicationItem.Style);
            m_WebView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
            {
                TopMargin = 20,
            };
            m_WebView.LoadHtml(name, false);

            // The image is passed first, so it comes before the web view in the layout.
            GetRootViewAs<LinearLayout>().AddViews(m_Image, m_WebView);
        }

        public override void NBI()
        {
            base.NBI();
            m_WebView.NotDestroyed(static webView => webView.Resume());
        }
        public override void UBI()
        {
            base.UBI();
            m_WebView.NotDestroyed(static webView => webView.Pause());
        }
    }
}
