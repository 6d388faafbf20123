/*
 * Acts as the entry screen of the attendees section: it fills a welcome web view and wires an
 * optional button that gates access. A click checks the user's role asynchronously. Authorized
 * users get the item switched to AttendeesTabController, shown and popped. Signed-in users without
 * the role see a message whose button signs them out. Anonymous users see a message only.
 * PreInitializeWidget makes the same controller switch up front when the user is already
 * authorized and has an account id.
 */
using System;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
    [CN("Attendees")]
    [WN("Widgets/Attendees/Templates/ATIntroductionController.xml")]
    internal sealed class AttendeesIntroductionController : OO
    {
        private DWButton introButton;
        private WebViewProxy welcomeWebView;

        protected AttendeesIntroductionController(
            IntPtr handle,
            Android.Runtime.JniHandleOwnership transfer)
            : base(
                handle,
                transfer) { }

        public AttendeesIntroductionController() { }

        internal string WelcomeContent => this["WelcomeContent"];

        protected override void AMSetupControls()
        {
            base.AMSetupControls();

            DWButton button = null;
            // The template may not contain this button, so the handler is attached only when it is
            // found.
            button = FindControl<DWButton>("testButton");

            if (button != null)
            {
                introButton = button;
                introButton.KHL += OnIntroButtonClicked;
            }

            // The as cast gives null when the control is not a WebViewProxy, and then the welcome
            // content is not set.
            WebViewProxy webView = BaseLayoutTemplate.Controls["WelcomeWebView"] as WebViewProxy;

            if (webView != null)
            {
                welcomeWebView = webView;
                welcomeWebView.Value = WelcomeContent;
            }
        }

        /// <summary>
        /// async void: exceptions after the await would reach no caller, which is why the role
        /// check is wrapped in try/catch.
        /// </summary>
        private async void OnIntroButtonClicked(
            object sender,
            EventArgs e)
        {
            Boolean authorized = false;

            try
            {
                authorized = await AppData.Services.IApplicationUserAccountService.IsInRoleAsync(
                    Pelvedor.Environment.AuthorizationLevel.Authorized,
                    true,
                    "widgetController");
            }
            catch (Exception ex)
            {
                // A failed role check counts as unauthorized, so the user sees one of the messages
                // below instead of an error.
                authorized = false;
                YK.G("Cannot check whether user is authenticated: ({0}){1}",
                    Pelvedor.Environment.AuthorizationLevel.Authorized, ex.ToString());
            }

            if (authorized)
            {
                // The controller type is changed before ShowChild, so the item is shown with the
                // tab controller.
                ApplicationItem.ControllerType = typeof(AttendeesTabController);
                ShowChild(ApplicationItem, true);
                ReloadItem();
            }
            else if (AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId != Guid.Empty)
            {
                // The callback ignores the button index, so any choice in this dialog signs the
                // user out.
                ShowMessage(
                    AK.J[OJK.N(218745)],
                    AK.J[OJK.N(579554)],
                    new [] { AK.J[OJK.N(275231)] },
                    index => AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.SignOut());
            }
            else
            {
                ShowMessage(
                    AK.J[OJK.N(218745)],
                    AK.J[OJK.N(579718)],
                    null,
                    null);
            }
        }

        private void ReloadItem()
        {
            try
            {
                // Any exception from Pop is swallowed, so a failed pop leaves the screen as it is.
                UIManager.Pop(ApplicationItem);
            }
            catch
            {
            }
        }

        internal static void PreInitializeWidget(
            GPL applicationItem)
        {
            // Both the authorization level and a non-empty account id are required; either alone
            // leaves the controller type unchanged.
            if (AppData.Services.IApplicationUserAccountService.HasRequiredAuthorizationLevel(
                Pelvedor.Environment.AuthorizationLevel.Authorized))
            {
                if (UBL.MitaDex.QN.ApplicationUserInstance.AccountId != Guid.Empty)
                {
                    applicationItem.ControllerType = typeof(AttendeesTabController);
                }
            }
        }
    }
}
