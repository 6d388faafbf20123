/*
 * Builds a list widget for an ApplicationItem. VGI runs the base setup, adds an optional HTML
 * header view to the list, then passes the item's children to LRI when both the item and its
 * children are non-null. ILI runs the base handling, then passes the item view's DataObject to
 * NNI. The private static helpers map an item to its formatted caption, image, widget test and
 * sort keys.
 */
using System;
using System.Web;
using Android.Graphics;
using Android.Runtime;
using Android.Webkit;
using Android.Widget;
using Pelvedor;

namespace A
{
	internal partial class DTJ<TItemView> : HO<ApplicationItem, LinearLayout, TItemView> where TItemView : Java.Lang.Object, CS<ApplicationItem>
	{
		/// <summary>
		/// Set only when the header setting is non-empty; otherwise it stays null.
		/// </summary>
		private WebView headerWebView;

		private static Func<ApplicationItem, string> captionSelector;

		private static Func<ApplicationItem, string> imageSelector;

		private static Func<ApplicationItem, bool> widgetFilter;

		private static Func<ApplicationItem, object> captionKeySelector;

		private static Func<ApplicationItem, object> orderKeySelector;

		/// <summary>
		/// Chains to another constructor of this partial class with a fixed second value.
		/// </summary>
		public DTJ(int resourceId)
			: this(resourceId, 2130903118)
		{
		}

		public DTJ(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		protected override void VGI()
		{
			base.VGI();
			AddHeaderText();
			if (ApplicationItem != null)
			{
				if (ApplicationItem.Children != null)
				{
					LRI(ApplicationItem.Children);
				}
			}
		}

		private void AddHeaderText()
		{
			string headerText = this[UXG.I(197886)];
			if (!string.IsNullOrEmpty(headerText))
			{
				WebView webView = new WebView(((RA)this).Context);
				// -1 and -2 are Android's MATCH_PARENT and WRAP_CONTENT, so the header takes the
				// full width and the height of its content.
				webView.LayoutParameters = new AbsListView.LayoutParams(-1, -2);
				headerWebView = webView;
				headerWebView.SetBackgroundColor(Color.Transparent);
				// The fourth format argument falls back to black when the stored style color's int
				// value is 0.
				string html = string.Format(UXG.I(197897), AndroidExtensions.ToHtmlString(ApplicationItem.Style.BodyColor, false), AndroidExtensions.ToHtmlString(ApplicationItem.Style.LinkColor, false), HttpUtility.HtmlDecode(headerText).Replace(UXG.I(96067), UXG.I(133972)), AndroidExtensions.ToHtmlString(((int)ApplicationItem.Style.C[UXG.I(198593)] == 0) ? Color.Black : ApplicationItem.Style.C[UXG.I(198593)], false));
				headerWebView.LoadDataWithBaseURL(null, html, UXG.I(117500), UXG.I(117568), null);
				base.NNI.AddHeaderView(headerWebView);
			}
		}

		protected override void ILI(TItemView view)
		{
			base.ILI(view);
			ApplicationItem item = view.DataObject;
			((RA)this).NNI(item);
		}

		public static void PreInitializeWidget(ApplicationItem item)
		{
			HQI.atp(item);
		}

		private static string FormattedCaptionOf(ApplicationItem item)
		{
			string caption = item.Caption;
			if (caption == null)
			{
				// Null captions become empty so NCI.N never receives null.
				caption = string.Empty;
			}
			return NCI.N(caption);
		}

		private static string ImageOf(ApplicationItem item)
		{
			return item.Image;
		}

		private static bool IsContentWidget(ApplicationItem item)
		{
			return item.Widget != UXG.I(91097);
		}

		private static object CaptionKeyOf(ApplicationItem item)
		{
			return item.Caption;
		}

		private static object OrderKeyOf(ApplicationItem item)
		{
			return item.Order;
		}
	}
}
