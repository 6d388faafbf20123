/*
 * Lists RAU entries for the "Voting" screen and opens a voting item when one is tapped. OnStart
 * loads the list through LoadItems, which passes the source and ApplicationItem to SAU.N. A tap is
 * checked by SAU.axm and then against the item's voting window. Only then is an XGT resolved
 * through SAU.axi and started.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Environment = System.Environment;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
using pelvedor;

namespace A
{
    [FLJ("Voting")]
    sealed class FVJ :
        BaseList<RAU, LinearLayout, XL<RAU>>
    {
        XGT votingItem;

        public FVJ(System.IntPtr handle,
            JniHandleOwnership transfer) :
            base(handle, transfer)
        { }

        public override void OnStart()
        {
            base.OnStart();
            // The task returned by NDT is not awaited, so OnStart returns before the items are
            // loaded.
            this.NDT(new ResolveDataSource<object, RAU>(LoadItems), false).ConfigureAwait(false);
        }

        protected override void CreateCell(XL<RAU> viewModel)
        {
            base.CreateCell(viewModel);
            viewModel.Image.RequestedDimensions = new System.Drawing.Size(100, 100);
        }

        protected override void DrawCell(int position, XL<RAU> viewModel, RAU item)
        {
            base.DrawCell(position, viewModel, item);
            // Runs after base.DrawCell, so H receives whatever subtitle text the base left on the
            // cell.
            viewModel.SubTitle.H(viewModel.SubTitle.Text);
        }

        protected override void ItemClick(XL<RAU> viewModel)
        {
            base.ItemClick(viewModel);
            if (!SAU.axm(viewModel.DataObject))
            {
                DR.J(((PN)this).Context, IZT.U[""], IZT.U[QSS.WNH]);
                return;
            }

            // Both bounds are exclusive. With From 10:00 and Till 12:00, a tap at exactly 10:00
            // gets the not-yet-open message and a tap at exactly 12:00 gets the expired message.
            if (DateTimeOffset.Now <= viewModel.DataObject.VotingEnabledFrom)
            {
                DR.J(((PN)this).Context,
                IZT.U[""],
                string.Format(IZT.U[QSS.EEH], Environment.NewLine));
                return;
            }

            if (DateTimeOffset.Now >= viewModel.DataObject.VotingEnabledTill)
            {
                DR.J(((PN)this).Context, IZT.U["Expired"], IZT.U[QSS.RRH]);
                return;
            }

            // votingItem is kept in a field and replaced on each accepted tap; a null result
            // starts nothing.
            votingItem = SAU.axi(viewModel.DataObject, ApplicationItem);
            if (votingItem != null)
            {
                StartActivity(votingItem);
            }
        }

        static string GetName(RAU item)
        {
            return item.Name;
        }

        static string GetDescription(RAU item)
        {
            return item.Description;
        }

        static string GetImageUrl(RAU item)
        {
            return item.ImageUrl;
        }

        IList<RAU> LoadItems(object source)
        {
            return SAU.N(source, ApplicationItem);
        }
    }
}
