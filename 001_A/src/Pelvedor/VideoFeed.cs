/*
 * Lists application items as videos, sorted by Order and then Caption. Each item's image comes
 * from the CMS list content that matches the item's Id, or from the item's own Image otherwise. A
 * click opens a VideoDetailFragment item that carries the clicked item's content and the source
 * item.
 */
using Pelvedor.Controllers;
using A;
using Android.Runtime;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Panel that shows a list of video items.
	/// </summary>
	[WidgetInfo("VideoNew", 1)]
	[WidgetInfo("VideoNew", 0)]
	internal sealed class VideoFeed : ViewList<ApplicationItem, LinearLayout, RecyclerViewHolder<ApplicationItem>>
	{
		ApplicationItem detailItem;
		CMSListContentList listContents;

		public VideoFeed(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		protected override void OnCreateCore()
		{
			base.OnCreateCore();

			// Order is the main sort key and Caption breaks ties.
			AddSorting(new SortField<ApplicationItem>(SortDirection.Ascending, item => item.Order))
				.AddSorting(new SortField<ApplicationItem>(SortDirection.Ascending, item => item.Caption));

			listContents = CMSListContentService.GetContents(ApplicationItem, true, null);
			GetImage = GetItemImage;

			// The load is started without awaiting; the selector passes the loaded list through
			// unchanged.
			LoadDataAsync<List<ApplicationItem>>(items => items, false).ConfigureAwait(false);
		}

		protected override void OnItemClicked(RecyclerViewHolder<ApplicationItem> holder)
		{
			base.OnItemClicked(holder);

			// Items with widget id "Video" (case-insensitive) get a new detail item on every
			// click. Other items reuse detailItem, which also receives the item's Id as
			// "VideoItemId".
			if (string.Equals(holder.DataObject.WidgetId, "Video", StringComparison.OrdinalIgnoreCase))
			{
				var item = WidgetHelper.CreateItem(ApplicationItem, typeof(VideoDetailFragment));
				ApplicationItemExtensions.SetArgument(item, "Source", SourceItem);
				WidgetHelper.CopyContent(item, holder.DataObject);
				NavigateTo(item);
				return;
			}

			if (detailItem == null)
			{
				detailItem = WidgetHelper.CreateItem(ApplicationItem, typeof(VideoDetailFragment));
			}
			WidgetHelper.CopyContent(detailItem, holder.DataObject, ApplicationItem);
			detailItem["VideoItemId"] = holder.DataObject.Id.ToString();
			ApplicationItemExtensions.SetArgument(detailItem, "Source", SourceItem);
			NavigateTo(detailItem);
		}

		public static void PreInitializeWidget(ApplicationItem item)
		{
			WidgetHelper.PreInitializeWidget(item, typeof(VideoDetailFragment), typeof(VideoPlayerFragment), typeof(VideoListFragment));
		}

		/// <summary>
		/// Among contents with ApplicationItemId equal to the item's Id, the lowest Order wins and
		/// then the first Name. For example, Orders 2 and 1 give the ImageId of the one with Order
		/// 1. With no match, item.Image is kept.
		/// </summary>
		private string GetItemImage(ApplicationItem item)
		{
			string image = item.Image;
			CMSListContent content = null;
			if (listContents != null)
			{
				content = listContents
					.OrderBy(c => c.Order)
					.ThenBy(c => c.Name)
					.FirstOrDefault(c => c.ApplicationItemId == item.Id);
			}
			if (content != null)
			{
				image = content.ImageId;
			}
			return image;
		}
	}
}
