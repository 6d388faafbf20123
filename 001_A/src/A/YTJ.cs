/*
 * Widget registered as "LockContent" that shows a centered logo above a web view with fixed HTML.
 * ActivityDidWire creates both views and adds them to the root linear layout. OnShow and OnHide
 * then resume and pause the web view.
 */
using System;
using Android.Runtime;
using Android.Views;
using Pelvedor;

namespace A
{
	[QXJ("LockContent")]
	internal sealed class YTJ : WidgetBase
    {
		private DWImageView _logoImage;
		private DWWebView _webView;

        public YTJ() : base(2130903095, 2131427447)
        {
        }

        public YTJ(IntPtr javareference, JniHandleOwnership transfer) : base(javareference, transfer)
        {
        }

        protected override void ActivityDidWire()
        {
			base.ActivityDidWire();

			// -2 in both directions keeps the logo at its own size, centered with 20 above and 10
			// below.
			_logoImage = new DWImageView(base.Context)
			{
				ImageUrl = BIN.N(195356),
				LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(-2, -2)
				{
					Gravity = Android.Views.GravityFlags.CenterHorizontal,
                    TopMargin = 20,
                    BottomMargin = 10
				}

			};

			string key = BIN.N(195429);

		    _webView = new DWWebView(base.Context, ApplicationItem.Style)
			{
				LayoutParameters =  new Android.Widget.LinearLayout.LayoutParams(-1, -2)
				{
					TopMargin = 20,
				}
			};

			_webView.LoadHtml(key, false);

            
			// The views are added in array order, so the logo sits above the web view.
			Pelvedor.AndroidExtensions.AddViews(rootview as Android.Widget.LinearLayout, new View[]
			{
				_logoImage,
				_webView
			});
	    }

        public override void OnShow()
        {
            base.OnShow();

			// Paired with Pause in OnHide, so the web view's state follows the widget's
			// visibility.
			_webView.NotDestroyed(webView => webView.Resume());
        }

        public override void OnHide()
        {
            base.OnHide();

			_webView.NotDestroyed(webView => webView.Pause());
        }
    }
}
