/*
 * Sets up a list screen of HKB items. J runs the base setup, then adds an info button if a child
 * item is marked as the info widget. Next it adds an optional HTML intro header, and finally it
 * hands all children to TB. WC forwards the chosen item's data object to RH. Static helpers
 * provide captions, images, sort keys and info-item tests.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ZXing.Mobile;
using Android.Locations;
using Android.Provider;
using Java.Util;
using Android.Views.InputMethods;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content.Res;

using System.Web;
using A;
using Pelvedor;
using Android.Graphics.Drawables.Shapes;

namespace A {
	partial class XBB<T0>: XK<HKB, Android.Widget.LinearLayout, T0> where T0: Java.Lang.Object, HM<HKB> {
		Android.Webkit.WebView headerWebView;
		// XBB
		public XBB(int A) : this(A, 2130903102) {}
		protected override void J ()
		{
			base.J ();
			// Only the first child whose Widget matches the info marker is used. The intent is
			// built from it each time the button is tapped.
			var infoItem = this.ApplicationItem.Children.FirstOrDefault (c => c.Widget == ZQC.A (46368));
			if (infoItem != null)
				base.B.AddInfoButton (
					() =>
						this.StartActivity (
							intent:
								(DE.A (
									this,
									infoItem
								)
							)
						)
				);
			AddIntroHeader ();
			this.TB(this.ApplicationItem.Children);
		}
		// AddIntroHeader
		void AddIntroHeader ()
		{
			// A missing or empty setting adds no header and leaves headerWebView null.
			var text = this [ZQC.A (139500)];
			if (string.IsNullOrEmpty (text))
				return;
			headerWebView = new Android.Webkit.WebView (this);
			// List layout params with full width and content height, because the view is added as
			// a list header.
			headerWebView.LayoutParameters = new Android.Widget.AbsListView.LayoutParams (Android.Widget.AbsListView.LayoutParams.MatchParent, Android.Widget.AbsListView.LayoutParams.WrapContent);
			headerWebView.SetBackgroundColor (Android.Graphics.Color.Transparent);
			// Fills the template with two OD colors as HTML, then the HTML-decoded text with one
			// substring replaced, then a color from OD.A. That last color falls back to black when
			// the stored value is 0.
			var dataString =
				string.Format (
					ZQC.A (139511),
					OD.D.ToHtmlString (false),
					OD.F.ToHtmlString (false),
					System.Web.HttpUtility.HtmlDecode (text).Replace (ZQC.A (48526), ZQC.A (140207)),
					((int)OD.A [ZQC.A (140220)] == 0 ? Android.Graphics.Color.Black : OD.A [ZQC.A (140220)]).ToHtmlString (false)
				);
			// A null base URL and a null history URL are passed. The MIME type and encoding come
			// from ZQC.
			headerWebView.LoadDataWithBaseURL (null, dataString, ZQC.A (61827), ZQC.A (61846), null);
			base.RH.AddHeaderView (headerWebView);
		}
		protected override void WC (T0 A)
		{
			// The base handling runs first, then the item's DataObject goes to RH through the CH
			// cast.
			base.WC (A);
			((CH)this).RH (A.DataObject);
		}
		#region Static Methods
		// PreInitializeWidget
		public static void PreInitializeWidget (HKB item)
		{
			XHC.htv(item);
		}
		#endregion
		#region Data Source Iteration Helpers
		// GetCaption
		static String GetCaption(HKB item) => LUB.B(item.Caption ?? String.Empty);
		// GetImage
		static String GetImage(HKB item) => item.Image;
		#endregion
		#region Raw Predicates
		// IsNotInfoItem
		static bool IsNotInfoItem(HKB item) => item.Widget != ZQC.A(46368);
		#endregion
		#region Raw Key Selectors
		// CaptionKey
		static object CaptionKey(HKB item) => item.Caption;
		// OrderKey
		static object OrderKey(HKB item) => item.Order;
		#endregion
		#region Nullable Predicates
		// IsInfoItem
		static bool IsInfoItem(HKB item) => item.Widget == ZQC.A(46368);
		#endregion
	}
}
