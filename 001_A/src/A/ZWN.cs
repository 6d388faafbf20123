/*
 * A list widget that shows CMS content items grouped under a time-passed label taken from a date
 * field. Items without a date fall into one localized group. Items are sorted newest first, and
 * the groups are ordered by their first item's date, newest first. Incoming data becomes the data
 * source only when it is a List of CMSListContent.
 */
using Pelvedor;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    using N = OJK;
    [CN("InternalCCAccountHistory")]
    sealed class ZWN : TemplateBaseList<Pelvedor.CMSListContent>
    {

        public ZWN()
        {

        }

        protected ZWN(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        static readonly string ListKey = N.N(244127);

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

            this.SetEmptyViewText(AK.J[N.N(244046)]);
            base.Template = ListKey;

            ConfigureGrouping();

            // With the as cast, any other data type becomes null instead of throwing.
            AutoAssignDataSource<object>(data => data as List<Pelvedor.CMSListContent>, true);
        }

        public override void OnResume()
        {
            base.OnResume();

            // bjl is updated only when it already exists.
            if (bjl != null)
            {
                bjl.Update(false);
            }
        }

        void ConfigureGrouping()
        {
            GroupByExpression = content =>
            {
                var date = BN.aex(content[N.N(577131)]);
                // An item whose date field cannot be read gets the localized fallback label
                // instead of a time-passed text.
                return date.HasValue ? DataExtensions.FormatDateTimeToTimePassed(date.Value.Date) : AK.J[N.N(577140)];
            };
            AddSortExpression(new SortExpression<Pelvedor.CMSListContent>(Pelvedor.SortDirection.Descending, content => BN.aex(content[N.N(577131)])));
        }

        protected override IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> ApplyGroupBy(IList<Pelvedor.CMSListContent> items)
        {
            // Groups are reordered by the date part of their first item, with the newest first.
            return base.ApplyGroupBy(items).OrderByDescending(group => BN.aeq(group.First()[N.N(577131)]).Date);
        }
    }
}
