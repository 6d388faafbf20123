/*
 * Shows a list of content items as events, loaded from one of three sources chosen by a
 * configuration value, then prepares, groups and orders them before the base list draws them.
 * HandleResult stores two computed dates on each item. For some groups it also sets a flag under a
 * key that DrawCell later reads to choose between a time range and a calendar date. ApplySort
 * caches the sorted upcoming and past groups in fields. ItemClick reads those caches to pass the
 * matching list, with a details item created on first use, on through VHL.Q and OO.YIN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Pelvedor;
using FacebookModel;
namespace A
{
    [CN("Events")]
    internal sealed class LQL : BaseList<global::Pelvedor.CMSListContent, global::Android.Widget.LinearLayout, global::A.NQL<global::Pelvedor.CMSListContent>>
    {
        /// <summary>
        /// Sorted items of the upcoming group, filled by ApplySort; stays null until a matching
        /// group is sorted, which ItemClick uses to detect an ungrouped list.
        /// </summary>
        List<CMSListContent> upcomingEvents;
        /// <summary>
        /// Sorted items of the past group, kept in the reverse of the base sort order.
        /// </summary>
        List<CMSListContent> pastEvents;
        /// <summary>
        /// Created on the first click and reused for later clicks, with its keys overwritten each
        /// time.
        /// </summary>
        GPL detailsItem;
        public LQL(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
        protected override void OnWidgetStart()
        {
            ((UR<CMSListContent>)this).YIN = AK.J[OJK.N(64709)];
            // The configuration value picks the source: 0 shows the list without loading, 4 first
            // looks up a user by the stored id, and any other value loads and parses events
            // directly.
            switch (BN.aen(this[OJK.N(64772)]))
            {
                case 0:
                    HideActivityIndicator();
                    CQN();
                    break;
                case 4:
                    // The stored id is passed in and OnFacebookUserLoaded receives the result; the
                    // returned task is not awaited.
                    var taskFacebookController = JGL.YIN.YIN(this.ApplicationItem[OJK.N(64793)], OnFacebookUserLoaded);
                    break;
                default:
                    // The load is started but not awaited, so base.OnWidgetStart can run before
                    // the data arrives.
                    var loadTask = AutoAssignDataSourceAsync<object>(ParseEvents, false).ConfigureAwait(false);
                    break;
            }
           
            base.OnWidgetStart();
        }
        protected override void DrawCell(int position, global::A.NQL<global::Pelvedor.CMSListContent> viewHolder, CMSListContent dataObject)
        {
            base.DrawCell(position, viewHolder, dataObject);
            // HandleResult sets this flag true for groups where VHL.Q returns less than 1, and it
            // chooses the time range layout below.
            bool isEveryDay = BN.W(dataObject[OJK.N(64818)]);
            if (dataObject.PublishDateTime != null)
            {
                bool isOnlyTime = false;
                // Both calls write isOnlyTime, so only the value from the second call, VHL.Q,
                // reaches ShowTimeRange.
                DateTime? fromDate = VHL.N(dataObject, out isOnlyTime);
                DateTime? toDate = VHL.Q(dataObject, out isOnlyTime);
                if (isEveryDay)
                {
                    viewHolder.ShowTimeRange(fromDate, toDate, isOnlyTime);
                }
                else
                {
                    viewHolder.ShowDate(fromDate);
                }
                TextView dateTimeView = AndroidExtensions.ajh(viewHolder.TextViewDateTime, PSL.Q(dataObject), false);
            }
            else
            {
                // Without a publish date the day, month and date-time texts are cleared rather
                // than left as they were.
                viewHolder.ShowDate(null);
                TextView dateTimeView = AndroidExtensions.ajh(viewHolder.TextViewDateTime, string.Empty, false);
            }
        }

        protected override void ItemClick(global::A.NQL<global::Pelvedor.CMSListContent> viewHolder)
        {
            base.ItemClick(viewHolder);
            if (detailsItem == null)
            {
                detailsItem = VHL.Q(ApplicationItem, typeof(UH));
            }

            List<CMSListContent> dataSourceList = null;
            // Both caches stay null when ApplySort never saw an upcoming or past group, so the
            // full list is passed instead.
            if (pastEvents == null && upcomingEvents == null)
            {
                dataSourceList = ((UR<CMSListContent>)this).YIN.ToList();
            }
            else
            {
                // VHL.arg selects the past list; HandleResult uses the same test before reversing
                // a single group.
                dataSourceList = VHL.arg(viewHolder.DataObject) ? this.pastEvents : this.upcomingEvents;
            }

            List<Pelvedor.DataModel.AMDataField> backgroundItems = null;
            // Background fields are passed only when the configuration value under this key equals
            // 1.
            if (BN.aen(this[OJK.N(42799)]) == 1)
            {
                backgroundItems = ((KJL<CMSListContent>)(qv.DataObject as LJL)).PL;
            }

            // The key and the GNN value are copied onto the reused details item on every click, so
            // it reflects the current settings.
            detailsItem[OJK.N(42799)] = this[OJK.N(42799)];
            detailsItem[OJK.N(25037)] = BN.aeo(this.GNN);

            VHL.Q(detailsItem, viewHolder.DataObject, dataSourceList, backgroundItems);
            ((OO)this).YIN(detailsItem);
        }
        protected override IList<global::Pelvedor.CMSListContent> ApplySort(global::System.Collections.Generic.IEnumerable<Pelvedor.CMSListContent> dataList)
        {
            var dataSource = base.ApplySort(dataList);
            // A null result from the base sort is returned without caching.
            if (dataSource == null) { return dataSource; }
            // Only a grouping whose key equals one of the two resolved captions is cached; other
            // groupings and plain sequences pass through.
            IGrouping<string, CMSListContent> temp = dataList as IGrouping<string, CMSListContent>;
            if (temp != null)
            {
                if (temp.Key.Equals(AK.J[OJK.N(64843)]))
                {
                    this.upcomingEvents = dataSource.ToList();
                    return upcomingEvents;
                }
                else if (temp.Key.Equals(AK.J[OJK.N(64852)]))
                {
                    this.pastEvents = dataSource.ToList();
                    // Past events end up in the opposite order to the one the base sort produced.
                    pastEvents.Reverse();
                    return pastEvents;
                }
            }
            return dataSource;
        }
        protected override void HandleResult(IList<global::Pelvedor.CMSListContent> dataSource)
        {           
            IList<CMSListContent> dataSourceList = dataSource;
            // An LJL result is replaced by the list its JL method returns before any processing.
            if (dataSource is LJL)
            {
                dataSourceList = (dataSource as LJL).JL();
            }

            // Each item gets the two computed dates stored under their keys; the out flag is
            // discarded here.
            foreach (var dataObject in dataSourceList ?? Enumerable.Empty<CMSListContent>())
            {
                bool isOnlyTime = false;
                dataObject[OJK.N(34020)] = VHL.N(dataObject, out isOnlyTime);
                dataObject[OJK.N(64869)] = VHL.Q(dataObject, out isOnlyTime);
            }
            if (dataSourceList != null)
            {
                if (GroupByExpression != null)
                {                   
                    // GroupBy is deferred, so each later pass over groups (the loop, Count and
                    // First) groups the list again.
                    IEnumerable<IGrouping<string, CMSListContent>> groups = dataSourceList.GroupBy(GroupByExpression);
                    foreach (IGrouping<string, CMSListContent> item in groups)
                    {
                        // For a group where VHL.Q on its items is below 1, each item gets the flag
                        // that DrawCell reads. The lambda always returns true, so All visits every
                        // item instead of stopping early.
                        if (VHL.Q(item.ToList()) < 1)
                        {
                            bool temp = item.All(groupItem =>
                            {
                                // The flag goes on the item in dataSourceList found by Id, which
                                // for duplicate Ids is the first match.
                                CMSListContent content = dataSourceList.FirstOrDefault((cmsListContent) => cmsListContent.Id == groupItem.Id);
                                if (content != null)
                                {
                                    content[OJK.N(64818)] = true;
                                }
                                return true;
                            });
                        }
                    }
                    // When there is exactly one group and its first item passes VHL.arg, the whole
                    // list is reversed, matching the reversed order ApplySort gives past events.
                    if (groups.Count() == 1)
                    {
                        List<CMSListContent> list = groups.First().ToList();
                        if (list.Count > 0)
                        {
                            if (VHL.arg(list[0]))
                            {
                                dataSourceList = dataSourceList.Reverse().ToList();
                            }
                        }
                    }
                }
            }
            base.HandleResult(dataSourceList);
            
        }

        void OnFacebookUserLoaded(FacebookModel.User user, string message)
        {
            // The load runs only when a user came back with no message; the user's id is stored
            // under the key that OnWidgetStart reads.
            if (user != null)
            {
                if (message == null)
                {
                    ApplicationItem[OJK.N(64793)] = user.id;
                    var loadTask = AutoAssignDataSourceAsync<object>(ParseUserEvents, false).ConfigureAwait(false);
                }
            }
        }
        IList<global::Pelvedor.CMSListContent> ParseUserEvents(object data)
        {
            // Both parse methods call VHL.Q with the raw data and ApplicationItem, so user events
            // and general events are parsed the same way.
            return VHL.Q(data, ApplicationItem);
        }

        IList<global::Pelvedor.CMSListContent> ParseEvents(object data)
        {
            return VHL.Q(data, ApplicationItem);
        }
    }
}
