/*
 * Event list widget. Initialize points the data source at the future-events list and starts
 * loading according to the EventsProvider setting: at once for the native provider, through the
 * Facebook helper and OnDataReceived for Facebook, or in the background through HandleFilesLocal
 * otherwise. OnDataListChanged flattens grouped data, stores each item's calendar and end dates,
 * marks groups whose DaysFromToday is below 1 as Done, and reverses a lone past group.
 * PrepareDataSource caches the Future and Past groups. OnItemSelected passes those groups, the
 * selected position and any sections to a detail widget that it creates once and then reuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
    using MAbstract.ApplicationItems;

    [WidgetName("Events")]
    sealed class EventsListFragment : AppKit2ListFragment<Pelvedor.CMSListContent, global::Android.Widget.LinearLayout, EventViewItem<Pelvedor.CMSListContent>>
    {
        private Pelvedor.APPModel_WidgetItem _detailItem;
        /// <summary>
        /// Filled only by PrepareDataSource, when a result is a grouping keyed Future or Past.
        /// While both lists are null, OnItemSelected hands the whole data source to the detail
        /// widget instead.
        /// </summary>
        private System.Collections.Generic.List<Pelvedor.CMSListContent> futureItems;
        private System.Collections.Generic.List<Pelvedor.CMSListContent> passedItems;
        public EventsListFragment(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        { }

        protected override void Initialize()
        {
            base.DataSource = Data.Lists[Strings1.FutureEvents];
            var type = this[Strings1.EventsProvider];
            switch (Support.ConvertToInt32(type))
            {
                case (int)EventProviderType.Native:
                    //handle by baseclass
                    HideActivityIndicator();
                    LoadData();
                    break;
                case (int)EventProviderType.FaceBook:
                    FacebookHelper.Current.CreateFromApplicationSettings(ApplicationItem[Strings1.ApiKey], OnDataReceived);
                    break;
                default:
                    LoadDataInBackground<object>(new DataLoader<object, Pelvedor.CMSListContent>(HandleFilesLocal), false).ConfigureAwait(false);
                    break;
            }
            // Runs after loading has been started in every branch. The background loads are not
            // awaited, so this call does not wait for data.
            base.Initialize();
        }

        protected override void SetupItem(int position, EventViewItem<Pelvedor.CMSListContent> viewItem, Pelvedor.CMSListContent item)
        {
            base.SetupItem(position, viewItem, item);

            // Done rows show start and end times through SetEventDate; other rows show the
            // day-and-month block through SetMeetingDate.
            var done = item[Strings1.Done].ConvertToBoolean();
            if (item.PublishDateTime != null)
            {
                DateTime? calendarDate = null;
                DateTime? endDate = null;
                var returnMultiDateEvent = false;
                calendarDate = item.GetCalendarDate(out returnMultiDateEvent);
                // Both calls write returnMultiDateEvent, so the value from GetEndDate is the one
                // passed on.
                endDate = item.GetEndDate(out returnMultiDateEvent);
                if (done)
                {
                    viewItem.SetEventDate(calendarDate, endDate, returnMultiDateEvent);
                }
                else
                {
                    viewItem.SetMeetingDate(calendarDate);
                }
                global::Android.Widget.TextView dateAsText = viewItem.TextViewDateTime.SetTextIfChanged(item.DateAsText(),hideIfEmpty:false);
            }
            else
            {
                // Without a publish date, the row shows an empty date block and an empty date-time
                // line.
                viewItem.SetMeetingDate(null);
                global::Android.Widget.TextView dateAsText = viewItem.TextViewDateTime.SetTextIfChanged(string.Empty, hideIfEmpty: false);
            }
        }

        protected override void OnItemSelected(EventViewItem<Pelvedor.CMSListContent> viewItem)
        {
            base.OnItemSelected(viewItem);
            if (_detailItem == null)
                _detailItem = ApplicationItem.CreateDetailItem(typeof(EventDetailFragment));

            System.Collections.Generic.List<Pelvedor.CMSListContent> items = null;
            if (passedItems == null && futureItems == null)
                items = DataSource.ToList();
            else
                items = viewItem.DataObject.IsEventPassed() ? passedItems : futureItems;

            System.Collections.Generic.List<ListSection> sections = null;
            // Group mode 1 takes the sections from the current item's grouped data; in any other
            // mode, sections stays null.
            if (Support.ConvertToInt32(this[Strings1.GroupMode]) == 1)
                sections = ((SectionedList<Pelvedor.CMSListContent>)(CurrentItem.DataObject as GroupedList)).Sections;

            _detailItem[Strings1.GroupMode] = this[Strings1.GroupMode];
            _detailItem[Strings1.SelectedIndex] = Support.ConvertToString(SelectedPosition);
            _detailItem.SetEventContext(viewItem.DataObject, items, sections);
            OpenWidget(_detailItem);
        }

        protected override void OnDataListChanged(System.Collections.Generic.IList<Pelvedor.CMSListContent> dataList)
        {
            var groupedList = dataList as GroupedList;
            if (groupedList != null)
                dataList = groupedList.Flatten();

            if (dataList != null)
            {
                foreach (var item in dataList)
                {
                    bool isMultiDate;
                    // The dates are cached on the item under CalendarDate and EndDate, and the
                    // multi-date flag is discarded.
                    item[Strings1.CalendarDate] = item.GetCalendarDate(out isMultiDate);
                    item[Strings1.EndDate] = item.GetEndDate(out isMultiDate);
                }
            }

            if (dataList != null)
            {
                if (GroupByExpression != null)
                {
                    // GroupBy is deferred, so the grouping is recomputed each time groups is
                    // enumerated below.
                    var groups = dataList.GroupBy(GroupByExpression);
                    foreach (var gp in groups)
                    {
                        var items = gp.ToList();
                        // Every item of a group whose DaysFromToday is below 1 is marked Done. All
                        // serves only as a loop: the lambda always returns true, so every item is
                        // visited. Each item is matched back into dataList by Id, and with
                        // duplicate Ids only the first match is marked.
                        if (items.DaysFromToday() < 1)
                            //Mark all done
                            items.All(x =>
                            {
                                var obj = dataList.FirstOrDefault(y => y.Id == x.Id);
                                if (obj != null)
                                    obj[Strings1.Done] = true;
                                return true;
                            });
                    }
                    // When all items fall into one group and that group's first item is past, the
                    // whole list is reversed before it reaches the base class.
                    if (groups.Count() == 1)
                    {
                        var g = groups.First().ToList();
                        if (g.Count > 0)
                        {
                            var c = g[0];
                            var passed = c.IsEventPassed();
                            if (passed)
                                //revert the list
                                dataList = dataList.Reverse().ToList();
                        }
                    }
                }
            }
            base.OnDataListChanged(dataList);
        }
        System.Collections.Generic.IList<Pelvedor.CMSListContent> HandleFilesLocal(object state)
        {
            return EventExtensions.HandleFiles(state, ApplicationItem);
        }
        System.Collections.Generic.IList<Pelvedor.CMSListContent> HandleFacebookFiles(object state)
        {
            return EventExtensions.HandleFiles(state, ApplicationItem);
        }
        /// <summary>
        /// Loading starts only when a user arrives with a null token. The user's id is then stored
        /// as the widget's ApiKey before HandleFacebookFiles runs; any other callback loads
        /// nothing.
        /// </summary>
        private void OnDataReceived(FacebookModel.User user, string token)
        {
            if (user != null)
            {
                if (token == null)
                {
                    ApplicationItem[Strings1.ApiKey] = user.id;
                    LoadDataInBackground<object>(new DataLoader<object, Pelvedor.CMSListContent>(HandleFacebookFiles), false).ConfigureAwait(false);
                }
            }
        }
        protected override System.Collections.Generic.IList<Pelvedor.CMSListContent> PrepareDataSource(System.Collections.Generic.IEnumerable<Pelvedor.CMSListContent> result)
        {
            var dataList = base.PrepareDataSource(result);

            // A null base result is returned as it is, without touching the caches.
            if (dataList == null)
                return dataList;

            var group = result as System.Linq.IGrouping<string, Pelvedor.CMSListContent>;
            if (group != null)
            {
                if (group.Key.Equals(Strings1.Future))
                {
                    futureItems = dataList.ToList();
                    return futureItems;
                }
                else if (group.Key.Equals(Strings1.Past))
                {
                    passedItems = dataList.ToList();
                    // The past group is reversed in place, so the cached list and the returned
                    // list share the reversed order. Groupings with other keys and non-grouped
                    // results pass through uncached.
                    passedItems.Reverse();
                    return passedItems;
                }
            }
            return dataList;
        }
    }
}
