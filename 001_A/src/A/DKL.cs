/*
 * Shows CMSListContent items as list rows with an optional image and publish-date subtitle.
 * ActivityDidWire reads settings from ApplicationItem and then starts loading the data source.
 * SetDataSource turns images off when no loaded item has an ImageId. DrawCell then hides the image
 * view or sets its absolute URL. A row tap builds one RKL detail item, reuses it for later taps,
 * copies this list's settings and the tapped object into it, and starts it. Pull-to-refresh is
 * switched back on whether the data task completes or fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.OS;
using Android.Views;
using Android.Widget;

using Pelvedor;


namespace A
{
	[CN("RSS")]
	internal sealed class DKL: BaseList<CMSListContent, LinearLayout, DWDoubleListItemWithImage<CMSListContent>>
	{
		private bool showPublishDate;
		private bool showImages;
		private GPL detailItem;

		public DKL(IntPtr a, Android.Runtime.JniHandleOwnership b)
			: base(a, b) { }

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();

			EmptyText = AK.J[OJK.N(73213)];

			// Without an application item the method stops here, so no sort, no subtitle and no
			// data source load are set up by this method.
			if(ApplicationItem == null)
				return;

			if(!string.IsNullOrEmpty(ApplicationItem["mqh"]))
			{
				// Only 1 (newest first) and 2 (oldest first) add a sort expression; any other
				// value leaves the list's own order.
				switch(BN.aep(ApplicationItem["mqh"]))
				{
					case 1:
					SortExpressions.Add(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Descending, d => d.PublishDateTime));
					break;

					case 2:
					SortExpressions.Add(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Ascending, d => d.PublishDateTime));
					break;
				}
			}

			LSL.N(ApplicationItem[OJK.N(73258)], out showPublishDate);
			LSL.N(ApplicationItem[OJK.N(73281)], out showImages);

			if(showPublishDate)
			{
				GetSubtitle = d =>
				{
					// A missing date or one equal to DateTime.MinValue gives an empty subtitle
					// rather than a formatted minimum date.
					if(d == null || d.PublishDateTime == null || d.PublishDateTime.Value == DateTime.MinValue)
						return string.Empty;

					return NDL.Z(d.PublishDateTime.Value);
				};
			}

			// The task is not awaited, so ActivityDidWire returns before the items arrive.
			AutoAssignDataSourceAsync<CMSListContent>(null, false).ConfigureAwait(false);
		}

		protected override void SetDataSource(ICollection<CMSListContent> items)
		{
			if(items != null)
			{
				if(showImages)
				{
					// This can only turn the flag from true to false. For example, if three items
					// all have an empty ImageId, showImages becomes false and DrawCell hides every
					// row's image.
					showImages = items.FirstOrDefault(item => !string.IsNullOrEmpty(item.ImageId)) != null;
				}
			}

			base.SetDataSource(items);
		}

		protected override void BuildTopContent(IList<CMSListContent> items)
		{
			// At most the first five items reach the top content. With 3 items, Min(5, 3) = 3 and
			// all three are passed.
			base.BuildTopContent(items.Take(Math.Min(5, items.Count)).ToList());
		}

		public override void RefreshData()
		{
			// The task is marked initialized and started before bjl is asked to update, and only
			// if bjl is set.
			DataTaskInitialized();
			DataTaskStarted();
			if(bjl != null)
			{
				bjl.Update(true);
			}
		}

		protected override void ItemClick(DWDoubleListItemWithImage<CMSListContent> row)
		{
			base.ItemClick(row);

			if(detailItem == null)
			{
				// The detail item is built on the first click only. Later clicks reuse it and
				// overwrite each value below.
				detailItem = ApplicationItem.BT(ApplicationItem.Caption, typeof(RKL));
			}

			detailItem["dataObjectId"] = row.DataObject.Id.ToString();
			detailItem["mqh"] = this["mqh"];
			detailItem[OJK.N(73317)] = this[OJK.N(73317)];
			detailItem[OJK.N(73258)] = this[OJK.N(73258)];
			detailItem[OJK.N(73281)] = this[OJK.N(73281)];
			detailItem[OJK.N(73340)] = this[OJK.N(73340)];
			detailItem[OJK.N(73371)] = this[OJK.N(73371)];
			detailItem[OJK.N(30010)] = this[OJK.N(30010)];
			// The sharing flag is passed on through BN.aeo rather than copied from this item's own
			// value.
			detailItem[OJK.N(25037)] = BN.aeo(IsSharingEnabled);
			detailItem.SetSelectedObject(row.DataObject);

			StartActivity(detailItem);
		}

		protected override void DrawCell(int position, DWDoubleListItemWithImage<CMSListContent> row, CMSListContent item)
		{
			base.DrawCell(position, row, item);

			// Nothing more is drawn if the image view has been destroyed or the row has no item.
			if(row.Image.IsDestroyed() || item == null)
				return;

			if(!showImages)
			{
				row.Image.Visibility = ViewStates.Gone;
				return;
			}

			row.Image.ImageUrl = global::Pelvedor.RssHelper.ConvertRelativeToAbsoluteUri(this[OJK.N(30010)], item.ImageId);
		}

		internal override void HandleDataTaskCompleted()
		{
			base.HandleDataTaskCompleted();
			PullToRefreshEnabled = true;
		}

		internal override void HandleDataTaskFailed()
		{
			base.HandleDataTaskFailed();
			PullToRefreshEnabled = true;
		}
	}
}
