/*
 * Collects a confirmation code, sends it through MRT.HRT.V.DJ and, on success, loads the
 * application user and then closes the page through CustomerLoginDo(true). Blank input is rejected
 * with an alert before any request is made. While the page is visible, the back-press action calls
 * _location.O and closes the page without the login step. The public constructor resolves the app
 * and location services and throws if the app has no SJ. BlankPageText strips HTML tags from the
 * no-content message before it goes to the web view.
 */
using A;
using System;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Runtime;
using Android.Views.InputMethods;
using Android.Widget;

namespace Pelvedor
{
    [WidgetContainer(2131427449)]
    [WidgetTemplate(2130903075)]
    internal sealed class AccountVerificationCodePageController : PageController
    {
        /// <summary>
        /// Set only by InitApp from the public constructor; the JNI handle constructor leaves both
        /// fields null.
        /// </summary>
        JAT _app;
        MLT _location;
        /// <summary>
        /// The regex is case-insensitive. It matches either a whole script element, body included,
        /// up to the closing tag named by the tag backreference, or a single opening, closing or
        /// self-closing tag with optional attributes. Replacing matches with nothing keeps the text
        /// between tags.
        /// </summary>
        private const string HtmlTagPattern = "(?i)" + "<(?<tag>(script))[^<]*(?:(?!<" + "/\\k<tag>>)<[^<]*)*</\\k<tag>\\s*>|</?\\w+((\\s+\\w+(\\s*=\\s*(?:\".*?\"|'.*?'|[^'\">\\s]+))?)+\\s*|\\s*)/?\\s*>";

        public AccountVerificationCodePageController ()
        {
            InitApp ();
        }

        private AccountVerificationCodePageController (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
        {
        }

        [WidgetBinding (2131427465)]
        protected DWWebView wvContent { get; set; }

        [WidgetBinding(2131427475)]
        protected global::Android.Widget.EditText editConfirmationCode { get; set; }

        [WidgetBinding (2131427474)]
        protected DWButton btnNext { get; set; }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            wvContent.Text = "";
            wvContent.LoadDataWithBaseURL(BlankPageText, false);

            editConfirmationCode.SetBorder(global::Android.Graphics.Color.Black, 1, 0f);
            editConfirmationCode.Hint = ConfirmationCode;

            var submitButton = btnNext.SetTextAndVisibility(IZT.U[""], false);
            btnNext.Click += HandleClickEvent;
        }

        public override void OnViewAppearing ()
        {
            base.OnViewAppearing ();
            // Adding the handler on appear and removing it on disappear limits it to the visible
            // page. Without the removal, the handler would stay attached after the page is gone
            // and would be added again on each appearance.
            UIManager.OnBackPressedAction += VerificationCodeSendStatus;
        }

        public override void OnViewDisappearing ()
        {
            base.OnViewDisappearing ();
            UIManager.OnBackPressedAction -= VerificationCodeSendStatus;
        }

        /// <summary>
        /// Runs the resend/close path, then returns false to the back-press action.
        /// </summary>
        private bool VerificationCodeSendStatus()
        {
            SendVerificationButtonClick();
            return false;
        }

        void HandleClickEvent(object sender, EventArgs e)
        {
            var inputManager = (InputMethodManager)PageActivity.GetSystemService (Context.InputMethodService);
            // The keyboard is hidden before verification starts so it does not cover the alert or
            // indicator.
            var result = inputManager.HideSoftInputFromWindow(editConfirmationCode.WindowToken, HideSoftInputFlags.None);
            VerifyAccount(editConfirmationCode.Text);
        }

        /// <summary>
        /// Only a true status calls ODJ.U with the activity; both outcomes dismiss the page.
        /// </summary>
        void CustomerLoginDo(bool status)
        {
            if (status) {
                ODJ.U (PageActivity);
            }
            DismissPage ();
        }

        protected string BlankPageText {
            get {
                // The page's NoContentFoundMessage value and NoContentFoundLabel go through PHT.G,
                // and tags are then stripped from the result with HtmlTagPattern.
                var htmlContent = PHT.G(this["NoContentFoundMessage"], NoContentFoundLabel);
                htmlContent = Regex.Replace(htmlContent, HtmlTagPattern, string.Empty);
                return htmlContent;
            }
        }

        protected string NoContentFoundLabel {
            get {
                return IZT.U[""];
            }
        }

        protected string ConfirmationCode {
            get {
                return IZT.U[""];
            }
        }

        internal Action NativeCustomerUpdate {
            // Reads the "XGTItem" argument with a null default; a stored value that is not an
            // Action reads as null. The setter writes to the same key.
            get { return THT.G<object>(ApplicationItem, "XGTItem", null) as Action; }
            set {  ApplicationItem.Arguments["XGTItem"] = value;}
        }

        void InitApp()
        {
            _app = Pelvedor.IoC.ServiceLocator.Default.Resolve<JAT>();
            // Checked before the resolve because the MLT lookup is keyed by _app.SJ.Id.
            if (_app.SJ == null)
            {
                throw new InvalidOperationException("An instance of App is required for WebService client instantiation.");
            }
            _location = Pelvedor.IoC.ServiceLocator.Default.Resolve<MLT>(_app.SJ.Id);
        }

        async void VerifyAccount(string customerAccountCode)
        {
            // Null, empty or whitespace-only input stops here, before the activity indicator is
            // shown.
            if(string.IsNullOrWhiteSpace(customerAccountCode))
            {
                ShowAlert(IZT.U[""],  IZT.U[""]);
                return;
            }

            ShowActivityIndicator ();
            // DJ gets OnVerificationResult as a callback and also returns the success flag that is
            // awaited here.
            var success = await MRT.HRT.V.DJ(customerAccountCode, OnVerificationResult);
            if (success)
            {
                // The indicator stays up until the user instance has been awaited; each branch
                // hides it before moving on.
                var user = await _app.SJ.ApplicationUserInstance.DP();
                HideActivityIndicator();
                CustomerLoginDo (true);
            }
            else
            {
                HideActivityIndicator();
                ShowAlert(IZT.U[""], IZT.U[""]);
            }
        }

        void OnVerificationResult(int returnCode, string statusMessage, string generalError)
        {
            var entry = PET.GJ("", new object[] { returnCode, statusMessage, generalError });
        }

        void SendVerificationButtonClick()
        {
            // Calls O on the location service, then closes the page with status false, so ODJ.U is
            // skipped.
            _location.O();
            CustomerLoginDo(false);
        }
    }
}
