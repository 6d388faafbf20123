/*
 * Builds a customer-card registration screen. AMSetupControls finds the template's fields,
 * prefills name, email and phone from per-application settings and the password from the item's
 * arguments, and binds them as web-service input parameters. OnWidgetStart then sets the hints,
 * the header HTML and an underlined terms label. Pressing Register validates the screen and the
 * terms switch, then calls SignUpAsync; on success it opens a confirmation child item, and sign-up
 * errors come back through HandleRegistrationError. Header, button text and terms all come from
 * one application item, which GetCustomerCardApplicationItem picks by LoginContext and caches.
 */
#region Using directives

using System;
using MitaDex;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Pelvedor.UI;
using Environment = Pelvedor.Environment;

#endregion

namespace Pelvedor.Widgets
{
    [WidgetLayout("Widgets/CustomerCard/CCRegistrationControllerTemplate.xml")]
    class CCRegistrationController : WidgetBase
    {
        #region Constants

        /// <summary>
        /// Hint texts for the empty fields and the terms label; as instance fields, each value is
        /// read from L.S when the widget is constructed.
        /// </summary>
        protected string PlaceHolderFullNameText = L.S["Please enter your name"];
        protected string PlaceHolderEmailText = L.S["Please enter your email address"];
        protected string PlaceHolderPhoneText = L.S["Please enter your phone number"];
        protected string PlaceHolderPassword = L.S["Please enter the password"];
        protected string PlaceHolderTOCText = L.S["I accept the terms and conditions"];

        #endregion

        #region Controls

        /// <summary>
        /// Created in OnWidgetStart and disposed in OnDestroy; the OnClose subscription below is
        /// what dismisses this widget.
        /// </summary>
        CloseBroadcastReceiver closeReceiver;

        DWSwitch chkTerms;
        DWTextField txtUserEmail;
        DWTextField txtUserFullName;
        DWTextField txtPassword;
        DWTextField txtUserPhone;
        DWWebView wvDescription;
        DWButton btnNext;
        DWLabel lblTerms;

        /// <summary>
        /// The confirmation child is rebuilt on every successful sign-up, the terms child is built
        /// once in CreateTermsAndConditionsController, and the customer-card item is cached by
        /// GetCustomerCardApplicationItem.
        /// </summary>
        ApplicationItem completeRegistrationAppItem;
        ApplicationItem termsAndConditionsAppItem;
        ApplicationItem customerCardAppItem;

        /// <summary>
        /// Resolved by InitializeServices; the JNI-handle constructor does not call it, so
        /// AMSetupControls resolves it on demand when it is still null.
        /// </summary>
        IApplicationSettingsService applicationSettingsService;

        #endregion

        #region Constructor

        /// <summary>
        /// Only this constructor resolves services eagerly; it throws when there is no current
        /// application.
        /// </summary>
        public CCRegistrationController () : base ()
        {
            InitializeServices ();
        }

        protected CCRegistrationController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {

        }

        #endregion

        #region WidgetBase

        protected override void OnWidgetStart ()
        {
            base.OnWidgetStart ();

            closeReceiver = new CloseBroadcastReceiver(Activity);
            // When the receiver reports a close, the registration screen dismisses itself as a
            // modal view.
            closeReceiver.OnClose += (s, a) => {
                AppData.Services.IUIService.DismissModalView (this);
            };

            wvDescription.LoadHtml (HeaderText, false);

            this.txtUserFullName.Hint = PlaceHolderFullNameText;
            this.txtUserEmail.Hint = PlaceHolderEmailText;
            this.txtPassword.Hint = PlaceHolderPassword;
            this.txtUserPhone.Hint = PlaceHolderPhoneText;

            // The whole terms text, from 0 to its length, is underlined so it reads as a link;
            // ExclusiveExclusive keeps the span from growing when text is inserted at either edge.
            using (var content = new SpannableString (PlaceHolderTOCText))
            {
                using (var underlineSpan = new UnderlineSpan())
                {
                    content.SetSpan (underlineSpan, 0, content.Length (), SpanTypes.ExclusiveExclusive);
                    lblTerms.TextFormatted = content;
                }
            }

            // The click handler is attached inside an IfNotNullEmpty callback on the terms text
            // and is detached again in OnDestroyView.
            TermsAndConditions.IfNotNullEmpty (terms => {
                lblTerms.Click += HandleTermsLabelClicked;
            });    
        }

