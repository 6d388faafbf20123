/*
 * Shows the current user's rewards as a filtered, sorted list and opens a details screen when one
 * is tapped. When the widget starts it binds its data source, and it reloads the data each time it
 * resumes. Initialize sets a filter that hides rewards with nothing remaining or outside their
 * validity window, and sorts the rest by numeric value. CreateCell styles each template-based row.
 * A tap hands both the full list and the chosen reward to a child CCRewardsController-details
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using L = System.L;
using System.Threading.Tasks;

using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Views.Animations;
using Android.Graphics.Drawables;

using MitaDex;

using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.UI;
using Pelvedor.Framework;

namespace Pelvedor.Widgets
{
    [Widget ("InternalRewards")]
    class CCRewardsController : BaseList<CMSListContent, LinearLayout, DWViewHolder<CMSListContent>>
	{
		/// <summary>
		/// Template used by every row; CreateCell applies it to each DWTemplateViewHolder before
		/// looking up the row's image controls.
		/// </summary>
		internal static readonly string ItemTemplate = Pelvedor.Resources.TemplateResources.LoyaltyCardRewardListItem;

        public CCRewardsController() : base (Resource.Layout.WallMessageView_7f0a004e, Resource.Id.pageContainerList, 2131361845, Resource.Layout.WallMessageItemView_7f0a001d, Resource.Id.empty_view_7f0801d0)
		{ }

        public CCRewardsController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base (ptr, ownership)
		{ }

		/// <summary>
		/// Reloads the data on every resume, so the list is rebuilt when the user comes back from
		/// the details screen.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();

            RefreshData();
		}

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

            // The selector passes the loaded list through unchanged, so the list from the source
            // is used as is.
            AutoAssignDataSourceAsync<List<CMSListContent>>(item => item, false).ConfigureAwait(false);
        }

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();

			// Only holders of this type get the template and images in CreateCell; any other
			// holder type goes straight to the base implementation.
			viewHolderType = typeof(DWTemplateViewHolder);
            CellLayout = 2131361922;
		}

        /// <summary>
        /// Applies the template, then tints the header image with the style colour taken from the
        /// header's own Color, and sets the reward image. Each control is touched only if it is not
        /// destroyed. The base call comes last, after the styling.
        /// </summary>
        protected override void CreateCell(DWViewHolder<CMSListContent> view)
        {
            var item = view as DWTemplateViewHolder;
            if (item is not null)
            {
                item.SetItemTemplate(ItemTemplate);

                var header = item.Layout.FindControl<DWImageView>("rewardcellheader");
                if (!header.IsDestroyed())
                    header.SetImage (ImageHandler.GetColoredResource (ApplicationItem.Style, 2131165369, (int)header.Color));

                var image = item.Layout.FindControl<DWImageView> ("rewardcell");
                if (!image.IsDestroyed())
                    image.SetImageResource (2131165368);
            }

            base.CreateCell(view);
        }

        protected override void DrawCell (Int32 position, DWViewHolder<CMSListContent> view, CMSListContent item)
		{
            base.DrawCell(position, view, item);

            view.Update ();
		}

        protected override void ItemClick (DWViewHolder<CMSListContent> view)
		{
            base.ItemClick(view);
			
            ShowCampaignDetails (view.DataObject);
		}

        protected override void Initialize()
        {
            base.Initialize();

            EmptyText = L.S["There are no rewards available at this moment."];
            // A reward with no ValidFrom or no ValidUntil has no limit on that side.
            FilterExpression = reward =>
            {
                var validFromUtc = Global.DBDateTimeOffsetNull(reward.GetValue("ValidFrom"));
                var validUntilUtc = Global.DBDateTimeOffsetNull(reward.GetValue("ValidUntil"));

                // A reward is hidden only when a Remaining field exists and is zero or negative; a
                // reward without the field is never hidden for stock.
                if (reward.ExtraFields.ContainsKey("Remaining") && Global.DBInt(reward.ExtraFields["Remaining"]) <= 0)
                    return false;

                if (validFromUtc.HasValue && validUntilUtc.HasValue)
                {
                    var from = validFromUtc.Value;
                    var until = validUntilUtc.Value;
                    // Seconds and sub-seconds are dropped, so 09:30:15 and 09:30:50 on the same
                    // day both become 09:30 and count as equal. Equal bounds mean the reward is
                    // always shown, whatever the current time.
                    var startDate = new DateTimeOffset(from.Year, from.Month, from.Day, from.Hour, from.Minute, 0, from.Offset);
                    var endDate = new DateTimeOffset(until.Year, until.Month, until.Day, until.Hour, until.Minute, 0, until.Offset);
                    if (startDate == endDate) 
                        return true;
                }

                // A start that is now or later hides the reward, and so does an end that is now or
                // earlier, so only a window that is open now passes.
                if (validFromUtc.HasValue && validFromUtc >= DateTimeOffset.Now)
                    return false;

                if (validUntilUtc.HasValue && validUntilUtc <= DateTimeOffset.Now)
                    return false;

                return true;
            };
            // Rewards are ordered lowest NumericValue first, and a missing value is read through
            // Global.DBInt.
            AddSortExpression(new SortExpression<CMSListContent>(SortDirection.Ascending, reward => Global.DBInt(reward.GetValue("NumericValue"))));
        }

        /// <summary>
        /// Removes client-only children, then creates a fresh Info child. Its Rewards argument gets
        /// the whole loaded Data and its Reward argument gets the tapped item, which is also set as
        /// the selected object.
        /// </summary>
        void ShowCampaignDetails(CMSListContent item)
        {
            var applicationUser = ServiceLocator.Default.Resolve<IApplicationService>().CurrentApplication.ApplicationUserInstance;

            ApplicationItem.Children.RemoveAll(i => i.IsClientOnly);
            var appItem = ApplicationItem.CreateChild(L.S["Info"], typeof(CCRewardDetailsController));
            appItem.Arguments["Rewards"] = Data;
            appItem.Arguments["Reward"] = item;
            appItem.SetSelectedObject(item);

            ShowChild(appItem);
        }
	}
}
