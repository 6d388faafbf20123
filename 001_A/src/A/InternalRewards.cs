/*
 * Shows reward items that pass IsRewardAvailable, ordered ascending by a numeric field, and opens
 * a detail page when one is tapped. VQR installs the filter and the sort. RQR picks CP as the
 * holder type and sets the cell layout, and PTR prepares each CP holder with the item template and
 * fallback images. QQR starts the data load through AsContentList without waiting for it, and
 * OnResume calls PSR after the base resume.
 */
namespace A
{
    using Android.Runtime;
    using Android.Widget;
    using Pelvedor;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;

    [LPE("InternalRewards")]
    internal sealed class InternalRewards : NV<CMSListContent, LinearLayout, DP<CMSListContent>>
    {
        internal static readonly string ListItemTemplate = Pelvedor.Resources.TemplateResources.LoyaltyCardRewardListItem;

        public InternalRewards() : base(0x7F03004E, 0x7F0B0077, 0x7F030035, 0x7F03001D, 0x7F0B0075)
        {
        }

        public InternalRewards(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnResume()
        {
            base.OnResume();
            this.PSR();
        }

        protected override void QQR()
        {
            base.QQR();
            // The returned task is only configured and never awaited, so QQR returns without
            // waiting for the load to finish.
            ConfiguredTaskAwaitable awaiter = base.RTR<List<CMSListContent>>(new ZAR<List<CMSListContent>, CMSListContent>(AsContentList), false).ConfigureAwait(false);
        }

        protected override void RQR()
        {
            base.RQR();
            base.WA = typeof(CP);
            base.CellLayout = 0x7F03007B;
        }

        protected override void PTR(DP<CMSListContent> holder)
        {
            CP cp = holder as CP;
            if (cp != null)
            {
                cp.OBR(ListItemTemplate);
                DWImageView imgContent = cp.OBR.GE<DWImageView>(VYQ.Q(0x2C423));
                // Each image is replaced only when abd() returns false for it.
                if (!imgContent.abd())
                {
                    imgContent.TMR(ZSE.Z(ApplicationItem.Style, 0x7F0200AE, (int)imgContent.OBR));
                }
                DWImageView imgStamp = cp.OBR.GE<DWImageView>(VYQ.Q(0x2C444));
                if (!imgStamp.abd())
                {
                    imgStamp.SetImageResource(0x7F0200AD);
                }
            }
            base.PTR(holder);
        }

        protected override void HTR(int position, DP<CMSListContent> holder, CMSListContent item)
        {
            base.HTR(position, holder, item);
            holder.VL();
        }

        protected override void KMR(DP<CMSListContent> holder)
        {
            base.KMR(holder);
            this.OpenRewardDetail(holder.DataObject);
        }

        protected override void VQR()
        {
            base.VQR();
            ((IV<CMSListContent>)this).OBR = MGR.Y[VYQ.Q(0x2C948)];
            FilterExpression = new Func<CMSListContent, bool>(IsRewardAvailable);
            base.OBR(new SNR<CMSListContent>(BFR.Ascending, new Func<CMSListContent, object>(GetSortOrder)));
        }

        private void OpenRewardDetail(CMSListContent item)
        {
            // Every child page with IsClientOnly set is removed before the new detail child is
            // created, so such pages do not pile up across repeated taps.
            ApplicationItem.Children.RemoveAll(new Predicate<GKR>(IsClientOnly));
            GKR gkr = ApplicationItem.CreateChild(MGR.Y[VYQ.Q(0x1A381)], typeof(DBE), new KeyValuePair<string, string>[0]);
            // The detail page receives this list's OBR text and the tapped item through its
            // Arguments.
            gkr.Arguments[VYQ.Q(0x2AFBD)] = ((IV<CMSListContent>)this).OBR;
            gkr.Arguments[VYQ.Q(0x2C459)] = item;
            RQE.R(gkr, item);
            this.HQR(gkr, true);
        }

        private static IList<CMSListContent> AsContentList(List<CMSListContent> items) =>
            items;

        private static bool IsRewardAvailable(CMSListContent item)
        {
            DateTimeOffset? nullable = WQR.amz(item.GetValue(VYQ.Q(0x2C9A5)));
            DateTimeOffset? nullable2 = WQR.amz(item.GetValue(VYQ.Q(0x2C9B8)));
            // The rules run in order and the first match decides. An extra field that is present
            // with a value of zero or below hides the item, even when its dates would allow it.
            if (item.ExtraFields.ContainsKey(VYQ.Q(0x2C9CD)) && (WQR.amt(item.ExtraFields[VYQ.Q(0x2C9CD)]) <= 0))
            {
                return false;
            }
            // Both dates are cut to the minute, keeping their offsets, before they are compared.
            // Example: 10:15:05 and 10:15:50 at the same offset both become 10:15:00, so the
            // method returns true whatever the current time.
            if ((nullable.HasValue && nullable2.HasValue) && (new DateTimeOffset(nullable.Value.Year, nullable.Value.Month, nullable.Value.Day, nullable.Value.Hour, nullable.Value.Minute, 0, nullable.Value.Offset) == new DateTimeOffset(nullable2.Value.Year, nullable2.Value.Month, nullable2.Value.Day, nullable2.Value.Hour, nullable2.Value.Minute, 0, nullable2.Value.Offset)))
            {
                return true;
            }
            // A first date at or after now hides the item. A missing first date skips this check.
            if (nullable.HasValue && (nullable.GetValueOrDefault() >= DateTimeOffset.Now))
            {
                return false;
            }
            // A second date at or before now hides the item. With the first date yesterday and the
            // second tomorrow, the method reaches true.
            if (nullable2.HasValue && (nullable2.Value <= DateTimeOffset.Now))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The sort is ascending, so an item with value 1 appears before one with value 5.
        /// </summary>
        private static object GetSortOrder(CMSListContent item) =>
            WQR.amt(item.GetValue(VYQ.Q(0x2C9E0)));

        private static bool IsClientOnly(GKR page) =>
            page.IsClientOnly;
    }
}