        void HandleTermsLabelClicked (object sender, EventArgs e)
        {
            ShowTermsAndConditions ();
        }

        public override void OnDestroyView ()
        {
            lblTerms.NotDisposed (l => {
                l.Click -= HandleTermsLabelClicked;
            });

            base.OnDestroyView ();
        }

        public override void OnDestroy ()
        {
            if (closeReceiver != null) {
                closeReceiver.Dispose ();
                closeReceiver = null;
            }

            base.OnDestroy ();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each property reads the customer-card item on every access. Header and button text fall
        /// back to fixed defaults when the stored value is null or empty, while TermsAndConditions
        /// returns the raw value with no fallback.
        /// </summary>
        protected string HeaderText
        {
            get { return GetCustomerCardApplicationItem()["RegistrationHeaderText"].OrWhenNullOrEmpty(L.S["<p>Please fill out the fields below to register yourself.</p>"]); }
        }

        protected string RegisterButtonText
        {
            get { return GetCustomerCardApplicationItem()["RegisterButtonText"].OrWhenNullOrEmpty(L.S["Register"]); }
        }

        protected string TermsAndConditions
        {
            get { return GetCustomerCardApplicationItem()["TermsAndConditions"]; }
        }

        #endregion

        #region Generated Controller

        protected override void AMSetupControls ()
        {
            base.AMSetupControls();

            // The header HTML is loaded here, as soon as the web view is found, and again in
            // OnWidgetStart.
            wvDescription = BaseLayoutTemplate.FindControl<DWWebView>("wvContent");
            wvDescription.LoadHtml (HeaderText, false);

            // Reached without a resolved settings service when the widget was created through the
            // JNI-handle constructor.
            if (applicationSettingsService == null) {
                InitializeServices ();
            }
            txtUserFullName = BaseLayoutTemplate.FindControl<DWTextField> ("txtFullName");
            // A name saved under UserFullName is prefilled; otherwise the field starts empty.
            txtUserFullName.SetText(applicationSettingsService.LoadValue("UserFullName", string.Empty).DBString());
            txtUserFullName.ParameterBinding = new WSInputParameter {
                Name = "FullName",
                IsRequired = true
            };
            txtUserFullName.Bind ();

            txtPassword = BaseLayoutTemplate.FindControl<DWTextField> ("txtPassword");
            // The password is never read from settings; it comes only from the Password argument,
            // which defaults to empty.
            txtPassword.SetText (this.ApplicationItem.GetArgument<string>("Password", string.Empty));
            txtPassword.ParameterBinding = new WSInputParameter {
                Name = "Password",
                IsRequired = true
            };

            txtUserEmail = BaseLayoutTemplate.FindControl<DWTextField> ("txtEmail");
            // Email prefers the saved UserEmailAddress setting and falls back to the EmailAddress
            // argument. For example, with no saved value the argument's address appears.
            txtUserEmail.SetText (applicationSettingsService.LoadValue("UserEmailAddress", this.ApplicationItem.GetArgument<string>("EmailAddress", string.Empty)).DBString ());                
            txtUserEmail.ParameterBinding = new WSInputParameter {
                Name = "Email",
                IsRequired = true,
                DataTypeId = Environment.DataTypes.Email
            };
        txtUserEmail.Bind ();

        txtUserPhone = BaseLayoutTemplate.FindControl<DWTextField>("txtPhone");
        txtUserPhone.SetText (applicationSettingsService.LoadValue("UserPhoneNumber", string.Empty).DBString());
        // Phone is the only field bound with IsRequired false.
        txtUserPhone.ParameterBinding = new WSInputParameter {
            Name = "Phone",
            IsRequired = false,
            DataTypeId = Environment.DataTypes.Phone
        };
        txtUserPhone.Bind();

            // The terms panel is shown only when the terms text still has non-whitespace after its
            // HTML tags are stripped; for example, "<p></p>" hides it. The switch is required
            // under the same condition, and HandleNextButtonClicked reuses this visibility to
            // decide whether to check acceptance.
            BaseLayoutTemplate.Controls ["pnlTerms"].Visible = !string.IsNullOrWhiteSpace(TermsAndConditions.RemoveHtmlTags());

            chkTerms = BaseLayoutTemplate.FindControl<DWSwitch> ("chkTermsAndConditions");
            chkTerms.ParameterBinding = new WSInputParameter {
                Name = "TermsAndConditions",
                IsRequired = !string.IsNullOrWhiteSpace(TermsAndConditions.RemoveHtmlTags()),
            };

            lblTerms = BaseLayoutTemplate.FindControl<DWLabel> ("lblTermsAndConditions");

            btnNext = BaseLayoutTemplate.FindControl<DWButton> ("btnRegister");
            btnNext.OnClick += HandleNextButtonClicked;
        }

        /// <summary>
        /// This is an async void handler. Exceptions from the sign-up are caught and logged so none
        /// escapes, and the finally block hides the indicator on every path after it is shown.
        /// </summary>
        async void HandleNextButtonClicked (object sender, EventArgs e)
        {
            // Validation runs first, so a missing required field is reported before an unaccepted
            // terms switch.
            if (!ScreenProxy.Validate()) {
                ShowMessage(string.Empty, L.S["Please fill out all the required fields."]);
                return;
            }

            // Terms acceptance is enforced only when AMSetupControls made the terms panel visible.
            if (BaseLayoutTemplate.Controls ["pnlTerms"].Visible && !(bool)chkTerms.Value) {
                ShowMessage (string.Empty, L.S["You need to accept our terms and conditions before you can continue."]);
                return;
            }

            ShowActivityIndicator ();

            try {
                // Arguments are passed in the order email, password, full name, phone, with
                // HandleRegistrationError as the error callback.
                var success = await AppData.Services.IApplicationUserAccountService.SignUpAsync (txtUserEmail.GetValue().DBString(), txtPassword.GetValue ().DBString(), txtUserFullName.GetValue().DBString(), txtUserPhone.GetValue().DBString(), HandleRegistrationError);

                if (success) {
                    // A fresh confirmation child is created on each success, and the caller's
                    // LoginCompleteHandler argument is passed on to it unchanged.
                    completeRegistrationAppItem = this.ApplicationItem.CreateChild(L.S["Complete registration"], typeof(CCRegistrationConfirmationController), new KeyValuePair<string,string> []{ })
                        .AddArgument("LoginCompleteHandler", this.ApplicationItem.GetArgument<object>("LoginCompleteHandler"));

                    ShowChild (completeRegistrationAppItem, true);                    
                }               
            } catch (Exception ex) {
                Log.Error (ex);
            } finally {
                HideActivityIndicator ();
            }
        }

        /// <summary>
        /// Only two status codes get a reply. Code 2 offers Ok or Forgot my password, code -100
        /// shows the title and message as given, and any other code shows nothing here.
        /// </summary>
        void HandleRegistrationError (int statusCode, string title, string statusMessage)
        {
            if (statusCode == 2) {                
                ShowMessage (title, statusMessage, new [] {
                    L.S["Ok"],
                    L.S["Forgot my password"],
                }, 
                async buttonIndex => {
                    
                    // Index 1 is the second button label. A reset is requested for the email
                    // currently in the field, and the indicator is hidden on both outcomes before
                    // the result message appears.
                    if (buttonIndex == 1) { // Forgot my password
                        ShowActivityIndicator ();

                        if (await AppData.Services.IApplicationUserAccountService.ResetPasswordAsync(txtUserEmail.GetValue().DBString())) {
                            HideActivityIndicator ();
                            ShowMessage (L.S["Your password has been reset"], L.S["We've sent you an email with a new temporary password."]);
                        } else {
                            HideActivityIndicator ();
                            ShowMessage (L.S["Something went wrong"], L.S["We couldn't reset your password."]);
                        }
                    }
                });
            } else if (statusCode == -100) {
                ShowMessage (title, statusMessage);
            }  
        }

        #endregion

        #region Private Methods

        private void InitializeServices ()
        {
            // The settings service is keyed by the current application's Id, so it cannot be
            // resolved without one.
            if (AppData.Services.IApplicationService.CurrentApplication == null) {
                throw new InvalidOperationException ("The application service does not seem to have a current application.");
            }
            applicationSettingsService = Pelvedor.IoC.ServiceLocator.Default.Resolve<IApplicationSettingsService>(AppData.Services.IApplicationService.CurrentApplication.Id);
        }

        private ApplicationItem CreateTermsAndConditionsController ()
        {
            // The terms child is built once and reused, so its TermsAndConditions property keeps
            // the value from the first call.
            if (termsAndConditionsAppItem == null) {
                termsAndConditionsAppItem = this.ApplicationItem.CreateChild (string.Empty, typeof(CCTermsAndConditionsController), new KeyValuePair<string, string>[] { });
                termsAndConditionsAppItem.Widget = "InternalCCTermsAndConditions";
                termsAndConditionsAppItem.AddPropertyIfNotAlreadyPresent ("TermsAndConditions", TermsAndConditions, true);
            }

            return termsAndConditionsAppItem;
        }

        private void ShowTermsAndConditions ()
        {
            // Terms open as a link when the login context is "application" in any casing, or when
            // the terms text starts with http. Otherwise they appear in a vertically covering
            // modal.
            if (LoginContext.Equals ("application", StringComparison.OrdinalIgnoreCase) || TermsAndConditions.StartsWith("http", StringComparison.OrdinalIgnoreCase)) {
                ShowLink (TermsAndConditions);
                return;
            }
            
            AppData.Services.IUIService.ShowModalView (CreateTermsAndConditionsController (), new ModalViewOptions { ModalViewStyle = ModalViewStyle.CoverVertical });
        }

        /// <summary>
        /// The first result is cached, so LoginContext is consulted only on the first call.
        /// </summary>
        private ApplicationItem GetCustomerCardApplicationItem () {
            if (customerCardAppItem != null) {
                return customerCardAppItem;
            }

            // The switch matches exact case, unlike the case-insensitive compare in
            // ShowTermsAndConditions; for example, "Application" takes the default branch here.
            switch (LoginContext) {
            case "loyaltycard":
                // Takes the app's first item whose widget id is the loyalty-card widget; when none
                // exists, this widget's own item is used.
                var ci = AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault(x => x.WidgetId.DBGuid() == Pelvedor.Environment.Widgets.LoyaltyCard);
                if (ci != null) {
                    customerCardAppItem = ci;
                    return customerCardAppItem;
                }

                customerCardAppItem = this.ApplicationItem;
                break;
            case "application":
                // The cache must be assigned before TermsAndConditions is read, because that
                // property calls back into this method, which then returns the cached item instead
                // of recursing.
                customerCardAppItem = this.ApplicationItem;

                // The privacy-policy URL becomes the terms only when the item has none; in this
                // context ShowTermsAndConditions opens it as a link.
                if (!string.IsNullOrEmpty(AppData.MitaDex.PrivacyPolicyURL) && string.IsNullOrEmpty(TermsAndConditions))
                {
                    customerCardAppItem["TermsAndConditions"] = AppData.MitaDex.PrivacyPolicyURL;
                }
                break;
            default:
                customerCardAppItem = this.ApplicationItem;
                break;
            }        

            return customerCardAppItem;
        }

        private void Cancel ()
        {
            UIManager.NavigateTo (this.ApplicationItem.Parent.Id, true, false);
        }

        #endregion
    }
}
