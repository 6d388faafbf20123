/*
 * Lists events in two groups, keyed by whether each item is in the future, with the future group
 * given order key 0 and the other 1. OnWidgetStart chooses how data arrives. HandleResult stamps
 * begin and end dates on each item and flags single-day groups for the time layout, which DrawCell
 * later reads. ApplySort keeps the sorted list of each group, reversing the future one. ItemClick
 * hands the list for the tapped item's group to a detail page that is created once and reused.
 */
using MitaDex;
namespace A {
	using Android.Runtime;
	using Android.Widget;
	using Pelvedor;
	using FacebookModel;
	using User = FacebookModel.User;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	[FLJ("Events")]
	sealed class EventsPage : BaseList<CMSListContent, LinearLayout, EventViewHolder<CMSListContent>> {
		/// <summary>
		/// This is created on the first click and reused for later ones; only its settings and data
		/// are refreshed.
		/// </summary>
		XGT detailPage;
		/// <summary>
		/// Holds the sorted items of the non-future group, as stored by ApplySort. It stays null
		/// until ApplySort sees that group.
		/// </summary>
		List<CMSListContent> regularGroupItems;
		/// <summary>
		/// Holds the sorted items of the future group in reversed order. It stays null until
		/// ApplySort sees that group.
		/// </summary>
		List<CMSListContent> reversedGroupItems;

