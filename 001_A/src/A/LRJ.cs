/*
 * A change-password widget. Setup finds three text fields, a button and a web view, binds each
 * field as a required input parameter, and loads the stored content into the web view. A click
 * checks the screen, then checks that the new and confirmation values match, then awaits the
 * change call with the current and confirmation values. On success the completion callback goes to
 * SZT.G. On failure a dialog appears, and its first button sends the failure callback there. The
 * static factory builds the application item that carries the callbacks and content under the keys
 * these properties read.
 */
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Utility;
using System;
using System.Collections.Generic;
using MitaDex;
using static Pelvedor.DataContainerComponents;

namespace A
{
    /// <summary>
    /// Widgets/Login/ChangePasswordController.xml
    /// </summary>
    [FLJ("__UserRegistrationChangePassword")]
    [YLJ("Widgets/Login/ChangePasswordController.xml")]
    [OLJ("A35A3B15-A53D-487B-9D98-E39EF78B3415")]
    internal sealed class LRJ : PN
    {
        internal const string OnCompletedHandlerKey = "OnCompletedHandler";
        internal const string OnFailedHandlerKey = "OnFailedHandler";
        internal const string DescriptionKey = "Description";

        private DWTextField passwordInput;
        private DWTextField newPasswordInput;
        private DWTextField confirmPasswordInput;
        private DWWebView webView;
        private DWButton changeButton;

        public LRJ()
        {
        }

        public LRJ(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// Holds the HTML shown in the web view, stored under Default.Data, the same key the
        /// factory writes its content argument to.
        /// </summary>
        protected string Content { get => this[Default.Data]; set => this[Default.Data] = value; }

        /// <summary>
        /// Both handlers are read from the application item under the keys the factory stored them
        /// at, with null when nothing is stored.
        /// </summary>
        protected System.Action OnCompleted => THT.G<System.Action>(ApplicationItem, OnCompletedHandlerKey, (System.Action)null);
        protected System.Action OnFailed => THT.G<System.Action>(ApplicationItem, OnFailedHandlerKey, (System.Action)null);

        protected override void AMSetupControls()
        {
            base.AMSetupControls();
            passwordInput = FindControl<DWTextField>(nameof(MGJ));
            passwordInput.ParameterBinding = new WSInputParameter { Name = "Password", IsRequired = true };
            newPasswordInput = FindControl<DWTextField>(nameof(DGJ));
            newPasswordInput.ParameterBinding = new WSInputParameter { Name = "NewPassword", IsRequired = true };
            confirmPasswordInput = FindControl<DWTextField>(nameof(NaJ));
            // The confirmation field is bound under the DescriptionKey value rather than a
            // password name, so its parameter is named by that constant.
            confirmPasswordInput.ParameterBinding = new WSInputParameter { Name = DescriptionKey, IsRequired = true };
            changeButton = FindControl<DWButton>(nameof(M0));
            changeButton.QI += new EventHandler(OnChangeClicked);
            webView = FindControl<DWWebView>("WebView");
            webView.LoadHtml(Content, false);
        }

        private async void OnChangeClicked(object sender, EventArgs e)
        {
            // Screen validation runs before the match check, so missing required input is reported
            // first; each failing check shows one message and stops.
            if (!ScreenProxy.Validate())
            {
                this.HCT(string.Empty, IZT.U[Localization.LKJ.CCARequiredInput], null, null);
            }
            else if (!string.Equals(Global.DBString(newPasswordInput.GetValue()), Global.DBString(confirmPasswordInput.GetValue())))
            {
                this.HCT(string.Empty, IZT.U[Localization.LKJ.CCAPasswordNotMatching], null, null);
            }
            else
            {
                this.ShowActivityIndicator(null);
                // The confirmation value is sent as the new password; the check above ensures it
                // equals the new-password field after both pass through Global.DBString.
                var result = await MRT.HRT.V.Z(Global.DBString(passwordInput.GetValue()), Global.DBString(confirmPasswordInput.GetValue()));

                // The activity indicator is hidden on both branches, so it never stays up after
                // the call returns.
                if (result.Success)
                {
                    this.HideActivityIndicator();
                    SZT.G(OnCompleted);
                }
                else
                {
                    this.HideActivityIndicator();
                    // Button index 0 is Dismiss and 1 is Try Again; the pressed index is passed to
                    // OnFailureDialogClosed.
                    this.HCT(IZT.U[Localization.LKJ.DCAError], result.FailureReason, new[] { IZT.U[Localization.LKJ.CCADismiss], IZT.U[Localization.LKJ.CCATryAgain] }, new Action<int>(OnFailureDialogClosed));
                }
            }
        }

        [GOJ("CreateChangePasswordApplicationItem")]
        internal static XGT CreateChangePasswordApplicationItem(XGT item, string id, string content, Action onCompleted, Action onFailed)
        {
            LST.G(nameof(item), (object)item);
            id = PHT.G(id, IZT.U[__Application.CMA]);
            // Creates an LRJ child with no attributes, then chains three stores: onCompleted,
            // onFailed, and content under Default.Data, matching the keys the instance properties
            // read back.
            XGT result = THT.J(THT.G(THT.G(item.CreateChild(id, typeof(LRJ), new KeyValuePair<string, string>[0]), OnCompletedHandlerKey, (object)onCompleted), OnFailedHandlerKey, (object)onFailed), Default.Data, (object)content);
            result["Type"] = "Widget";
            result.Widget = nameof(LRJ);
            // Same identifier as the OLJ attribute on this class.
            result.WidgetId = "A35A3B15-A53D-487B-9D98-E39EF78B3415";
            return result;
        }

        private void OnFailureDialogClosed(int button)
        {
            // Only index 0, Dismiss, passes OnFailed to SZT.G; Try Again, index 1, does nothing
            // here.
            if (button == 0) SZT.G(OnFailed);
        }
    }
}
