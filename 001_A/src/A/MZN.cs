/*
 * Lock-content page that, once the activity is wired, appends a logo image and a web view showing
 * fixed HTML to the root LinearLayout. It pauses and resumes that web view as the page is hidden
 * or shown.
 */
using System;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Android.Graphics;

namespace A
{
	[CN ("LockContent")]
	internal sealed class MZN : OO
	{
		LinearLayout container;
		DWImageView logoView;
		DWWebView webView;

		public MZN () : base (2130903095, 2131493001)
        {
        }

        public MZN(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void ActivityDidWire ()
        {
        	// The base wiring must run first, because the views below depend on Context,
        	// ApplicationItem and rootview.
        	base.ActivityDidWire ();

			logoView = new DWImageView (Context) {
				ImageUrl = OJK.N (252885),
				LayoutParameters = new LinearLayout.LayoutParams (-2,-2) {
					Gravity = GravityFlags.CenterHorizontal,
					TopMargin = 20,
					BottomMargin = 10
				}
			};

	        var html = OJK.N (252958);
			webView = new DWWebView (Context, ApplicationItem.OT) {
				LayoutParameters = new LinearLayout.LayoutParams (-1, -2) {
					TopMargin = 20
				}
			};
	        webView.LoadHtml (html, false);

	        (rootview as LinearLayout).AddViews (logoView, webView);
        }

        public override void OnShow()
        {
            base.OnShow();

			// Only ActivityDidWire assigns webView, so showing or hiding the page depends on
			// wiring having run.
			webView.NotDestroyed(J => J.Resume());
        }

        public override void OnHide()
        {
            base.OnHide();

			webView.NotDestroyed(J => J.Pause());
        }
	}
}
