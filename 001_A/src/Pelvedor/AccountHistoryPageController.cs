/*
 * Shows list content items grouped by calendar day of their "ItemDate" value, with days and items
 * inside each day both ordered newest first. OnInitialized sets the group date format, OrderBy,
 * the grouping key and descending sort, then the content filter, in that order. GroupContentItems
 * reorders the base class's groups by date. OnResume reloads the table so the list is redrawn each
 * time the page comes back.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Pelvedor
{
    [WidgetName("InternalCCAccountHistory")]
    internal sealed class AccountHistoryPageController : CollectionViewController<CMSListContent>
    {
        private static readonly string UNIQUE_ID = "1.2.4.5";

        /// <summary>
        /// The raw content is cast with `as`, so anything other than a List&lt;CMSListContent&gt;
        /// becomes null instead of throwing.
        /// </summary>
        private readonly static ORT<object, CMSListContent> FilterContentItemsDelegate
            = delegate(object items)
            {
                return items as List<CMSListContent>;
            };

        private readonly static Func<CMSListContent, string> GroupByExpressionDelegate
            = delegate(CMSListContent item)
            {
                var date = item["ItemDate"].ParseDateTime();
                // An item whose ItemDate does not parse goes into one shared group keyed by the
                // looked-up "N/A" text. Otherwise the time is dropped first, so items from 09:00
                // and 17:30 on the same day share a key.
                return date == null ? IZT.U["N/A"] : QHT.R(date.Value.Date);
            };

        private readonly static Func<CMSListContent, object> OrderByExpressionDelegate = item => item["ItemDate"].ParseDateTime();

        /// <summary>
        /// A group is placed by the date of its first item only.
        /// </summary>
        private readonly static Func<IGrouping<string, CMSListContent>, DateTime> OrderAFByExpressionDelegate
            = group => group.First()["ItemDate"].ToDateTime().Date;

        public AccountHistoryPageController ()
        {
        }

        private AccountHistoryPageController (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
        {
        }

        protected override void OnInitialized ()
        {
            base.OnInitialized ();

            SetGroupDateFormat (IZT.U["dd MMMM, yyyy"]);
            this.OrderBy = UNIQUE_ID;
            SetSortAndGroup ();
            SetContentItemsFilter<object> (FilterContentItemsDelegate, true);
        }

        public override void OnResume ()
        {
            base.OnResume ();
            // TableView may not exist yet, so the reload is skipped rather than dereferencing
            // null.
            if (TableView != null)
                TableView.ReloadData (false);
        }

        private void SetSortAndGroup ()
        {
            GroupByExpression = GroupByExpressionDelegate;
            var sorting = ((MY<CMSListContent>)this).AddSortDescription (new YET<CMSListContent> (TFT.Descending, OrderByExpressionDelegate));
        }

        protected override IEnumerable<IGrouping<string, CMSListContent>> GroupContentItems (IList<CMSListContent> items)
        {
            return base.GroupContentItems (items).OrderByDescending (OrderAFByExpressionDelegate);
        }
    }

}
