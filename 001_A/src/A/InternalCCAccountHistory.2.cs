/*
 * Lists CMSListContent items in groups by calendar day, with the newest day first. QQR installs
 * GetGroupKey and a descending sort on GetSortValue, then registers AsContentList to turn the
 * loaded object into the item list. TTR takes the base grouping and reorders the groups by the
 * date of each group's first item, so the latest day is shown first.
 */
namespace A
{
    using Android.Runtime;
    using Pelvedor;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [LPE("InternalCCAccountHistory")]
    internal sealed class InternalCCAccountHistory : BH<CMSListContent>
    {
        private static readonly string ListItemTemplate = VYQ.Q(0x2B287);

        public InternalCCAccountHistory()
        {
        }

        protected InternalCCAccountHistory(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        protected override void QQR()
        {
            base.QQR();
            this.LTR(MGR.Y[VYQ.Q(0x2B202)]);
            base.OBR = ListItemTemplate;
            this.ConfigureGrouping();
            this.QTR<object>(new ZAR<object, CMSListContent>(AsContentList), true);
        }

        public override void OnResume()
        {
            base.OnResume();
            if (kf != null)
            {
                kf.VL(false);
            }
        }

        private void ConfigureGrouping()
        {
            // Items whose date field yields no value share one group, keyed by the MGR.Y label
            // instead of a day.
            GroupByExpression = new Func<CMSListContent, string>(GetGroupKey);
            base.OBR(new SNR<CMSListContent>(BFR.Descending, new Func<CMSListContent, object>(GetSortValue)));
        }

        protected override IEnumerable<IGrouping<string, CMSListContent>> TTR(IList<CMSListContent> items)
        {
            IEnumerable<IGrouping<string, CMSListContent>> enumerable = base.TTR(items);
            // Example: if the base returns groups for the 3rd and the 5th of a month, they come
            // out with the 5th first, whatever their original order.
            enumerable = Enumerable.OrderByDescending<IGrouping<string, CMSListContent>, DateTime>(enumerable, new Func<IGrouping<string, CMSListContent>, DateTime>(GetGroupDate));
            return enumerable;
        }

        /// <summary>
        /// A data object that is not a List&lt;CMSListContent&gt; yields null through the as cast.
        /// </summary>
        private static IList<CMSListContent> AsContentList(object data) =>
            (data as List<CMSListContent>);

        private static string GetGroupKey(CMSListContent item)
        {
            // Only the calendar day is kept, so items at 09:00 and 18:30 on the same date land in
            // one group.
            DateTime? date = WQR.ane(item[VYQ.Q(0x2B253)]);
            if (date.HasValue)
            {
                return RDR.N(date.Value.Date);
            }
            return MGR.Y[VYQ.Q(0x2B25C)];
        }

        private static object GetSortValue(CMSListContent item) =>
            WQR.ane(item[VYQ.Q(0x2B253)]);

        private static DateTime GetGroupDate(IGrouping<string, CMSListContent> group) =>
            WQR.amw(group.First<CMSListContent>()[VYQ.Q(0x2B253)]).Date;
    }
}
