/*
 * Registration form that collects date of birth, house number, postcode, OTP choice, CVR and
 * registration number, and submits them through the logged-on client. SetupControllerContent finds
 * the controls, prefills them from the user context and the application cache, and binds their
 * parameters. Initialize relies on those control fields already being set: it applies hints,
 * underlines the information link and loads the terms text, and the load callback attaches the
 * link's click handler. Several settings come from a downstream login resources item that is
 * looked up once and cached. On submit, the model is validated and terms acceptance is checked
 * when the terms are shown; success opens a results item, and a status 2 failure offers a resend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Pelvedor.StaticResources;


namespace Pelvedor
{
	[LayoutTemplate("Widgets/CustomerCard/CCRegistrationControllerTemplate.xml")]
	internal sealed class CCRegistrationControllerTemplate : ScrollLayoutTemplate
	{
		#region Fields

		/// <summary>
		/// Created in Initialize and disposed in OnDestroy; its login-finished event pops this
		/// controller back in its section.
		/// </summary>
		private LoginDispatcher loginDispatcher;
		/// <summary>
		/// Both constructors fill these from Text, and Initialize copies them onto the controls;
		/// the CVR placeholder uses the SSN label.
		/// </summary>
		protected string PlaceholderPostcode;
		protected string PlaceholderDateOfBirth;
		protected string PlaceholderRegistrationNumber;
		protected string PlaceholderOTP;
		protected string PlaceholderCVR;
		protected string PlaceholderHousenumber;
		protected string TextInformation;

		private Pelvedor.Controls.DWSwitch agreement;
		private DWEditText dateOfBirth;
		private DWEditText postcode;
		private DWEditText housenumber;
		private DWEditText registrationNumber;
		private GenericSpinnerView otp;
		private GenericSpinnerView cvr;
		private Pelvedor.DWWebView introductionView;
		private Pelvedor.DWButton submitButton;
		private LinkLabel textInformationLink;
		private AppItem registrationItem;
		private AppItem termsItem;
		private AppItem loginResourcesItem;
		/// <summary>
		/// Context for the logged-on client's keystore id; it holds the last used values that the
		/// form is prefilled with.
		/// </summary>
		private UserContext context;

		#endregion

		#region Constructors

		/// <summary>
		/// Loads the user context. The JNI constructor leaves context null, and
		/// SetupControllerContent loads it.
		/// </summary>
		public CCRegistrationControllerTemplate() 
		{
			PlaceholderPostcode = Text.PlaceholderPostcode;
			PlaceholderDateOfBirth = Text.PlaceholderDateOfBirth;
			PlaceholderRegistrationNumber = Text.PlaceholderRegistrationNumber;
			PlaceholderOTP = Text.PlaceholderOTP;
			PlaceholderCVR = Text.SSNLabel;
			PlaceholderHousenumber = Text.PlaceholderHousenumber;
			TextInformation = Text.RegistrationTextInformation;
			// LoadContext throws InvalidOperationException when no keystore properties are loaded,
			// so this constructor needs a logged-on client with an application.
			LoadContext();
		}

		/// <summary>
		/// Used when Android recreates the managed wrapper; context is loaded later in SetupControllerContent.
		/// </summary>
		protected CCRegistrationControllerTemplate(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			PlaceholderPostcode = Text.PlaceholderPostcode;
			PlaceholderDateOfBirth = Text.PlaceholderDateOfBirth;
			PlaceholderRegistrationNumber = Text.PlaceholderRegistrationNumber;
			PlaceholderOTP = Text.PlaceholderOTP;
			PlaceholderCVR = Text.SSNLabel;
			PlaceholderHousenumber = Text.PlaceholderHousenumber;
			TextInformation = Text.RegistrationTextInformation;
		}
		#endregion

		protected override void Initialize()
		{
			base.Initialize();
			this.loginDispatcher = new LoginDispatcher(Activity);
			this.loginDispatcher.WhenLoginFinished += this.loginDispatcher_WhenLoginFinished;

			introductionView.LoadContent(introductionText, false);
			postcode.Hint = PlaceholderPostcode;
			dateOfBirth.Hint = PlaceholderDateOfBirth;
			housenumber.Hint = PlaceholderHousenumber;
			otp.Placeholder = PlaceholderOTP;
			cvr.Placeholder = PlaceholderCVR;
			registrationNumber.Hint = PlaceholderRegistrationNumber;
			
			using (var link = new SpannableString(TextInformation))
			{
				using (var linkSpan = new UnderlineSpan())
				{
					// The underline covers the whole text, from index 0 to its length.
					link.SetSpan(linkSpan, 0, link.Length(), default(SpanTypes));
					textInformationLink.TextFormatted = link;
				}
			}

			// The link's click handler is attached only in termsText_Loaded, so tapping the link
			// does nothing until the terms content has loaded.
			ContentLoader.Load(termsText, this.termsText_Loaded);
		}

		private void textInformationLink_Click(object sender, EventArgs e)
		{
			OpenTerms();
		}

		public override void OnDestroyView()
		{
			// Hands the link to DetachTermsLink through NotDisposed, so the click handler added in
			// termsText_Loaded is removed before the view goes away.
			Pelvedor.AndroidExtensions.NotDisposed<LinkLabel>(textInformationLink, this.DetachTermsLink);
			base.OnDestroyView();
		}

		public override void OnDestroy()
		{
			// Because the field is reset to null, a second OnDestroy call skips Dispose.
			if (loginDispatcher != null)
			{
				loginDispatcher.Dispose();
				loginDispatcher = null;
			}
			base.OnDestroy();
		}

		protected string introductionText
		{
			get
			{
				// ValueOrDefault picks between the downstream item's Introduction value and the
				// built-in Text.RegistrationIntroduction.
				return StringUtilities.ValueOrDefault(GetDownstreamLoginItem()[Keys.Introduction], Text.RegistrationIntroduction);
			}
		}

		protected string informationText
		{
			get
			{
				return StringUtilities.ValueOrDefault(GetDownstreamLoginItem()[Keys.Information], Text.RegistrationInformation);
			}
		}

		protected bool downstreamCVRRequired
		{
			get
			{
				// Decides in SetupControllerContent whether the CVR spinner is visible and
				// required.
				return AppExtensions.GetBoolean(GetDownstreamLoginItem()[Keys.RequiresSsnNumber]);
			}
		}

		protected bool reactivateAccount
		{
			get
			{
				// Decides in SetupControllerContent whether the OTP spinner is visible and
				// required.
				return AppExtensions.GetBoolean(GetDownstreamLoginItem()[Keys.IsAccountReactive]);
			}
		}

		protected string termsText
		{
			get
			{
				// Has no fallback; the terms container's visibility and the agreement requirement
				// both depend on this holding visible plain text.
				return GetDownstreamLoginItem()[Keys.TermsText];
			}
		}

		protected override void SetupControllerContent()
		{
			base.SetupControllerContent();
			introductionView = BaseLayoutTemplate.FindControlById<Pelvedor.DWWebView>(ResourceIDMap.Controls.Introduction);
			postcode = BaseLayoutTemplate.FindControlById<DWEditText>(ResourceIDMap.Controls.PostcodeEditText);
			// After the JNI constructor the context is still null, so it is loaded here before any
			// prefill reads from it.
			if (context == null)
			{
				LoadContext();
			}
			postcode.SetValue(AppExtensions.GetString(context.GetValue("LastUsedPostcode", string.Empty)));
			postcode.ParameterBinding = new WSInputParameter { Name = InputParameters.PostcodeField, IsRequired = true };
			postcode.Bind();
			housenumber = BaseLayoutTemplate.FindControlById<DWEditText>(ResourceIDMap.Controls.HousenumberEditText);
			housenumber.SetValue(CacheUtilities.GetApplicationItem<string>(ApplicationItem, InputParameters.HouseNumberField, string.Empty));
			housenumber.ParameterBinding = new WSInputParameter { Name = InputParameters.HouseNumberField, IsRequired = true };
			dateOfBirth = BaseLayoutTemplate.FindControlById<DWEditText>(ResourceIDMap.Controls.DateOfBirth);
			// Date of birth comes first from the context's LastUsedDateOfBirth, then from the
			// cached DateOfBirth application item, and otherwise is empty.
			dateOfBirth.SetValue(AppExtensions.GetString(context.GetValue("LastUsedDateOfBirth", CacheUtilities.GetApplicationItem<string>(ApplicationItem, Keys.DateOfBirth, string.Empty))));
			dateOfBirth.ParameterBinding = new WSInputParameter { Name = InputParameters.BirthDateField, IsRequired = true, DataTypeId = DataTypeIDs.Identifier };
			dateOfBirth.Bind();
			registrationNumber = BaseLayoutTemplate.FindControlById<DWEditText>(ResourceIDMap.Controls.RegistrationNumber);
			registrationNumber.SetValue(AppExtensions.GetString(context.GetValue("LastUsedRegistrationNumber", string.Empty)));
			registrationNumber.ParameterBinding = new WSInputParameter { Name = InputParameters.ReceiptTransactionProperty, IsRequired = false, DataTypeId = DataTypeIDs.String };
			registrationNumber.Bind();
			otp = BaseLayoutTemplate.FindControlById<GenericSpinnerView>(ResourceIDMap.Controls.Otp);
			// Compares as strings, ignoring case, so a stored selection such as a lower-cased
			// label still matches its item.
			otp.CompareExpression = (left,right) => string.Equals(AppExtensions.GetString(left), AppExtensions.GetString(right), StringComparison.OrdinalIgnoreCase);
			// The OTP choices are the two fixed texts; LastUsedOTP reselects one of them when it
			// matches under CompareExpression.
			otp.SetItems(new List<string> { Text.SelectOTPTrue , Text.SelectOTPFalse });
			otp.SelectedValue = AppExtensions.GetString(context.GetValue("LastUsedOTP", string.Empty));
			otp.ParameterBinding = new WSInputParameter { Name = InputParameters.IsOtpReceipt, IsRequired = reactivateAccount };
			BaseLayoutTemplate.Controls[ResourceIDMap.Controls.Otp].Visible = reactivateAccount;
			cvr = BaseLayoutTemplate.FindControlById<GenericSpinnerView>(ResourceIDMap.Controls.Cvr);
			cvr.CompareExpression = (left, right) => string.Equals(AppExtensions.GetString(left), AppExtensions.GetString(right), StringComparison.OrdinalIgnoreCase);
			cvr.SelectedValue = AppExtensions.GetString(context.GetValue("LastUsedCVR", string.Empty));
			cvr.ParameterBinding = new WSInputParameter { Name = InputParameters.CvrField, IsRequired = downstreamCVRRequired };
			BaseLayoutTemplate.Controls[ResourceIDMap.Controls.Cvr].Visible = downstreamCVRRequired;
			
			// The container is shown only when termsText converts to plain text that is not blank;
			// the agreement's IsRequired uses the same test, and submitButton_Click reads this
			// visibility.
			BaseLayoutTemplate.Controls[ResourceIDMap.Controls.RequiredContainer].Visible = !String.IsNullOrWhiteSpace(Formatting.ToPlainText(termsText));
			this.agreement = BaseLayoutTemplate.FindControlById<Pelvedor.Controls.DWSwitch>(ResourceIDMap.Controls.Remember);
			this.agreement.ParameterBinding = new WSInputParameter { Name = Keys.TermsText, IsRequired = !String.IsNullOrWhiteSpace(Formatting.ToPlainText(termsText)) };
			textInformationLink = BaseLayoutTemplate.FindControlById<LinkLabel>(ResourceIDMap.Controls.Link);
			submitButton = BaseLayoutTemplate.FindControlById<Pelvedor.DWButton>(ResourceIDMap.Controls.SubmitButton);
			submitButton.Clicked += this.submitButton_Click;
		}

		private async void submitButton_Click(object sender, EventArgs e)
		{
			// Runs before the terms check, so missing fields are reported first and nothing is
			// submitted.
			if (!this.Model.Validate())
			{
				ShowAlert(string.Empty, Text.ValidationCheckFailErrorMessage, null, null);
				return;
			}

			// The terms check follows the visibility of the terms container, which depends on
			// termsText holding visible text once converted to plain text. The switch binding's
			// IsRequired uses the same check.
			if (BaseLayoutTemplate.Controls[ResourceIDMap.Controls.RequiredContainer].Visible)
			{
				// agreement.Value is cast directly to bool, so the switch must hold a boolean
				// value here.
				if (!(bool)agreement.Value)
				{
					ShowAlert(string.Empty, Text.AcceptTermsErrorMessage, null, null);
					return;
				}
			}

			ShowActivityIndicator(null);

			// Every field is read as a string, and ShowRegistrationFailed receives failure
			// details; only a true result opens the results screen.
			if (await AbstractBankClient.Instance.LoggedOnClient.SubmitTransactionRegistration(
				AppExtensions.GetString(dateOfBirth.GetValue()),
				AppExtensions.GetString(housenumber.GetValue()),
				AppExtensions.GetString(postcode.GetValue()),
				AppExtensions.GetString(otp.GetValue()),
				AppExtensions.GetString(cvr.GetValue()),
				AppExtensions.GetString(registrationNumber.GetValue()),
				this.ShowRegistrationFailed))
			{
				HideActivityIndicator();

				// Builds a child item for the results template, copies this item's cached
				// RegistrationResult onto it (null when absent), and opens it.
				registrationItem = CacheUtilities.SetApplicationItem(ApplicationItem.CreateChild(Text.RegistrationResultTitle, typeof(CCRegistrationResultsControllerTemplate), Array.Empty<KeyValuePair<string, string>>()), Keys.RegistrationResult, CacheUtilities.GetApplicationItem<object>(ApplicationItem, Keys.RegistrationResult, null));
				OpenItem(registrationItem, true);
				return;
			}
			// On failure only the indicator is hidden here; any alert comes from the
			// ShowRegistrationFailed callback.
			HideActivityIndicator();
		}

		private void ShowRegistrationFailed(int statusCode, string title, string message)
		{
			// Only status 2 offers a resend; the first button (index 0) triggers it in
			// ResendRegistration. Status -100 shows a plain alert, and any other status shows
			// nothing.
			if (statusCode == 2)
			{
				ShowAlert(title, message, new string[] { Text.PasswordRecoverySubmitAlertButtonLabel, Text.PasswordRecoveryCancelButtonLabel }, this.ResendRegistration);
			}
			else if (statusCode == -100)
			{
				ShowAlert(title, message, null, null);
			}
		}

		private void LoadContext()
		{
			if (AbstractBankClient.Instance.LoggedOnClient.KeystoreProperties == null)
			{
				// Both the constructor and SetupControllerContent reach this check, so a missing
				// application stops the form at either point.
				throw new InvalidOperationException("No application has been loaded.");
			}
			this.context = ContextRepository.Shared.Get<UserContext>(AbstractBankClient.Instance.LoggedOnClient.KeystoreProperties.Id);
		}

		private AppItem GetTermsItem()
		{
			if (termsItem == null)
			{
				// Built once and then reused, so the item keeps the termsText value stored on
				// first creation.
				termsItem = ApplicationItem.CreateChild(string.Empty, typeof(TermsControllerTemplate), Array.Empty<KeyValuePair<string, string>>());
				termsItem.Widget = WidgetNames.Terms;
				CacheUtilities.SetApplicationItem(termsItem, Keys.TermsText, termsText, true);
			}
			return termsItem;
		}

		private void OpenTerms()
		{
			// The terms open as a modal view that covers the screen vertically.
			AbstractBankClient.Instance.LoggedOnClient.NavigateTo(GetTermsItem(), new ModalViewOptions() { ModalViewStyle = ModalViewStyle.CoverVertical });
		}

		private AppItem GetDownstreamLoginItem()
		{
			if (loginResourcesItem == null)
			{
				// Takes the first keystore item whose widget id matches DownstreamLoginResources
				// and otherwise falls back to this controller's own ApplicationItem; the result is
				// cached, so the lookup runs once per instance.
				var item = AbstractBankClient.Instance.LoggedOnClient.KeystoreProperties.Items.FirstOrDefault(x => AppExtensions.GetGuid(x.WidgetId) == WidgetTypeIDs.DownstreamLoginResources);
				if (item != null) loginResourcesItem = item;
				else loginResourcesItem = ApplicationItem;
			}

			return loginResourcesItem;
		}

		private void ReturnToParent()
		{
			NavigationResults.ForwardActivityResult(ApplicationItem.Parent.Id, true, false);
		}

		private void loginDispatcher_WhenLoginFinished(object sender, EventArgs e)
		{
			// Runs when the dispatcher reports that login has finished, and pops this controller
			// back within its section.
			AbstractBankClient.Instance.LoggedOnClient.POPBackInSection(this);
		}

		private void termsText_Loaded(string content)
		{
			// Attaching the handler here, and not in Initialize, keeps the terms link inactive
			// until ContentLoader has delivered the content.
			textInformationLink.Click += textInformationLink_Click;
		}

		private void DetachTermsLink(LinkLabel link)
		{
			link.Click -= textInformationLink_Click;
		}

		private async void ResendRegistration(int buttonIndex)
		{
			// Index 0 is the first label passed in ShowRegistrationFailed's button array; any
			// other index, including cancel, does nothing.
			if (buttonIndex != 0)
			{
				return;
			}

			ShowActivityIndicator(null);

			// The resend request sends only the date of birth value from the form.
			if (await AbstractBankClient.Instance.LoggedOnClient.ResendRegistration(AppExtensions.GetString(dateOfBirth.GetValue())))
			{
				HideActivityIndicator();
				ShowAlert(Text.RegistrationResendSuccessTitle, Text.RegistrationResendSuccessMessage, null, null);
			}
			else
			{
				HideActivityIndicator();
				ShowAlert(Text.RegistrationResendFailedTitle, Text.RegistrationResendFailedMessage, null, null);
			}
		}
	}
}
