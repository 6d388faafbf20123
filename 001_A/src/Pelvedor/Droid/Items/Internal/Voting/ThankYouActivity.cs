/*
 * Final voting screen that shows the voting's thank-you image and offers one action-bar button
 * while it is in the foreground. OnCreateManager finds the image view and sets its Mobile request
 * size. OnStart fetches the voting from XEW.W and sets the image URL. OnResume adds the button and
 * OnPause removes it by the same text key, so repeated resume cycles do not stack buttons.
 */
using Android.Widget;
using Android.Graphics;
using System.Linq;
using A;

namespace Pelvedor.Droid.Items.Internal.Voting
{
    internal sealed class ThankYouActivity : ScaleUpSuperActivity<LinearLayout>
    {
        private DWImageView ThankYouImage;
        private HEW voting;

        public ThankYouActivity() : base(2130903184, 2131493001) { }

        public ThankYouActivity(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership) { }

        protected override void OnCreateManager()
        {
            base.OnCreateManager();

            this.ThankYouImage = this.FindView<DWImageView>(2131493343);
            this.ThankYouImage.RequestSize = ImageRequestSize.Mobile;
        }

        public override void OnStart()
        {
            base.OnStart();

            this.voting = XEW.W();

            this.ThankYouImage.ImageUrl = this.voting.ThankYouBackgroundImageUrl;
        }

        public override void OnPause()
        {
            base.OnPause();

            this.AMActionBar.RemoveButton(KV.J[HRV.W(61422)]);
        }

        public override void OnResume()
        {
            base.OnResume();

            this.AMActionBar.AddButton(KV.J[HRV.W(61422)], () =>
            {
                // Looks for an item with this item's Id that is not client-only. If one is found
                // and it has a Parent, HM.ahc gets the parent's Id, whose Value must be set;
                // otherwise it gets the main menu's Id.
                FlowObject flow = ILE.MitaDex.YE.Items.FirstOrDefault(a =>
                {
                    return a.Id == this.ApplicationItem.Id && !a.IsClientOnly;
                });

                if (flow != null)
                {
                    if (flow.Parent != null)
                    {
                        HM.ahc(flow.Parent.Id.Value.ToString());
                        return;
                    }
                }

                HM.ahc(ILE.MitaDex.YE.MainMenu.Id.ToString());
            });
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            this.ThankYouImage.SetBackgroundColor(Color.Transparent);
        }
    }
}
