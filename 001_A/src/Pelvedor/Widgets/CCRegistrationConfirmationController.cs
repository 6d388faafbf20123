/*
 * Collects an emailed confirmation code to finish account registration. OnWidgetStart fills in the
 * header HTML, the code field and the button. The button hides the keyboard and passes the text to
 * ProceedAsync, which verifies it through the account service and refreshes the user on success.
 * Success closes the flow with a broadcast through DismissController. Back resets the pending
 * authentication and closes without the broadcast. The back handler is attached in OnShow and
 * detached in OnHide.
 */
using System;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MitaDex;
using ResManager = System.L;
using Android.Runtime;
using Pelvedor.Services;
using Pelvedor.IoC;
using Pelvedor.UI;

namespace Pelvedor.Widgets
{
    /// <summary>
    /// The view comes from the compiled layout resource, with pnlContainer as its root.
    /// </summary>
    [AMLayout(Resource.Layout.CCRegistrationConfirmationControllerTemplate)]
    [AMRootID(Resource.Id.pnlContainer)]
    internal class CCRegistrationConfirmationController : WidgetBase
    {
        private IApplicationService applicationService;
		private IApplicationSettingsService applicationSettingsService;

		/// <summary>
		/// Each property is bound to the layout element with the given resource id.
		/// </summary>
		[AMLayoutID(Resource.Id.wvContent)]
		protected DWWebView wvContent { get; set; }

		[AMLayoutID(Resource.Id.editConfirmationCode)]
		protected global::Android.Widget.EditText editConfirmationCode { get; set; }

		[AMLayoutID(Resource.Id.btnNext)]
		protected DWButton btnNext { get; set; }


		/// <summary>
		/// Resolves services at construction, so creating the widget throws if there is no current
		/// application.
		/// </summary>
		public CCRegistrationConfirmationController() : base()
        {
            InitializeServices();
        }

        protected CCRegistrationConfirmationController(IntPtr ptr, JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

			// {0} fills the head and {1} fills the body. The doubled braces keep the literal CSS
			// braces apart from these placeholders. The style wraps long words and scales images
			// to fit.
			wvContent.HtmlTemplate = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}" +
				"<style type='text/css'>body{{ word-wrap: break-word; }} " +
				"img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head>" +
				"<body><div id=\"divid\">{1}</div></body></html>";
			// Loads the header HTML from the CMS setting or the built-in default.
			wvContent.LoadHtml(HeaderText, false);

			editConfirmationCode.SetBorder(Color.Black);
			editConfirmationCode.Hint = L.S["Please enter the confirmation code"];

			btnNext.SetNormalText(L.S["Complete registration"]);
			btnNext.OnClick += HandleNextButtonClicked;
		}

