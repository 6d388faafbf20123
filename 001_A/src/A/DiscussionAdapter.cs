/*
 * Shows an item's children as a list with an optional HTML intro header above them. When the
 * activity is wired, the intro web view is added first, then the children go to HandleResult, and
 * tapping a row starts the activity for that row's item. The static helpers turn an XGT into a
 * title, a description, a widget flag and sort keys.
 */
using System;
using System.Web;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Pelvedor;
using Color = Android.Graphics.Color;
namespace A
{
	internal partial class DiscussionAdapter<THolder> : BaseList<XGT, LinearLayout, THolder> where THolder : Java.Lang.Object, KL<XGT>
	{
	    private WebView introView;
		public DiscussionAdapter(int a) : this(a, 2130903118)
		{ 
		}
		public DiscussionAdapter(nint a, JniHandleOwnership J) : base(a, J)
		{ 
		}
		/// <summary>
		/// Children reach HandleResult only when both ApplicationItem and its Children are
		/// non-null.
		/// </summary>
		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			this.AddIntro();
			if (ApplicationItem != null)
			{
				if (ApplicationItem.Children != null)
				{
					HandleResult(ApplicationItem.Children);
				}
			}
		}
		private void AddIntro()
		{
		    // A null or empty intro adds no header and leaves introView null.
		    var intro = this[BWU.J(198265)];
		    if (string.IsNullOrEmpty(intro) == false)
		    {
		        introView = new Android.Webkit.WebView(((PN)this).Context) {LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)};
		        introView.SetBackgroundColor(Color.Transparent);
		        // The fourth colour falls back to Color.Black when the stored value casts to int
		        // 0.
		        var htmlString = string.Format(BWU.J(198276), global::Pelvedor.AndroidExtensions.ToHtmlString(ApplicationItem.DP.BodyColor, false), global::Pelvedor.AndroidExtensions.ToHtmlString(ApplicationItem.DP.LinkColor, false), HttpUtility.HtmlDecode(intro).Replace(BWU.J(96346), BWU.J(134251)), global::Pelvedor.AndroidExtensions.ToHtmlString((int) ApplicationItem.DP.H[BWU.J(198972)] == 0 ? Color.Black : ApplicationItem.DP.H[BWU.J(198972)], false));
		        var html = htmlString;
		        introView.LoadDataWithBaseURL(null, html, BWU.J(117779), BWU.J(117847), null);
		        ListView.AddHeaderView(introView);
		    }
		}
	   
		protected override void ItemClick(THolder holder)
		{
			base.ItemClick(holder);
			var item = holder.DataObject;
			StartActivity(item);
		}
		public static void PreInitializeWidget(XGT item)
		{
			VST.atw(item);
		}
		/// <summary>
		/// A null Caption becomes string.Empty before QHT.N, so QHT.N never receives null from
		/// here.
		/// </summary>
		private static string Title(XGT item)
		{
			var label = item.Caption;
			if (label == null)
			{
				label = string.Empty;
			}
			return QHT.N(label);
		}
		private static string Description(XGT item)
		{
			return item.Image;
		}
		/// <summary>
		/// Returns true whenever Widget differs from the fixed string BWU.J returns.
		/// </summary>
		private static bool HasWidget(XGT item)
		{
			return item.Widget != BWU.J(91376);
		}
		private static object CaptionKey(XGT item)
		{
			return item.Caption;
		}
		private static object OrderKey(XGT item)
		{
			return item.Order;
		}
	}
}