		/// <summary>
		/// The static helpers below are handed to the base list, and GroupOrderOf decides the group
		/// order.
		/// </summary>
		public EventsPage() : base(TitleOf, SubtitleOf, null, GroupKeyOf, HasPublishDate, rootId: Resource.Id.listview, cellLayout: Resource.Layout.view_cms_image_text_calendar_text) {
			OrderGroupsBy = GroupOrderOf;
		}
		public EventsPage(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
		/// <summary>
		/// Mode 0 shows the empty view and loads nothing. Mode 4 first resolves the Facebook user
		/// and loads only if that succeeds. Any other value loads directly. The load task is not
		/// awaited, so base.OnWidgetStart runs before the data arrives.
		/// </summary>
		protected override void OnWidgetStart() {
			EmptyText = IZT.U[BWU.J(192383)];
			switch (Global.DBInt(this[BWU.J(192446)])) {
				case 0:
					HideActivityIndicator();
					ShowEmptyView();
					break;
				case 4:
					FacebookDataConnector.Instance.GetUserInfo(ApplicationItem[BWU.J(192467)], OnFacebookUserLoaded);
					break;
				default:
					AutoAssignDataSourceAsync<object>(LoadItems, false).ConfigureAwait(false);
					break;
			}
			base.OnWidgetStart();
		}
		protected override void DrawCell(int position, EventViewHolder<CMSListContent> holder, CMSListContent item) {
			base.DrawCell(position, holder, item);
			bool useTimeLayout = Global.DBBool(item[BWU.J(192492)]);
			bool hasEndTime;
			if (item.PublishDateTime != null) {
				// hasEndTime is written by both calls, so only the value from EndDate reaches
				// SetTime.
				DateTime? start = EVHelper.BeginDate(item, out hasEndTime);
				DateTime? end = EVHelper.EndDate(item, out hasEndTime);
				if (useTimeLayout) {
					holder.SetTime(start, end, hasEndTime);
				} else {
					holder.SetDate(start);
				}
				holder.TextViewDateTime.abh(BaseCMSDetailHelper.GetDateString(item), false);
			} else {
				holder.SetDate(default(DateTime?));
				holder.TextViewDateTime.abh(string.Empty, false);
			}
		}
		/// <summary>
		/// If ApplySort never stored a group list, the whole Data list is passed. Otherwise the
		/// list for the tapped item's group is passed. Pages are passed only when setting 105034
		/// equals 1.
		/// </summary>
		protected override void ItemClick(EventViewHolder<CMSListContent> holder) {
			base.ItemClick(holder);

			if (detailPage == null) detailPage = EVHelper.CreateDetailViewChild(ApplicationItem, typeof(CMSDetail));

			List<CMSListContent> items = null;
			if (reversedGroupItems == null && regularGroupItems == null) items = Data.ToList();
			else items = EVHelper.IsInFuture(holder.DataObject) ? reversedGroupItems : regularGroupItems;
			List<Pelvedor.DataModel.AMDataField> pages = null;
			if (Global.DBInt(this[BWU.J(105034)]) == 1) pages = (bjl.DataObject as CJT).DataFields;
			detailPage[BWU.J(105034)] = this[BWU.J(105034)];
			detailPage[BWU.J(104693)] = Global.DBString(IsSharingEnabled);
			EVHelper.UpdateDetailViewChild(detailPage, holder.DataObject, items, pages);
			StartActivity(detailPage);
		}
		/// <summary>
		/// Only a grouping keyed with one of the two group keys is stored; any other source is
		/// returned unchanged. The future group is reversed after the base sort, so base order A,
		/// B, C becomes C, B, A. The stored list is the one returned.
		/// </summary>
		protected override IList<CMSListContent> ApplySort(IEnumerable<CMSListContent> source) {
			IList<CMSListContent> items = base.ApplySort(source);
			if (items == null) return items;
			IGrouping<string, CMSListContent> group = source as IGrouping<string, CMSListContent>;
			if (group != null) {
				if (group.Key.Equals(IZT.U[BWU.J(192517)])) {
					regularGroupItems = items.ToList();
					return regularGroupItems;
				} else {
					if (group.Key.Equals(IZT.U[BWU.J(192526)])) {
						reversedGroupItems = items.ToList();
						reversedGroupItems.Reverse();
						return reversedGroupItems;
					}
				}
			}
			return items;
		}
		/// <summary>
		/// A paged CJT result is put in order first. The begin and end dates are then written onto
		/// each item before grouping.
		/// </summary>
		protected override void HandleResult(IList<CMSListContent> items) {
			CJT pagedList = (object)items as CJT;
			if (pagedList != null) items = pagedList.OrderList();
			foreach (var item in items) {
				item[BWU.J(124361)] = EVHelper.BeginDate(item, out bool hasEndTime);
				item[BWU.J(125305)] = EVHelper.EndDate(item, out hasEndTime);
			}
			if (items != null) {
				if (GroupByExpression != null) {
					IEnumerable<IGrouping<string, CMSListContent>> groups = items.GroupBy(GroupByExpression);
					foreach (IGrouping<string, CMSListContent> group in groups) {
						// All is used only to visit every item: the lambda always returns true, so
						// no item is skipped. Each group that EVHelper.MaxDayDifference rates
						// below 1 has the time-layout flag set on its items, found in items by Id.
						if (EVHelper.MaxDayDifference(group.ToList()) < 1) group.All((groupItem) => {
							CMSListContent match = items.FirstOrDefault((candidate) => candidate.Id == groupItem.Id);
							if (match != null) match[BWU.J(192492)] = true;
							return true;
						});
					}
					// When every item falls in one group and that group's first item is in the
					// future, the whole list is reversed.
					if (groups.Count() == 1) {
						List<CMSListContent> firstGroup = groups.First().ToList();
						if (firstGroup.Count > 0) {
							if (EVHelper.IsInFuture(firstGroup[0])) items = items.Reverse().ToList();
						}
					}
				}
			}
			base.HandleResult(items);
		}
		static string TitleOf(CMSListContent item) => EVHelper.GetTitle(item);
		static string SubtitleOf(CMSListContent item) => EVHelper.GetSubTitle(item);
		static bool HasPublishDate(CMSListContent item) => item.PublishDateTime != null;
		static string GroupKeyOf(CMSListContent item) => EVHelper.IsInFuture(item) ? IZT.U[BWU.J(192526)] : IZT.U[BWU.J(192517)];
		static object GroupOrderOf(IGrouping<string, CMSListContent> group) => group.Key.Equals(IZT.U[BWU.J(192526)]) ? 0 : 1;
		/// <summary>
		/// Loading runs only when a user is returned and error is null. The user's id is first
		/// stored in ApplicationItem under the same key passed to GetUserInfo.
		/// </summary>
		void OnFacebookUserLoaded(User user, string error) {
			if (user != null) {
				if (error == null) {
					ApplicationItem[BWU.J(192467)] = user.id;
					AutoAssignDataSourceAsync<object>(LoadUserItems, false).ConfigureAwait(false);
				}
			}
		}
		/// <summary>
		/// Both loaders process the result the same way with ApplicationItem.
		/// </summary>
		IList<CMSListContent> LoadItems(object data) => EVHelper.ProcessResult(data, ApplicationItem);
		IList<CMSListContent> LoadUserItems(object data) => EVHelper.ProcessResult(data, ApplicationItem);
	}
}
