/*
 * Shows the signed-in user's profile and offers logout from the action bar. Setup adds a button
 * keyed by the logout prompt token, and cleanup removes the same key. Choosing the positive answer
 * in the prompt signs the user out and returns to the start page or the main menu.
 * PreInitializeWidget sends a user with no account id to the login screen instead, the reverse of
 * UserLoginFragment's check.
 */
using Pelvedor.Controls.ActionBar;
namespace Pelvedor.Droid
{
    using System;
    using global::Android.App;
    using global::Android.Views;
    using global::Android.Widget;
#pragma warning disable 649
    using Pelvedor.Scripting;
    using Pelvedor.Scripting.PackageDefinitions;

    [LayoutTemplate("Widgets/Login/UserProfileTemplate.xml")]
    [ApplicationDescriptionWidget("UserProfile")]
    internal sealed class UserProfileFragment : ApplicationBaseFragment
    {
        private DWLabel NameTextField;
        private DWLabel EmailTextField;
        private DWButton RegisterExistingUser;


        public UserProfileFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public UserProfileFragment()
        {

        }

        public override void SetupActionBarWidget()
        {
            base.SetupActionBarWidget();
            // The token serves as both caption and key, so CleanUpActionBarWidget removes this
            // button by the same value.
            var i = AMActionBar.AddButton(DictionaryTokens.DW_LogOutPrompt, this.ShowLogoutPrompt);
        }

        public override void CleanUpActionBarWidget()
        {
            base.CleanUpActionBarWidget();
            var i = AMActionBar.RemoveButton(DictionaryTokens.DW_LogOutPrompt);
        }

        private async void LogoutUser(object sender, EventArgs eventArgs)
        {
            await AppHost.Runtime.Current.ShowMessageAsync(DictionaryTokens.DW_LogOutMessage);
        }

        private void ShowLogoutPrompt()
        {
            var applicationUser = AppHost.MitaDex.Current.ApplicationUserInstance;
            // When there is no current user instance, no prompt is shown.
            if (applicationUser != null)
            {
                this.ShowConfirmationDialog(string.Empty, DictionaryTokens.DW_LogOutPromptMessage, new[] { DictionaryTokens.NegativeResponse, DictionaryTokens.PositiveResponse }, index =>
                    {
                        // Index 1 is the second button given, the PositiveResponse token, and it is
                        // the one that signs out.
                        if (index == 1)
                        {
                            // The runtime logout runs first; then the local user is reset and
                            // saved, and the reset instance is set as the runtime's application
                            // user.
                            var isSuccess = AppHost.Runtime.Current.Logout();
                            applicationUser.Reset();
                            var result = applicationUser.Save().ConfigureAwait(false);
                            AppHost.Runtime.Current.SetApplicationUser(applicationUser);
                            var applicationInfo = AppHost.Runtime.Current.ApplicationInfo;
                            // When the application requires login, the start page is shown and the
                            // main-menu navigation is skipped; otherwise, or when there is no
                            // application info, navigation goes to the main menu by its id.
                            if ((applicationInfo != null) && applicationInfo.IsUserLoginRequired)
                            {
                                applicationInfo.BackToStartPage(false, false);
                                return;
                            }

                            Navigator.ShowOrNavigateByReference(AppHost.MitaDex.Current.MainMenu.Id, true, false);
                        }
                    });
            }
        }

        internal static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            // Any non-empty account id keeps the profile screen, whatever the AuthorizationLevel.
            if (AppHost.MitaDex.Current.ApplicationUserInstance.AccountId != Guid.Empty)
            {
                return;
            }

            applicationItem.ControllerType = typeof(UserLoginFragment);
        }
    }
}
