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

        protected override void HVL ()
        {
        	base.HVL ();

			logoView = new DWImageView (YIN) {
				ImageUrl = OJK.N (252885),
				LayoutParameters = new LinearLayout.LayoutParams (-2,-2) {
					Gravity = GravityFlags.CenterHorizontal,
					TopMargin = 20,
					BottomMargin = 10
				}
			};

	        var html = OJK.N (252958);
			webView = new DWWebView (YIN, ApplicationItem.OT) {
				LayoutParameters = new LinearLayout.LayoutParams (-1, -2) {
					TopMargin = 20
				}
			};
	        webView.YIN (html, false);

	        (FB as LinearLayout).T (logoView, webView);
        }

        public override void EVL()
        {
            base.EVL();

			webView.NotDestroyed(J => J.DIN());
        }

        public override void UVL()
        {
            base.UVL();

			webView.NotDestroyed(J => J.SIN());
        }
	}
}
