/*
 * List of votings, registered under PW("Voting"), that loads its items through GetItems on start
 * and gives each row a 100 by 100 image. A tap goes through three checks, each ending in a dialog
 * on failure: XEW.arx on the voting, then the start time, then the end time. Only then is the best
 * matching flow from XEW.art opened, and nothing happens when that flow is null.
 */
using Android.Widget;
using System.Collections.Generic;
using A;

namespace Pelvedor.Droid.Items.Internal.Voting
{
    using System.Drawing;

    [PW("Voting")]
    internal sealed class VotingListActivity : IA<HEW, LinearLayout, DN<HEW>>
    {
        private FlowObject bestMatchingFlow;

        public VotingListActivity(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership) { }

        public override void OnStart()
        {
            base.OnStart();

            this.DoWorkWithErrorHandling<object>(new QLE<object, HEW>(this.GetItems), false).ConfigureAwait(false);
        }

        protected override void OnCreateManager(DN<HEW> holder)
        {
            base.OnCreateManager(holder);

            holder.Image.RequestedDimensions = new Size(100, 100);
        }

        protected override void OnText(int position, DN<HEW> holder, HEW dataObject)
        {
            base.OnText(position, holder, dataObject);

            // Passes the subtitle's current text back to AndroidExtensions.V after the base has
            // set it.
            AndroidExtensions.V(holder.SubTitle, holder.SubTitle.Text);
        }

        protected override void OnItemClick(DN<HEW> item)
        {
            base.OnItemClick(item);

            if (!XEW.arx(item.DataObject))
            {
                ET.ShowDialog(this.CurrentActivity, KV.J[""], KV.J[HRV.W(79932)]);
                return;
            }

            // Both bounds are exclusive. With VotingEnabledFrom at 10:00 and VotingEnabledTill at
            // 18:00, taps at exactly 10:00 or 18:00 are refused, while a tap at 10:01 passes.
            if (System.DateTimeOffset.Now <= item.DataObject.VotingEnabledFrom)
            {
                ET.ShowDialog(this.CurrentActivity, KV.J[""], string.Format(KV.J[HRV.W(79979)], System.Environment.NewLine));
                return;
            }

            if (System.DateTimeOffset.Now >= item.DataObject.VotingEnabledTill)
            {
                ET.ShowDialog(this.CurrentActivity, KV.J[""], KV.J[HRV.W(80084)]);
                return;
            }

            this.bestMatchingFlow = XEW.art(item.DataObject, this.ApplicationItem);

            if (this.bestMatchingFlow != null)
            {
                this.StartActivity(this.bestMatchingFlow);
            }
        }

        private IList<HEW> GetItems(object value)
        {
            return XEW.I(value, this.ApplicationItem);
        }
    }
}
