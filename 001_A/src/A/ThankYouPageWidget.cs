/*
 * Shows a thank-you page with a background image taken from the thank-you item, plus a Home action
 * bar button that returns to a menu. The button is added on resume and removed on pause under the
 * same localized label, so it is present while the page is resumed.
 */
using System;
using System.Linq;
using Android.Runtime;
using Android.Widget;
using Pelvedor;

namespace A
{
    sealed class ThankYouPageWidget : WidgetBase<LinearLayout>
    {
        DWImageView _ImageBackground;
        SurveyItem ThankYouItem;

        public ThankYouPageWidget() : base(2130903184, 2131493001)
        {
        }

        public ThankYouPageWidget(IntPtr Handle, JniHandleOwnership Transfer) : base(Handle, Transfer)
        {
        }

        protected override void Loaded()
        {
            base.Loaded();
            
            _ImageBackground = Find<DWImageView>(2131493343);
            _ImageBackground.RequestSize = ImageRequestSize.Mobile;
        }

		public override void OnStart()
		{
			base.OnStart ();

            // The image URL is set again on every start, after Loaded has found the view.
            ThankYouItem = AppItemHandler.GetThankYouItem();
            _ImageBackground.ImageUrl = ThankYouItem.ThankYouBackgroundImageUrl;
		}

        public override void OnPause()
        {
            base.OnPause();
            AMActionBar.RemoveButton(ApplicationResources.Strings["HomeItem"]);
        }

        public override void OnResume()
        {
            base.OnResume();
            AMActionBar.AddButton(ApplicationResources.Strings["HomeItem"], ShowMainPage);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            _ImageBackground.SetBackgroundColor(Android.Graphics.Color.Transparent);
        }

        void ShowMainPage()
        {
            // Looks for the first session item that shares this page's theme and is not
            // client-only. If that item has a parent, the parent's theme is shown; otherwise the
            // main menu's theme is shown.
            var theUserAnsweredApplicationItem = AppSession.MitaDex.Current.Items.FirstOrDefault(IsOnlineQuestionActive);

            if (theUserAnsweredApplicationItem?.Parent != null)
            {
                Navigator.ShowApplicationItem(theUserAnsweredApplicationItem.Parent.Theme.Value.ToString());
                return;
            }

            Navigator.ShowApplicationItem(AppSession.MitaDex.Current.MainMenu.Theme.ToString());
        }

        bool IsOnlineQuestionActive(ApplicationItem item)
        {
            return item.Theme == ApplicationItem.Theme && !item.IsClientOnly;
        }
    }
}
