/*
 * A list screen of CMSListContent items that starts loading its data when wired to the activity,
 * fills each row's extra text from one content key, and opens one of two detail screens when a row
 * is tapped. Rows whose content carries a link string open an RFJ screen that receives the link
 * and the whole item. Other rows open an FFJ pager screen that receives the item's Id and
 * ExternalDataSourceID, which it uses to find its start page. A single detailItem child is reused
 * across taps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Widget;
using Pelvedor;

namespace A
{
	sealed class BFJ : BaseList<CMSListContent, LinearLayout, YFJ<CMSListContent>>
	{
		/// <summary>
		/// Created on the first tap and reused after that. Its controller type is reset on every
		/// tap because link rows and plain rows need different screens.
		/// </summary>
		XGT detailItem;
		public BFJ(System.IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		internal override bool IsSharingEnabled => false;

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			// Loading is started here but not awaited, so the wire step does not wait for data.
			var task = AutoAssignDataSourceAsync<object>(null, false).ConfigureAwait(false);
		}

		protected override void DrawCell(int position, YFJ<CMSListContent> holder, CMSListContent content)
		{
			base.DrawCell(position, holder, content);
			holder.SetAdditionalInformation((content[BWU.J(208116)] as string) ?? string.Empty);
		}

		protected override void ItemClick(YFJ<CMSListContent> holder)
		{
			base.ItemClick(holder);
			if (holder.DataObject == null) return;
			string link;
			if ((link = holder.DataObject[BWU.J(208139)] as string) != null)
			{
				if (detailItem == null) detailItem = ApplicationItem.CreateChild(string.Empty, typeof(RFJ));
				if (detailItem.ControllerType != typeof(RFJ)) detailItem.ControllerType = typeof(RFJ);
				detailItem.Caption = ApplicationItem.Caption;
				detailItem.Widget = ApplicationItem.Widget;
				detailItem[BWU.J(105034)] = BWU.J(145808);
				detailItem[BWU.J(208170)] = link;
				detailItem.Arguments[BWU.J(207813)] = holder.DataObject;
				QAJ.H(ApplicationItem)[BWU.J(207757)] = BWU.J(83096);
				StartActivity(detailItem);
			}
			else
			{
				if (detailItem == null) detailItem = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof(FFJ));
				if (detailItem.ControllerType != typeof(FFJ)) detailItem.ControllerType = typeof(FFJ);
				detailItem.Caption = ApplicationItem.Caption;
				detailItem.Widget = ApplicationItem.Widget;
				// FFJ's BindPager compares this Id string, ignoring case, with each item's Id when
				// no ExternalDataSourceID matches.
				detailItem.DataObject = holder.DataObject.Id.ToString();
				detailItem.Arguments[BWU.J(207861)] = holder.DataObject.ExternalDataSourceID;
				StartActivity(detailItem);
			}
		}

		static string GetTitle(CMSListContent content) => content.Name;

		static string GetDescription(CMSListContent content) => QHT.H(content.Description);

		static string GetImageUrl(CMSListContent content)
		{
			if (!string.IsNullOrEmpty(content.Url))
			{
				var url = QHT.H(content);
				try
				{
					// If the marker is missing, LastIndexOf gives -1 and Remove throws. The
					// exception goes to e.Debug(), and url is returned unchanged because the
					// assignment never completes.
					if (url.Contains(BWU.J(207923))) url = url.Remove(url.LastIndexOf(BWU.J(87698))) + BWU.J(207944) + System.IO.Path.GetExtension(url);
				}
				catch (Exception e)
				{
					e.Debug();
				}
				return url;
			}
			if (!string.IsNullOrEmpty(content.ImageId)) return content.ImageId;
			return "";
		}
	}
}
