/*
 * Thank-you screen at the end of a survey: it shows the current survey's thank-you background
 * image and adds a Done button to the action bar while resumed. Done goes to the parent of the
 * first server-side item with this item's ServerId, or to the main menu when there is no such item
 * or it has no parent.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MitaDex;

namespace Pelvedor
{
    class VTFinishActivity : DataWidgetBase<LinearLayout>
    {
        DWImageView imgFinish;

        VTSurvey survey;

        public VTFinishActivity() : base(Resource.Layout.VTFinishLayoutView, Resource.Id.pageContainerList) { }
        public VTFinishActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) { }

        protected override void Initialize()
        {
            base.Initialize();

            imgFinish = this.FindView<DWImageView>(Resource.Id.ActualImage);
            imgFinish.RequestSize = ImageRequestSize.Mobile;
        }

        public override void OnStart()
        {
            base.OnStart();

            // The survey is fetched again on each start, so the image follows the current survey.
            survey = VTHelper.GetCurrentSurvey();
            imgFinish.ImageUrl = survey.ThankYouBackgroundImageUrl;
        }

        public override void OnPause()
        {
            base.OnPause();
            // Paired with OnResume, which adds the button each time the screen comes back.
            AMActionBar.RemoveButton(L.S["Done"]);
        }

        public override void OnResume()
        {
            base.OnResume();

            AMActionBar.AddButton(L.S["Done"], () =>
            {
                // Client-only items are skipped, so the match is a server item with this ServerId.
                ApplicationItem root = AppData.MitaDex.DreamApp.Items.FirstOrDefault(x => x.ServerId == this.ApplicationItem.ServerId && !x.IsClientOnly);
                if (root != null && root.Parent != null)
                {
                    UIManager.NavigateTo(root.Parent.ServerId.Value.ToString());
                }
                else
                {
                    UIManager.NavigateTo(AppData.MitaDex.DreamApp.MainMenu.ServerId.ToString());
                }
            });
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            imgFinish.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
        }
    }
}
