using System;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;

namespace A {
    [EN("A35A3B15-A53D-487B-9D98-E39EF78B3415")]
    [WN("Widgets/Login/ChangePasswordController.xml")]
    [CN("__UserRegistrationChangePassword")]
    sealed class ChangePasswordController:OO {
        /// <summary>
        /// These key strings must match the literals used by Description, the handler properties
        /// and CreateChangePasswordApplicationItem, or stored values will not be found.
        /// </summary>
        internal const string OnCompletedHandlerKey = "OnCompletedHandler";

        internal const string OnFailedHandlerKey = "OnFailedHandler";

        internal const string DescriptionKey = "Description";

        public ChangePasswordController() {
        }

        public ChangePasswordController(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {
        }

        protected string Description {
            get {
                return this["Description"];
            }

            set {
                this["Description"] = value;
            }
        }

        protected Action OnCompletedHandler {
            get {
                return ApplicationItem.GetArgument<Action>("OnCompletedHandler");
            }
        }

        protected Action OnFailedHandler {
            get {
                return ApplicationItem.GetArgument<Action>("OnFailedHandler");
            }
        }

        /// <summary>
        /// Called by the framework when the controller has been created.
        /// </summary>
        protected override void AMSetupControls() {
            // The base setup runs first, before any child view is looked up.
            base.AMSetupControls();

            passwordInput = FindControl<DWTextField>("Password");
            passwordInput.ParameterBinding = new WSInputParameter {
                Name = "Password",
                IsRequired = true,
            };

            newPasswordInput = FindControl<DWTextField>("NewPassword");
            newPasswordInput.ParameterBinding = new WSInputParameter {
                Name = "NewPassword",
                IsRequired = true,
            };

            confirmPasswordInput = FindControl<DWTextField>("ConfirmPassword");
            confirmPasswordInput.ParameterBinding = new WSInputParameter {
                Name = "ConfirmPassword",
                IsRequired = true,
            };

            submitButton = FindControl<DWButton>("Submit");
            submitButton.OnClick += OnSubmitClicked;

            descriptionView = FindControl<DWWebView>("Description");
            descriptionView.LoadHtml(Description, false);
        }

        private async void OnSubmitClicked(object sender, EventArgs e) {
            if (!ScreenProxy.Validate()) {
                ShowMessage(string.Empty, AK.J["RequiredFields"], null, null);
                return;
            }

            // string.Equals here is an ordinal, case-sensitive comparison, so passwords that
            // differ only in case are rejected as unequal.
            if (!string.Equals(BN.aeo(newPasswordInput.GetValue()), BN.aeo(confirmPasswordInput.GetValue()))) {
                ShowMessage(string.Empty, AK.J["UserRegistrationUnequalNewPasswords"], null, null);
                return;
            }
            // The indicator is shown only after both local checks pass, so the early returns above
            // never leave it visible.
            ShowActivityIndicator(null);

            // The confirmation value is sent as the new password; this matches the new-password
            // field only because the check above has already required both to be equal.
            var result = await AppData.Services.IApplicationUserAccountService.ChangePasswordAsync(BN.aeo(passwordInput.GetValue()), BN.aeo(confirmPasswordInput.GetValue()));
            if (result.Success) {
                HideActivityIndicator();
                EventHandlerExtensions.SafeInvoke(OnCompletedHandler);
                return;
            }

            // The indicator must be hidden before the alert opens, just as it is on the success
            // path.
            HideActivityIndicator();
            // Button order matters: OnFailureAlertDismissed treats index 0 as OK and index 1 as
            // contact details.
            ShowMessage(AK.J["UserRegistrationPasswordChangeErrorTitle"],result.FailureReason, new [] { AK.J["OK"], AK.J["ContactDetailsButtonTitle"] }, OnFailureAlertDismissed);
        }

        DWTextField passwordInput;

        DWTextField newPasswordInput;

        DWTextField confirmPasswordInput;

        DWWebView descriptionView;

        DWButton submitButton;

        /// <summary>
        /// Creates a change password application item that points towards this controller.
        /// </summary>
        /// <param name="activity">The activity context in which the application item will be provided.</param>
        /// <param name="title">The title of the application item; a default title is used when none is given.</param>
        /// <param name="description">The webcentric description that is used to describe the change password options.</param>
        /// <param name="onCompletedHandler">A Handler or a lambda that will execute when the password change is complete.</param>
        /// <param name="onFailedHandler">A Handler or a lambda that will execute when the password change has failed.</param>
        /// <returns>An application item that can be used to change the password.</returns>
        [UN("CreateChangePasswordApplicationItem")]
        internal static GPL CreateChangePasswordApplicationItem(GPL activity, string title, string description, Action onCompletedHandler, Action onFailedHandler) {
            PEL.Q("Param activity", activity);
            title = GSL.Q(title, AK.J["ChangePasswordTitle"]);
            // Construct the application item that defines the title, description, event handlers, and navigation controller to use.
            var item = activity.BT(title, typeof(ChangePasswordController)).AddArgument("OnCompletedHandler", onCompletedHandler).AddArgument("OnFailedHandler", onFailedHandler).AddProperty("Description", description);
            // Add other values to the application item dictionary to support legacy item views.
            item["propertyName"] = "GroupedButton";
            item.Widget = "UserRegistrationWidget.xml";
            item.WidgetId = "60735DAA-B5D9-4242-92BB-6FA1A94EFF94";
            return item;
        }

        void OnFailureAlertDismissed(int buttonIndex) {
            // Only the OK button reports failure to the caller; choosing contact details does not
            // run OnFailedHandler.
            if (buttonIndex == 0) {
                EventHandlerExtensions.SafeInvoke(OnFailedHandler);
            }
        }

    }

}
