/*
 * Shows dated CMS entries as a list of events, split into an upcoming and a past group with
 * upcoming first. OnWidgetStart picks a data source from the widget setting and starts an
 * asynchronous load whose raw result EVHelper turns into CMSListContent items. HandleResult then
 * stamps begin and end dates on each item, marks groups that span under a day as time-only and
 * passes the list to the base class. ApplySort keeps the sorted past and upcoming lists in fields,
 * which ItemClick hands to a reused detail child so it can page within the clicked item's group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;

using MitaDex;
using FacebookModel;
using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// This class is used to show a list of Activities.
    /// </summary>
    [Widget("Events")]
    class EVActivities : BaseList<CMSListContent, LinearLayout, EventViewHolder<CMSListContent>>
    {
        /// <summary>
        /// Values of the dataSource setting handled specially: 0 shows the empty view without
        /// loading, and 4 resolves a Facebook user before loading.
        /// </summary>
        const int DATASOURCE_EMPTY = 0;
        const int DATASOURCE_FACEBOOKCALENDAR = 4;

        /// <summary>
        /// Created on the first click and reused for every later click.
        /// </summary>
        ApplicationItem child;

        /// <summary>
        /// Set by ApplySort when the base class sorts a group; both stay null until a group is
        /// sorted.
        /// </summary>
        List<CMSListContent> pastEvents;
        List<CMSListContent> futureEvents;

        public EVActivities()
            : base(item => EVHelper.GetTitle(item),
                   item => EVHelper.GetSubTitle(item),
                   rootId: Resource.Id.listview,
                   cellLayout: Resource.Layout.view_cms_image_text_calendar_text)
        {
            // Filter all items that don't have a date
            FilterExpression = entry => entry.PublishDateTime.HasValue;

            // The group key is the localized label itself, so OrderGroupsBy and ApplySort must
            // compare against the same L.S strings.
            this.GroupByExpression = entry =>
            {
                return EVHelper.IsInFuture(entry) ? L.S["Upcoming"] : L.S["Past"];
            };

            // Upcoming gets 0 and past gets 1, so the upcoming group is listed first.
            this.OrderGroupsBy = group => group.Key.Equals(L.S["Upcoming"]) ? 0 : 1;
        }

        public EVActivities(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        protected override void OnWidgetStart()
        {
            EmptyText = L.S["There are no events to display."];

            int dataSource = Global.DBInt(this["dataSource"]);

            if (dataSource == DATASOURCE_EMPTY)
            {
                this.HideActivityIndicator();
                this.ShowEmptyView();
            }
            else if (dataSource == DATASOURCE_FACEBOOKCALENDAR)
            {
                // The stored SearchPhrase is looked up as a user and, on success, replaced by that
                // user's id before the load starts. If no user comes back or an error is reported,
                // this method starts no load.
                FacebookDataConnector.Instance.GetUserInfo(ApplicationItem["SearchPhrase"], (user, error) =>
                {
                    if (user != null && error == null)
                    {
                        this.ApplicationItem["SearchPhrase"] = user.id;
                        this.AutoAssignDataSourceAsync<object>(result => EVHelper.ProcessResult(result, this.ApplicationItem), false)
                        .ConfigureAwait(false);
                    }
                });
            }
            else
            {
                // Call base method and give it the EVHelper function to return CMSListContent objects
                // from any result.
                this.AutoAssignDataSourceAsync<object>(result => EVHelper.ProcessResult(result, this.ApplicationItem), false)
                    .ConfigureAwait(false);
            }

            // Runs in every branch, after any asynchronous load has been started.
            base.OnWidgetStart();
        }

        protected override void DrawCell(int position, EventViewHolder<CMSListContent> view, CMSListContent item)
        {
            base.DrawCell(position, view, item);

            bool timeChanged;

            if (item.PublishDateTime.HasValue)
            {
                var showOnlyTime = Global.DBBool(item["ShowOnlyTime"]);
                var beginDate = EVHelper.BeginDate(item, out timeChanged);
                // Both calls write timeChanged, so the value later passed to SetTime is the one
                // from EndDate.
                var endDate = EVHelper.EndDate(item, out timeChanged);

                // ShowOnlyTime is set by HandleResult for groups whose items fall within one day.
                if (showOnlyTime)
                {
                    view.SetTime(beginDate, endDate, timeChanged);
                }
                else
                {
                    view.SetDate(beginDate);
                }

                view.TextViewDateTime.SetNormalText(BaseCMSDetailHelper.GetDateString(item), false);
            }
            else
            {
                view.SetDate(null);

                view.TextViewDateTime.SetNormalText(string.Empty, false);
            }
        }

        protected override void ItemClick(EventViewHolder<CMSListContent> view)
        {
            base.ItemClick(view);

            if (child == null)
            {
                child = EVHelper.CreateDetailViewChild(ApplicationItem, typeof(CMSDetail));
            }

            List<CMSListContent> items = null;

            // Both lists are null when no group has been sorted, so the whole data set is passed
            // instead.
            if (this.futureEvents == null && this.pastEvents == null)
            {
                // Supply data from background to child widget
                items = Data.ToList();
            }
            else
            {
                // The child receives only the clicked item's group, in the same order the list
                // shows.
                items = EVHelper.IsInFuture(view.DataObject) ? this.futureEvents : this.pastEvents;
            }

            List<AMDataField> dataFields = null;

            if (Global.DBInt(this["datasource"]) == 1)
            {
                dataFields = (bjl.DataObject as CMSList).DataFields;
            }

            // The child gets the same data source setting, and the sharing flag as a string.
            child["datasource"] = this["datasource"];
            child["Share"] = Global.DBString(this.IsSharingEnabled);

            // Supply our data to the child
            EVHelper.UpdateDetailViewChild(child, view.DataObject, items, dataFields);

            StartActivity(child);
        }

        protected override IList<CMSListContent> ApplySort(IEnumerable<CMSListContent> input)
        {
            // Runs once per group; the group key decides which field keeps the sorted copy.
            var result = base.ApplySort(input);

            if (result is null)
                return null;

            // let the EVActivities have a reference to the sorted list, so that
            // the ItemClick method can supply an unbroken chain of events to the child
            if (input is IGrouping<string, CMSListContent> grp)
            {
                if (grp.Key.Equals(L.S["Past"]))
                {
                    this.pastEvents = result.ToList();

                    return this.pastEvents;
                }
                else if (grp.Key.Equals(L.S["Upcoming"]))
                {
                    this.futureEvents = result.ToList();
                    // Reverses whatever order the base sort produced for the upcoming group.
                    this.futureEvents.Reverse();

                    return this.futureEvents;
                }
            }

            return result;
        }

        protected override void HandleResult(IList<CMSListContent> result)
        {
            if (result is CMSList cmsList)
            {
                // A CMSList is first put in its own order before dates are stamped.
                result = cmsList.OrderList();
            }

            // Set the BeginDate and EndDate properties besides the PublishDateTime to make sorting easier
            if (result != null)
            {
                foreach (CMSListContent item in result)
                {
                    // The computed dates are stored on the item under these keys so sorting can
                    // use them.
                    item["__datebegin"] = EVHelper.BeginDate(item, out _);
                    item["__dateend"] = EVHelper.EndDate(item, out _);
                }
            }

            // Apply grouping on the result items
            // and check if the groups make sense
            if (result != null && this.GroupByExpression != null)
            {
                // GroupBy is deferred, so the later Count and First calls group result again.
                var groupedByResult = result.GroupBy(this.GroupByExpression);

                foreach (var group in groupedByResult)
                {
                    if (EVHelper.MaxDayDifference(group.ToList()) < 1)
                    {
                        // Make entire item groups TimeChanged
                        group.All(item =>
                        {
                            var actualItem = result.FirstOrDefault(itm => string.Equals(itm.Id, item.Id));
                            if (actualItem != null)
                                actualItem["ShowOnlyTime"] = true;

                            return true;
                        });
                    }
                }

                // If all items are in either past or future then reverse the list
                if (groupedByResult.Count() == 1)
                {
                    var groupsOnlyOne = groupedByResult.First().ToList();

                    if (groupsOnlyOne.Count > 0 && EVHelper.IsInFuture(groupsOnlyOne[0]))
                    {
                        result = result.Reverse().ToList();
                    }
                }
            }

            base.HandleResult(result);
        }

    }
}
