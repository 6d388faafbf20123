/*
 * Presents a change-password form with old, new and confirmation fields, a save button and a
 * description shown in a web view. ABI looks up the child views by name and wires the save
 * handler. The click handler validates the form, compares the new and confirmation values, and
 * then awaits the session call with the old and confirmed passwords. On success it runs the
 * OnCompleted callback stored on the application item; on failure it shows an alert whose first
 * button runs OnFailed. CreateChangePasswordApplicationItem builds that item and stores both
 * callbacks and the description under the names declared here.
 */
using Pelvedor.DataModel;
using System;

using static Pelvedor.AndroidExtensions;

namespace Pelvedor
{
    [BCU("Widgets/Login/ChangePasswordController.xml")]
    [VCU("A35A3B15-A53D-487B-9D98-E39EF78B3415")]
    [UCU("__UserRegistrationChangePassword")]
    internal sealed class ChangePasswordController : ContentWidgetController
    {
        /// <summary>
        /// The factory stores the callbacks and the description on the application item under these
        /// keys, and the properties below read them back with the same names.
        /// </summary>
        internal const string OnCompletedHandlerParameterName = "OnCompletedHandler";
        internal const string OnFailedHandlerParameterName = "OnFailedHandler";
        internal const string TextParameterName = "Description";
        private FJ m_txt_oldpassword;
        private FJ m_txt_password;
        private FJ m_txt_nextpassword;
        private DWWebView m_DWWebView;
        private DWButton m_SaveButton;

        public ChangePasswordController() { }

        public ChangePasswordController(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        protected string TextToShow { get => this[TextParameterName]; set => this[TextParameterName] = value; }
        protected Action OnCompleted => EDI.N<Action>(ApplicationItem, OnCompletedHandlerParameterName, null);
        protected Action OnFailed => EDI.N<Action>(ApplicationItem, OnFailedHandlerParameterName, null);

        protected override void ABI()
        {
            base.ABI();
            m_txt_oldpassword = TZI<FJ>("OldpasswordEditText");
            m_txt_oldpassword.ParameterBinding = new WSInputParameter { Name = Authentication.PasswordParameterName, IsRequired = true };
            m_txt_password = TZI<FJ>("passwordEditText");
            m_txt_password.ParameterBinding = new WSInputParameter { Name = Authentication.PasswordParameterName, IsRequired = true };
            m_txt_nextpassword = TZI<FJ>("confirmPasswordEditText");
            m_txt_nextpassword.ParameterBinding = new WSInputParameter { Name = Authentication.PasswordParameterName, IsRequired = true };
            m_SaveButton = TZI<DWButton>("saveButton");
            m_SaveButton.YM += OnSaveButtonClick;
            m_DWWebView = TZI<DWWebView>("textView");
            m_DWWebView.TZI(TextToShow, false);
        }

        private async void OnSaveButtonClick(object sender, EventArgs e)
        {
            // The checks run in order, and each failure shows its message and returns before the
            // activity indicator appears, so no indicator is left showing.
            if (!TZI.Validate())
            {
                LRI(string.Empty, HGI.R["FormValidationError"], null, null);
                return;
            }

            // Both values pass through ZRI.amv before the comparison. string.Equals is ordinal and
            // case-sensitive, so "Abc" and "abc" count as a mismatch.
            if (!string.Equals(ZRI.amv(m_txt_password.GetValue()), ZRI.amv(m_txt_nextpassword.GetValue())))
            {
                LRI(string.Empty, HGI.R["ConfirmationPasswordErrorMessage"], null, null);
                return;
            }
            ShowActivityIndicator(null);

            // The confirmation value is sent as the new password; after the check above it equals
            // the new-password field.
            BNB output = await PelveDorApplication.Instance.Session.D(ZRI.amv(m_txt_oldpassword.GetValue()), ZRI.amv(m_txt_nextpassword.GetValue()));
            if (output.Success)
            {
                HideActivityIndicator();
                BDI.N(OnCompleted);
            }
            else
            {
                HideActivityIndicator();
                // The failure alert shows the reason from the session result, with retry and
                // cancel labels passed in that order, so retry is index 0 and cancel is index 1.
                LRI(HGI.R["WSErrorHeaderAlertTitle"], output.FailureReason, new string[] { HGI.R["GeneralRetry"], HGI.R["GeneralCancel"] }, OnAlertButtonClicked);
            }
        }

        [ECU("CreateChangePasswordApplicationItem")]
        internal static ApplicationItem CreateChangePasswordApplicationItem(ApplicationItem parent, string title, string description, Action onCompleted, Action onFailed)
        {
            BHI.N(nameof(parent), parent);
            title = YDI.N(title, HGI.R["Konten_Enej_qrZnCSCorg"]);
            ApplicationItem item = parent.CreateChild(title, typeof(ChangePasswordController))
                .N(OnCompletedHandlerParameterName, onCompleted)
                .N(OnFailedHandlerParameterName, onFailed)
                .U(TextParameterName, description);
            item["TemplateType"] = "__UserRegistration";
            item.Widget = "UserRegistration";
            item.WidgetId = "A35A3B15-A53D-487B-9D98-E39EF78B3415";
            return item;
        }

        private void OnAlertButtonClicked(int buttonIndex)
        {
            // Only index 0 runs the OnFailed handler; any other index does nothing.
            if (buttonIndex == 0)
            {
                BDI.N(OnFailed);
            }
        }
    }
}