        /// <summary>
        /// Back presses are routed to OnBackPressed only while the widget is shown. OnHide removes
        /// the handler again.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            UIManager.OnBackPressedAction += OnBackPressed;
        }

        public override void OnHide()
        {
            base.OnHide();
            UIManager.OnBackPressedAction -= OnBackPressed;

        }

        /// <summary>
        /// Cancels the pending registration, then returns false so normal back navigation still
        /// happens.
        /// </summary>
        private bool OnBackPressed()
        {
            // Trigger the back action
            Cancel();

            // Return false so the Widget Manager continues
            return false;
        }

        #region Events
        /// <summary>
        /// Hides the soft keyboard before verifying so any message is not covered.
        /// </summary>
        private void HandleNextButtonClicked(object sender, EventArgs e)
        {
            (Context.GetSystemService(Context.InputMethodService) as InputMethodManager).HideSoftInputFromWindow(editConfirmationCode.WindowToken, HideSoftInputFlags.None);

            ProceedAsync(editConfirmationCode.Text);
        }
        #endregion


        #region Properties (CMS)
        /// <summary>
        /// Gets the string that is used as header HTML.
        /// </summary>
        protected string HeaderText
        {
            // Replaces non-breaking spaces with plain spaces so the header text can wrap in the
            // web view.
            get { return Regex.Replace(this["RegistrationConfirmationHeaderText"].OrWhenNullOrEmpty(DefaultHeaderText), @"\u00A0", " "); }
        }

        protected string DefaultHeaderText
        {
            get
            {
                return ResManager.S["<p>We've just sent you an email with a confirmation code. Please enter that confirmation code below to activate your account.</p>"];
            }
        }

        /// <summary>
        /// Gets the string shown as placeholder for the confirmation code.
        /// </summary>
        protected string PlaceHolderConfirmationCode
        {
            get { return ResManager.S["Please enter the confirmation code"]; }
        }
        #endregion

        #region Properties (Arguments)
        /// <summary>
        /// Gets or sets the login complete handler, which should always be filled.
        /// </summary>
        internal Action LoginCompleteHandler
        {
            // Reads the handler from the item's arguments. Anything that is not an Action comes
            // back as null.
            get { return this.ApplicationItem.GetArgument("LoginCompleteHandler", default(object)) as Action; }
            set { this.ApplicationItem.Arguments["LoginCompleteHandler"] = value; }
        }
        #endregion

        #region Methods (Initialization)
        /// <summary>
        /// Initializes the services.
        /// </summary>
        private void InitializeServices()
        {
            // Get Application Service singleton
            applicationService = ServiceLocator.Default.Resolve<IApplicationService>();

            // Without a current application there is no id to resolve the settings service with.
            if (applicationService.CurrentApplication == null)
            {
                throw new InvalidOperationException("The application service does not seem to have a current application.");
            }

            // Get Application Settings Service for this applicationtype
            applicationSettingsService = ServiceLocator.Default.Resolve<IApplicationSettingsService>(applicationService.CurrentApplication.Id);
        }
        #endregion

        #region Methods (Proceeding)
        /// <summary>
        /// Proceeds with a given confirmation code.
        /// </summary>
        /// <param name="confirmationCode">The confirmation code.</param>
        private async void ProceedAsync(string confirmationCode)
        {
            // Empty or whitespace-only input shows a prompt and never reaches the server.
            if (string.IsNullOrWhiteSpace(confirmationCode))
            {
                ShowMessage(ResManager.S[""], ResManager.S["Please enter your confirmation code."], null, null);
                return;
            }

			// The indicator is hidden on both the success and the failure branch.
			ShowActivityIndicator();
			
			// Do actual verify request
			if (await AppData.Services.IApplicationUserAccountService.VerifyAsync(confirmationCode, HandleConfirmationError))
            {
                // Update the app user
                await applicationService.CurrentApplication.ApplicationUserInstance.Update();

				HideActivityIndicator();
				// Success closes with the broadcast so the widget that opened the registration
				// flow can react.
				DismissController(true);
			}
			else
			{
				HideActivityIndicator();
				// A false result covers both an invalid code and an unreachable server. Details go
				// only to the debug log through HandleConfirmationError.
				ShowMessage(ResManager.S["Something went wrong"], ResManager.S["The confirmation code is invalid or we cannot reach our servers."], null, null);
			}
        }

		private void HandleConfirmationError(int statusCode, string title, string statusMessage)
		{
			Log.Debug("Account verification failed: 'statuscode:{0}: title:{1} message: {2}'", statusCode, title, statusMessage);
		}
        #endregion

        #region Methods (Canceling)
        /// <summary>
        /// Cancels this instance.
        /// </summary>
        private void Cancel()
        {
            // Clears the pending authentication so the flow does not resume, then closes without
            // the completion broadcast.
            applicationSettingsService.ResetPendingAuthentication();
			DismissController(false);
        }
        #endregion

		/// <summary>
		/// Dismisses the controller and closes the registration flow, which will return to the widget where this controller was opened from.
		/// </summary>
		private void DismissController(bool activateLoginCompleteHandler)
		{
			// Only a completed registration sends the close broadcast. Both paths finish this
			// controller.
			if (activateLoginCompleteHandler)
			{
				CloseBroadcastReceiver.Send(Context);
			}

			Finish();
		}
    }
}
