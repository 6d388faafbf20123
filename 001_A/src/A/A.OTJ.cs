/*
 * Shows an item's children as a list activity. On creation XXI adds an optional HTML header and
 * keeps visible children whose Widget differs from one excluded value. It sorts them by Order then
 * Caption, sets them as the data source, and enables per-row images only when some child has an
 * image. A click records the first visible row, finds the child whose Id matches the clicked row's
 * tag and starts the intent built for it; OnResume scrolls back to the recorded row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using Android.Widget;
using Pelvedor;

namespace A
{
	[HSJ("Menu", 0, "default")]
	[HSJ("Menu", 3, "infinity")]
	[HSJ("TableWithHeader")]
	internal sealed class OTJ : BaseListActivity<ApplicationItem>
	{
		/// <summary>
		/// Set in ItemClick before another activity starts and restored in OnResume; it is 0 on the
		/// first show.
		/// </summary>
		private int firstVisiblePosition;

		private static Func<ApplicationItem, string> captionSelector;

		private static Func<ApplicationItem, string> idSelector;

		private static Func<ApplicationItem, bool> visibleItemFilter;

		private static Func<ApplicationItem, int?> orderSelector;

		private static Func<ApplicationItem, string> captionSortSelector;

		private static Func<ApplicationItem, bool> hasImageFilter;

		private static Func<ApplicationItem, string> imageSelector;

		public OTJ(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			XXI();
		}

		public override void OnResume()
		{
			base.OnResume();
			((AdapterView)ListView).SetSelection(firstVisiblePosition);
		}

		private void XXI()
		{
			string text = ApplicationItem[UXG.I(197886)];
			if (!string.IsNullOrEmpty(text))
			{
				WebView webView = new WebView(Context);
				webView.LayoutParameters = new AbsListView.LayoutParams(-1, -2);
				webView.SetBackgroundColor(Color.Transparent);
				string html = string.Format(UXG.I(197897), global::Pelvedor.AndroidExtensions.ToHtmlString(ApplicationItem.Style.BodyColor, false), global::Pelvedor.AndroidExtensions.ToHtmlString(ApplicationItem.Style.LinkColor, false), HttpUtility.HtmlDecode(text).Replace(UXG.I(96067), UXG.I(133972)), global::Pelvedor.AndroidExtensions.ToHtmlString(((int)ApplicationItem.Style.C[UXG.I(198593)] == 0) ? Color.Black : ApplicationItem.Style.C[UXG.I(198593)], false));
				webView.LoadDataWithBaseURL(null, html, UXG.I(117500), UXG.I(117568), null);
				ListView.AddHeaderView(webView);
			}
			// The data-task calls bracket the load: initialized and started here, completed only
			// after the data source and image selector are set.
			DataTaskInitialized();
			DataTaskStarted();
			List<ApplicationItem> source = ApplicationItem.Children;
			if (visibleItemFilter == null)
			{
				visibleItemFilter = (ApplicationItem child) => child.Widget != UXG.I(91097) && child.Visible;
			}
			IEnumerable<ApplicationItem> source2 = source.Where(visibleItemFilter);
			if (orderSelector == null)
			{
				orderSelector = (ApplicationItem child) => child.Order;
			}
			IOrderedEnumerable<ApplicationItem> orderedEnumerable = source2.OrderBy(orderSelector);
			if (captionSortSelector == null)
			{
				captionSortSelector = (ApplicationItem child) => child.Caption;
			}
			// Order ties fall back to Caption, so two children with Order 1 are placed by caption;
			// null Orders sort first.
			SetDataSource(orderedEnumerable.ThenBy(captionSortSelector).ToList());
			List<ApplicationItem> loadedItems = DataSource;
			if (hasImageFilter == null)
			{
				hasImageFilter = (ApplicationItem child) => !string.IsNullOrEmpty(child.Image);
			}
			// GetImage is assigned only when at least one row has an image; rows without one map
			// to an empty string.
			if (loadedItems.Count(hasImageFilter) > 0)
			{
				if (imageSelector == null)
				{
					imageSelector = (ApplicationItem child) => (!string.IsNullOrEmpty(child.Image)) ? child.Image : string.Empty;
				}
				GetImage = imageSelector;
			}
			DataTaskCompleted();
		}

		public override void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			firstVisiblePosition = ((AdapterView)ListView).FirstVisiblePosition;
			// Searches all children, not just the filtered list, comparing Id strings with the Tag
			// of the SingleListItemWithImage held in the row's Tag; no match gives null.
			ApplicationItem clickedItem = ApplicationItem.Children.FirstOrDefault((ApplicationItem child) => child.Id.ToString() == (e.View.Tag as SingleListItemWithImage).Tag.ToString());
			StartActivity(UIManager.CreateIntent(Context, clickedItem));
		}

		public static void PreInitializeWidget(ApplicationItem item)
		{
			HQI.atp(item);
		}

		private static string CaptionOf(ApplicationItem item)
		{
			return item.Caption;
		}

		private static string IdOf(ApplicationItem item)
		{
			return item.Id.ToString();
		}
	}
}
