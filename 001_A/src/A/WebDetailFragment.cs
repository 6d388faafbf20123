/*
 * Shows a detail screen made of a title label and a web view. When LBC runs, it sets the label to
 * Title, a lookup keyed by MGB.Q, and colors it. It then passes Url, read from this fragment's own
 * indexer, to the web view's IIC.
 */
namespace A
{
	[JGQ (2131427447)]
	[HGQ (2130903164)]
	internal sealed class WebDetailFragment : global::A.MV /* Android.Support.V4.App.Fragment */ {
		private global::Pelvedor.DWWebView contentView;
		private global::Android.Widget.TextView titleView;

		public WebDetailFragment ()
		{
		}

		protected WebDetailFragment (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[FGQ (2131427465)]
		protected global::Pelvedor.DWWebView wvContent {
			get {
				return contentView;
			}
			set {
				contentView = value;
			}
		}

		[FGQ (2131427445)]
		protected global::Android.Widget.TextView txtTitle {
			get {
				return titleView;
			}
			set {
				titleView = value;
			}
		}

		protected override void LBC ()
		{
			base.LBC ();
			// txtTitle must already be assigned here, or this line throws NullReferenceException.
			txtTitle.Text = Title;
			txtTitle.SetTextColor (ApplicationItem.LN.TitleColor);
			wvContent.IIC = MGB.Q (82847);
			wvContent.IIC (Url, false);
		}

		protected string Url {
			get {
				return this [MGB.Q (180696)];
			}
		}

		protected string Title {
			get {
				return System.L.S [MGB.Q (183229)];
			}
		}
	}
}
