/*
 * Shows a sortable grid of application items whose thumbnails come from attached video content,
 * and opens a video page for the tapped item. InitFromModel loads the Videos collection that
 * GetImageFromVideo searches, so it has to run before any image lookup. A click builds or reuses
 * an action item aimed at the video widget and passes it to Invalidate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Widget;
using Pelvedor;

namespace A
{
	[WidgetRegistration ("VideoNew", 1)]
	[WidgetRegistration ("VideoNew", 0)]
	sealed class LatestVideosWidget : StyledGridWidgetBase<ApplicationItem, LinearLayout, BindingViewHolder<ApplicationItem>>
	{
		#region GetItem - precached item
		private ApplicationItem _currentItem;
		#endregion

		#region Video      
		private CMSContentCollection Videos;
		#endregion

		public LatestVideosWidget(IntPtr handler, Android.Runtime.JniHandleOwnership ownership) 
			: base(handler, ownership)
		{
		}

		protected override void InitFromModel()
		{
			base.InitFromModel();

			this.AddSortOption(new SortOption<ApplicationItem>(SortMode.Default, x => x.Order))
				.AddSortOption(new SortOption<ApplicationItem>(SortMode.Caption, x => x.Caption));

			Videos = ContentItemHandler.GetChildItemContentsFast(ApplicationItem, true, null);

			GetImage = GetImageFromVideo;

			var loading = this.YieldList<List<ApplicationItem>>(x => x, false).ConfigureAwait(false);
		}

		protected override void OnItemClicked(BindingViewHolder<ApplicationItem> item)
		{
			base.OnItemClicked(item);

			// Items bound to the internal video widget get a fresh action item on each click with
			// the tapped item's data applied. The cached _currentItem is left untouched.
			if (string.Equals(item.DataObject.WidgetId, ApplicationWidgetService.InternalVideoWidgetID, StringComparison.OrdinalIgnoreCase))
			{
				var videoItem = ActionItemHelper.GetDefaultActionItem (this.ApplicationItem, typeof(VideoWidget));

				ItemProperties.Set(videoItem, ApplicationItem.PropertyWidgetData, this.WidgetData);
				ActionItemHelper.ApplyItemData(videoItem, item.DataObject);
				this.Invalidate(videoItem);
				return;
			}
			
			// All other items share one cached action item, created on the first click. Each click
			// rewrites its address from the tapped item before it is passed on.
			if (_currentItem == null)
			{
				_currentItem = ActionItemHelper.GetDefaultActionItem (ApplicationItem, typeof(VideoWidget));
			}

			ActionItemHelper.RemoveDomainFromRelativeAddress(_currentItem, item.DataObject, ApplicationItem);
            ItemProperties.Set(_currentItem, ApplicationItem.PropertyWidgetData, this.WidgetData);
		    this.Invalidate (_currentItem);
		}

		public static void PreInitializeWidget(ApplicationItem item) 
		{
            ActionItemHelper.PreInitializeWidget(item, 
                typeof(VideoWidget), 
                typeof(RemoveVideoWidget), 
                typeof(AddVideoWidget));
		}

		private string GetImageFromVideo(ApplicationItem item)
		{
			var defaultImage = item.Image;

			CMSListContent video = null;

			// Picks the item's video with the lowest Order, then by Name; videos with Orders 2 and
			// 1 give the Order 1 video. When no videos are loaded or none match, the item's own
			// Image is kept.
			if (Videos != null)
				video = Videos.OrderBy(x => x.Order).ThenBy(x => x.Name).FirstOrDefault(x => x.ApplicationItemId == item.Id);

			if (video != null)
			{
				defaultImage = video.ImageId;
			}

			return defaultImage;
		}
	}
}
