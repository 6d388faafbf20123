/*
 * A closing screen that shows the current survey's thank-you image as its background. While
 * resumed, it offers an action-bar button that leads to the current item's parent or, failing
 * that, to the main menu.
 */
using System.Linq;

namespace A
{
    #region NXU

    internal sealed class NXU : TS<Android.Widget.LinearLayout>
    {
        #region Private Variables

        private Pelvedor.DWImageView backgroundImage;

        private Pelvedor.VTSurvey survey;

        #endregion

        #region Constructors

        public NXU() : base(Pelvedor.Resource.Layout.ListItemTweet_7f030088, Pelvedor.Resource.Id.RootContainer)
        {
        }

        public NXU(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        #endregion

        #region TS Framework

        protected override void CBI()
        {
            base.CBI();
            this.backgroundImage = this.FindView<Pelvedor.DWImageView>(Pelvedor.Resource.Id.photo_view_7f0b01c6);
            // The size is set here, before OnStart assigns ImageUrl.
            this.backgroundImage.RequestSize = Pelvedor.ImageRequestSize.Mobile;
        }

        public override void OnStart()
        {
            base.OnStart();
            this.survey = Pelvedor.VTHelper.GetCurrentSurvey();
            this.backgroundImage.ImageUrl = this.survey.ThankYouBackgroundImageUrl;
        }

        public override void OnPause()
        {
            base.OnPause();
            // OnPause and OnResume use the same key, so each resume adds the button and the
            // matching pause removes it again.
            int removed = AMActionBar.RemoveButton(System.L.S[WEB.U(173415)]);
        }

        public override void OnResume()
        {
            base.OnResume();
            Android.Views.View button = AMActionBar.AddButton(System.L.S[WEB.U(173415)], this.NavigateToParent);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            this.backgroundImage.SetBackgroundColor(Android.Graphics.Color.Transparent);
        }

        private void NavigateToParent()
        {
            // This takes the first item that matches on ServerId and is not client-only. With no
            // match, or a match without a parent, control falls through to the main menu.
            Pelvedor.ApplicationItem item = AJI.MitaDex.BI.Items.FirstOrDefault(this.IsCurrentItem);

            if (item != null)
            {
                if (item.Parent != null)
                {
                    Pelvedor.UIManager.NavigateTo(item.Parent.ServerId.Value.ToString());
                    return;
                }
            }

            Pelvedor.UIManager.NavigateTo(AJI.MitaDex.BI.MainMenu.ServerId.ToString());

        }

        private System.Boolean IsCurrentItem(Pelvedor.ApplicationItem item)
        {
            // Client-only entries are excluded, so one that shares this screen's ServerId never
            // wins over the server-backed item.
            return item.ServerId == ApplicationItem.ServerId && item.IsClientOnly == false;
        }
        #endregion
    }

    #endregion
}
