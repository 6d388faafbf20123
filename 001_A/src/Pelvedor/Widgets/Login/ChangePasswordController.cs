/*
 * Lets the signed-in user change their password on a form with current, new and confirm fields and
 * an HTML description. CreateChangePasswordApplicationItem builds the child item that carries the
 * description and the completed and failed callbacks, which the controller reads back through
 * DescriptionText and the handler properties. AMSetupControls finds the controls, binds each field
 * to a required input parameter, wires the button and renders the description. The click handler
 * then validates the form, compares the two new values and awaits the account service. It calls
 * back on success, or when the user picks Cancel after a failure.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.OS;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Pelvedor.Widgets;
using MitaDex;
using Environment = System.Environment;
using Fragment = Android.Support.V4.App.Fragment;

namespace Pelvedor.Widgets.Login
{
    [Widget("__UserRegistrationChangePassword")]
    [PelvedorID("A35A3B15-A53D-487B-9D98-E39EF78B3415")]
    [WidgetLayout("Widgets/Login/ChangePasswordController.xml")]
    class ChangePasswordController : WidgetBase
    {
        #region Construction

        public ChangePasswordController() { }

        public ChangePasswordController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }
        #endregion

        #region Properties

        internal const string OnCompletedHandlerArgument = "OnCompletedHandler";
        internal const string OnFailedHandlerArgument = "OnFailedHandler";

        internal const string DescriptionProperty = "Description";

        private DWTextField txtCurrentPassword;
        private DWTextField txtNewPassword;
        private DWTextField txtConfirmNewPassword;
        private DWWebView wvDescription;
        private DWButton btnChangePassword;

        /// <summary>
        /// Backed by the item's Description property, which CreateChangePasswordApplicationItem
        /// fills with the HTML shown in wvDescription.
        /// </summary>
        protected virtual string DescriptionText
        {
            get { return this[DescriptionProperty]; }
            set { this[DescriptionProperty] = value; }
        }

        /// <summary>
        /// Both callbacks are read from the item's arguments on each access, so they are whatever
        /// the factory was given, possibly null.
        /// </summary>
        protected virtual Action OnCompletedHandler => this.ApplicationItem.GetArgument<Action>(OnCompletedHandlerArgument);
        protected virtual Action OnFailedHandler => this.ApplicationItem.GetArgument<Action>(OnFailedHandlerArgument);

        #endregion

        #region OnMeth

        protected override void AMSetupControls()
        {
            base.AMSetupControls();

            this.txtCurrentPassword = this.FindControl<DWTextField>("txtCurrentPassword");
            // Each field is bound to a named, required input parameter. The click handler relies
            // on ScreenProxy.Validate for the empty-field check before it reads any value.
            this.txtCurrentPassword.ParameterBinding = new WSInputParameter()
            {
                Name = "currentPassword",
                IsRequired = true
            };

            this.txtNewPassword = this.FindControl<DWTextField>("txtNewPassword");
            this.txtNewPassword.ParameterBinding = new WSInputParameter()
            {
                Name = "newPassword",
                IsRequired = true
            };

            this.txtConfirmNewPassword = this.FindControl<DWTextField>("txtConfirmNewPassword");
            this.txtConfirmNewPassword.ParameterBinding = new WSInputParameter()
            {
                Name = "confirmNewPassword",
                IsRequired = true
            };

            this.btnChangePassword = this.FindControl<DWButton>("btnChangePassword");
            this.btnChangePassword.OnClick += HandleChangePasswordButtonClicked;

            this.wvDescription = this.FindControl<DWWebView>("wvDescription");
            this.wvDescription.LoadHtml(DescriptionText);
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Each failed check shows a message and returns early, so the service is called only with
        /// a filled form and matching new passwords.
        /// </summary>
        private async void HandleChangePasswordButtonClicked(object sender, EventArgs e)
        {
            if (!this.ScreenProxy.Validate())
            {
                this.ShowMessage(string.Empty, L.S["Please fill out all the fields"]);
                return;
            }

            // Both values go through Global.DBString and are compared ordinally, so case counts:
            // Secret1 and secret1 do not match.
            if (!string.Equals(Global.DBString(this.txtNewPassword.GetValue()), Global.DBString(this.txtConfirmNewPassword.GetValue())))
            {
                this.ShowMessage(string.Empty, L.S["The new passwords don't match."]);
                return;
            }

            this.ShowActivityIndicator();
            // The confirm field is sent as the new password; after the check above it holds the
            // same text as the new-password field.
            ApplicationUserAccountChangePasswordResult result =
                await AppData.Services.IApplicationUserAccountService.ChangePasswordAsync(Global.DBString(this.txtCurrentPassword.GetValue()), Global.DBString(this.txtConfirmNewPassword.GetValue()));

            if (result.Success)
            {
                // The indicator is hidden in both branches before a callback runs or a message is
                // shown.
                this.HideActivityIndicator();
                EventHandlerExtensions.SafeInvoke(this.OnCompletedHandler);
            }
            else
            {
                this.HideActivityIndicator();
                this.ShowMessage(L.S["Could not change your password"], result.FailureReason, new[] { L.S["Cancel"], L.S["Let me try that again"] }, (buttonIndex) =>
                {
                    // Index 0 is Cancel and hands control to the failed callback. Index 1, Let me
                    // try that again, only closes the message and leaves the form open for another
                    // attempt.
                    if (buttonIndex == 0)
                    {
                        EventHandlerExtensions.SafeInvoke(this.OnFailedHandler);
                    }
                });
            }
        }
        #endregion

        #region PelveDor Methods

        [PelvedorMethod("CreateChangePasswordApplicationItem")]
        internal static ApplicationItem CreateChangePasswordApplicationItem(ApplicationItem parentApplicationItem, string caption, string description, Action onCompletedHandler, Action onFailedHandler)
        {
            Arg.NotNull("parentApplicationItem", parentApplicationItem);
            // A null or empty caption falls back to the localized Change password title.
            caption = caption.OrWhenNullOrEmpty(L.S["Change password"]);

            // The callbacks become arguments and the description becomes a property, which are the
            // places that OnCompletedHandler, OnFailedHandler and DescriptionText read from.
            ApplicationItem changePasswordApplicationItem = parentApplicationItem.CreateChild(caption, typeof(ChangePasswordController))
                .AddArgument(OnCompletedHandlerArgument, onCompletedHandler)
                .AddArgument(OnFailedHandlerArgument, onFailedHandler)
                .AddProperty(DescriptionProperty, description);
            changePasswordApplicationItem["ad.type"] = "none";

            // Widget and WidgetId must match the Widget and PelvedorID attributes on this class so
            // the item resolves back to this controller.
            changePasswordApplicationItem.Widget = "__UserRegistrationChangePassword";
            changePasswordApplicationItem.WidgetId = "A35A3B15-A53D-487B-9D98-E39EF78B3415";

            return changePasswordApplicationItem;
        }
        #endregion
    }
}
