/*
 * Drives an Android login screen. It binds username and password fields from a layout template,
 * signs the user in through a custom handler or the account service, adds buttons for external
 * login providers, and opens forgot-password and registration screens as modal children.
 * AMSetupControls fills the control fields that the click handlers later read, and
 * PrepareWidgetLayout sets customTemplate, which changes how provider buttons are found. Handlers
 * and flags travel on the ApplicationItem as arguments and properties, so the static helpers can
 * create, reuse, redirect or remove login items before any screen exists. After a successful
 * login, DismissController either runs the completion handler or closes or refreshes the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MitaDex;

using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Scripting;
using Pelvedor.Services;
using Pelvedor.Tasks;

namespace Pelvedor.Widgets.Login
{
    [Widget("UserLogin")]
	[WidgetLayout("Widgets/Login/UserLoginControllerTemplate.xml")]
	internal class UserLoginController : WidgetBase
	{
		/// <summary>
		/// Created in OnWidgetStart and disposed in OnDestroy. When it fires, the modal view is
		/// dismissed and Finish runs as the dismissal callback.
		/// </summary>
		private CloseBroadcastReceiver closeReceiver;

		/// <summary>
		/// Keys into the item's properties, read through this[...], and, for the two handler keys,
		/// into its Arguments. CreateLoginControllerApplicationItem writes them and the members
		/// below read them back.
		/// </summary>
		internal const string ShowRegisterButtonProperty = "ShowRegisterButton";
		internal const string ShowLoginControlsProperty = "ShowLoginControls";
		internal const string WebserviceLoginProperty = "WebserviceLogin";
		internal const string UsernameLabelTextProperty = "UsernameLabelText";
		internal const string UsernamePlaceholderProperty = "UsernamePlaceHolder";
		internal const string LoginHandlerArgument = "LoginHandler";
		internal const string LoginCompleteHandlerArgument = "LoginCompleteHandler";

		// Controls
		protected DWTextField txtUsername;
		protected DWTextField txtPassword;
		protected DWButton btnLogin;
		protected DWButton btnRegister;
		protected DWWebView wvDescription;
		/// <summary>
		/// True once PrepareWidgetLayout has accepted a "templatelayout" property. The provider
		/// button code then looks up predefined buttons in the template instead of building new
		/// ones.
		/// </summary>
		protected bool customTemplate;

		internal override bool SkipScreenOnBackNavigation
		{
			get => base.SkipScreenOnBackNavigation;
			// Besides storing the flag, each assignment also calls UIManager.Pop for this widget,
			// whatever the value assigned.
			set
			{
				base.SkipScreenOnBackNavigation = value;
				UIManager.Pop(this, true);
			}
		}

		protected string placeHolderPassword = L.S["Please enter your password"];

		public UserLoginController(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();
			closeReceiver = new CloseBroadcastReceiver(Activity);
			closeReceiver.OnClose += (s, a) =>
			{
				AppData.Services.IUIService.DismissModalViewWithCallback(this, Finish);
			};
			if(txtPassword != null)
				txtPassword.Hint = placeHolderPassword;
			if(wvDescription != null)
			{
				wvDescription.Transparent = true;
				wvDescription.HideWhenStringIsNullOrEmpty(LoginDescription);
			}

		}

		public override void OnDestroy()
		{
			if (closeReceiver != null)
			{
				closeReceiver.Dispose();
				closeReceiver = null;
			}
			base.OnDestroy();
		}

		internal virtual bool ShowRegisterButton
		{
			// The raw property string, with "true" passed to OrWhenNullOrEmpty for the unset case,
			// goes through Global.DBBool, so an item created without the property shows the
			// register button.
			get => Global.DBBool(this[ShowRegisterButtonProperty].OrWhenNullOrEmpty("true"));
			set => this[ShowRegisterButtonProperty] = value.ToString();
		}

		internal virtual Func<string, string, bool> CustomLoginHandler
		{
			// Stored as an untyped argument and cast back with as. A missing argument and one of
			// another delegate type both yield null, which sends the login button to the account
			// service instead.
			get => this.ApplicationItem.GetArgument<object>(LoginHandlerArgument) as Func<string, string, bool>;
			set => this.ApplicationItem.Arguments[LoginHandlerArgument] = value;
		}

		internal virtual Action LoginCompleteHandler
		{
			get => this.ApplicationItem.GetArgument<object>(LoginCompleteHandlerArgument) as Action;
			set => this.ApplicationItem.Arguments[LoginCompleteHandlerArgument] = value;
		}

		internal virtual string UsernameLabel => this[UsernameLabelTextProperty].OrWhenNullOrEmpty(L.S["Email address"]);
		internal virtual string UserNamePlaceHolder => this[UsernamePlaceholderProperty].OrWhenNullOrEmpty(L.S["Please enter your email address"]);
		/// <summary>
		/// Null when there is no current application widget, because of the null-conditional
		/// access. OnWidgetStart uses this value to hide the description view.
		/// </summary>
		internal virtual string LoginDescription => AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget?["LoginDescription"];

		public UserLoginController()
		{ }

		protected override void AMSetupControls()
		{
			// Each step finds its control in BaseLayoutTemplate and stores it in a field.
			// HandleLoginButtonClicked and HandleRegisterButtonClicked dereference txtUsername and
			// txtPassword without null checks.
			base.AMSetupControls();
			SetupDescriptionText();
			SetupUsernameTextField();
			SetupPasswordTextField();
			SetupLoginButton();
			SetupRegisterButton();
			SetupLoginProviderButtons();
			SetupForgotMyPassword();
		}

		internal override string PrepareWidgetLayout(string layout)
		{
			string customLayout = this["templatelayout"];
            if (!String.IsNullOrEmpty(customLayout))
            {
				// Recorded before returning so that SetupLoginProviderButtons and
				// CreateProviderButton, which run later during control setup, take the
				// custom-template path.
				customTemplate = true;
				return customLayout;
			}
            return base.PrepareWidgetLayout(layout);
		}

		private void SetupDescriptionText()
		{
			wvDescription = FindControl<DWWebView>("wvDescription");
			if (wvDescription != null)
				AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget?["LoginDescription"].IfNotNullEmpty(loginDescriptionText => wvDescription.LoadHtml(loginDescriptionText));
		}

		/// <summary>
		/// The login control panel is hidden only when registration and login are both optional,
		/// there is no "pelvedor" provider and no loyalty card, and ShowLoginControls is not set.
		/// </summary>
		private void SetupLoginProviderButtons()
		{
			var application = AppData.Services.IApplicationService.CurrentApplication;
			if (application != null && !application.IsUserRegistrationEnabled && !application.IsUserLoginRequired)
				if (!AppData.Services.IApplicationUserAccountService.SupportedLoginProviders.Any(provider => String.Equals(provider.Name, "pelvedor", StringComparison.OrdinalIgnoreCase)) && application.LoyaltyCard == null && !Global.DBBool(this[ShowLoginControlsProperty]))
				{
					var controlPanel = BaseLayoutTemplate.FindProxy<ControlProxy>("pnlLoginControls");
					if(controlPanel != null)
						controlPanel.Visible = false;
				}
			// Without the provider container nothing below runs. The "or" label and the template's
			// predefined provider buttons then keep their layout visibility.
			var buttonContainer = FindControl<DWLinearLayout>("pnlLoginProviders");
			if (buttonContainer == null) return;
			
			if(customTemplate)
			{
				// All four predefined buttons are hidden first. CreateProviderButton then shows
				// again only those whose id matches a supported provider, so unsupported ones
				// never appear.
				foreach (var button in new[] {"btnfacebook", "btnlinkedin", "btngoogleplus", "btnsalesforce"})
				{
					var buttonControl = BaseLayoutTemplate.FindProxy<ControlProxy>(button);
					if (buttonControl != null)
						buttonControl.Visible = false;
				}

			}

			// The "pelvedor" provider is the email and password form itself, so it gets no button
			// of its own.
			var providers = AppData.Services.IApplicationUserAccountService.SupportedLoginProviders
				.Where(provider => !string.Equals(provider.Name, "pelvedor", StringComparison.OrdinalIgnoreCase))
				.ToList();
			// Hide the 'or' label if no login providers
			var orLabel = BaseLayoutTemplate.FindProxy<ControlProxy>("lblOrWith");
			if (orLabel != null && providers.Count == 0)
				orLabel.Visible = false;

			foreach (var provider in providers)
			{
				// Each iteration's provider is captured by its own click handler. A tap starts the
				// external login for that provider and passes the outcome to HandleLoginResult.
				var b = CreateProviderButton(provider, buttonContainer);
				if(b != null)
					b.OnClick += async (s, e) => 
					{
						var res = await AppData.Services.IApplicationUserAccountService.LoginWithExternalProviderAsync(provider, this.ApplicationItem); 
						HandleLoginResult(res); 
					} ;
			}
		}
		
		private DWButton CreateProviderButton(ApplicationUserAccountLoginProvider provider, DWLinearLayout buttonContainer)
		{
			Arg.NotNull(nameof(provider), provider);
			if(customTemplate)
			{
				// The id is "btn" plus the lowercased provider name, so a provider named LinkedIn
				// maps to "btnlinkedin". When the template has no such button, the provider gets
				// no button and null is returned.
				var button = BaseLayoutTemplate.FindControl<DWButton>("btn" + provider.Name.ToLowerInvariant());
				if(button != null)
				{
					var buttonProxy = BaseLayoutTemplate.FindProxy<ControlProxy>("btn" + provider.Name.ToLowerInvariant());
					if (buttonProxy != null)
						buttonProxy.Visible = true;
					return button;
				}
				return null;
			}
            DWButton result = null;
			// The callback runs synchronously inside InternalCreateProviderButton, so result is
			// already set when it is returned here.
			InternalCreateProviderButton(provider, buttonContainer, (button) => { result = button; });
			return result;
		}
		
		private void HandleLoginResult(Environment.LoginResult result)
		{
			// Only three outcomes are handled for external providers. Any other result, such as
			// UserIsBlocked, leaves the screen as it is and shows no message.
			switch (result)
			{
				case Environment.LoginResult.Success:
					DismissController();
					break;

				case Environment.LoginResult.Failed:
					ShowMessage(L.S["Something went wrong"], L.S["We couldn't validate your credentials, please try again."]);
					break;

				case Environment.LoginResult.PendingVerification:
					ShowMessage(L.S["Something went wrong"], L.S["Your account has pending verification, please verify your account."]);
					break;
			}
		}

		private void SetupLoginButton()
		{
			var theLoginButton = BaseLayoutTemplate.FindControl<DWButton>("btnLogin");
			if (theLoginButton != null)
			{
				btnLogin = theLoginButton;
				btnLogin.OnClick += HandleLoginButtonClicked;
			}
		}

		private void SetupRegisterButton()
		{
			var theRegisterButton = BaseLayoutTemplate.FindControl<DWButton>("btnRegister");
			if (theRegisterButton != null)
			{
				//Binding
				var theRegisterProxy = BaseLayoutTemplate.FindProxy<ControlProxy>("btnRegister");

				// Visibility is set on the proxy rather than on the button and comes from
				// ShowRegisterButton, which defaults to visible.
				if (theRegisterProxy != null)
					theRegisterProxy.Visible = ShowRegisterButton;

				btnRegister = theRegisterButton;
				btnRegister.OnClick += HandleRegisterButtonClicked;
			}
		}

		private void SetupPasswordTextField()
		{
			var thePasswordField = BaseLayoutTemplate.FindControl<DWTextField>("txtPassword");
			if (thePasswordField != null)
			{
				txtPassword = thePasswordField;
				// The binding marks the field as a required string named "Password".
				// HandleLoginButtonClicked calls Validate on this field before any login attempt.
				txtPassword.ParameterBinding = new Pelvedor.DataModel.WSInputParameter()
				{
					DataTypeId = Environment.DataTypes.String,
					IsRequired = true,
					Name = "Password"
				};
			}
		}

		private void SetupUsernameTextField()
		{
			//Binding
			var usernameProxy = BaseLayoutTemplate.FindProxy<ControlProxy>("txtUsername");
			if (usernameProxy != null)
			{
				if(usernameProxy.Label is DWLabel usernameLabel)
				{
					usernameLabel.Text = UsernameLabel;
					// The placeholder is set only inside the label check. A proxy whose label is
					// not a DWLabel keeps both its template label and its template placeholder.
					if(usernameProxy is TextFieldProxy textfieldProxy)
						textfieldProxy.PlaceHolder = UserNamePlaceHolder;
				}
			}

			var theUsernameField = BaseLayoutTemplate.FindControl<DWTextField>("txtUsername");
			if (theUsernameField != null)
			{
				var semanticDataType = Environment.DataTypes.String;
				if (!String.IsNullOrEmpty(UserNamePlaceHolder))
				{
					// A case-insensitive substring test picks the email type. The default
					// placeholder "Please enter your email address" lowercases to text containing
					// "mail", so the field becomes Email, while "Enter your user ID" stays String.
					// The binding name is "Email" either way.
					if (UserNamePlaceHolder.ToLowerInvariant().Contains("mail") || UserNamePlaceHolder.ToLowerInvariant().Contains("correo") || UserNamePlaceHolder.ToLowerInvariant().Contains("correu"))
					{
						semanticDataType = Environment.DataTypes.Email;
					}
				}
				txtUsername = theUsernameField;
				txtUsername.ParameterBinding = new Pelvedor.DataModel.WSInputParameter()
				{
					DataTypeId = semanticDataType,
					IsRequired = true,
					Name = "Email"
				};
			}
		}

		private void SetupForgotMyPassword()
		{
			var lblForgotPw = BaseLayoutTemplate.FindControl<DWLabel>("lblForgotPassword");

			if (lblForgotPw != null)
			{
				using (var content = new global::Android.Text.SpannableString(lblForgotPw.Text))
				using (var styleSpan = new global::Android.Text.Style.UnderlineSpan())
				{
					// The underline span covers the whole label text, from index 0 to its length.
					// The formatted text replaces the plain text set by the template.
					content.SetSpan(styleSpan, 0, content.Length(), 0);
					lblForgotPw.TextFormatted = content;
				}
				lblForgotPw.Click += (s, e) => { HandleForgotPasswordClicked(); };
			}
		}
		private void ShowOverlay()
		{
			// ShowOverlay and HideOverlay look up the panel each time, so a template without
			// "pnlOverlay" makes both do nothing.
			DWFrameLayout overlay = BaseLayoutTemplate.FindControl<DWFrameLayout>("pnlOverlay");
			if (overlay == null)
				return;
			overlay.Visibility = ViewStates.Visible;
		}

		private void HideOverlay()
		{
			DWFrameLayout overlay = BaseLayoutTemplate.FindControl<DWFrameLayout>("pnlOverlay");
			if (overlay == null)
				return;
			overlay.Visibility = ViewStates.Gone;
		}

		private async void HandleLoginButtonClicked(object sender, EventArgs e)
		{
			// The password is checked first and the or short-circuits. When the password fails,
			// the username is not validated on this click.
			if (!txtPassword.Validate() || !txtUsername.Validate())
			{
				return;
			}

			// Both the indicator and the overlay are removed before every error message below, so
			// the user can retry. Success paths hand off to DismissController, which hides them
			// only when it refreshes in place.
			ShowActivityIndicator(BaseLayoutTemplate.FindControl<DWLinearLayout>("pnlLogin"));
			ShowOverlay();

			// A custom handler replaces the account service login entirely and runs synchronously.
			var loginHandler = CustomLoginHandler;
			if (loginHandler != null)
			{
				try
				{
					// Values are read with GetValue here but with Value on the service path below.
					// A true result counts as success. A false result or an exception both remove
					// the indicator and show an error, and only the false case clears the
					// password.
					if (loginHandler(txtUsername.GetValue().DBString(), txtPassword.GetValue().DBString()))
					{
						DismissController();
					}
					else
					{
						HideActivityIndicator();
						HideOverlay();
						ShowMessage(L.S["Something went wrong"], L.S["It looks like your credentials are invalid."], new[] { L.S["Dismiss"] });
						txtPassword.Reset();
					}
				}
				catch (Exception exc)
				{
					Log.Info("Error while invoking the custom login handler: '{0}'", exc);
					HideActivityIndicator();
					HideOverlay();
					ShowMessage(L.S["Something went wrong"], L.S["Either your credentials are invalid, or we couldn't reach our servers."], new[] { L.S["Dismiss"] });
				}
				// Returning here means SkipScreenOnBackNavigation is not set after a
				// custom-handler login, unlike the service paths below.
				return;
			}

			var result = await AppData.Services.IApplicationUserAccountService.LoginAsync(txtUsername.Value.DBString(), txtPassword.Value.DBString());

			if (result == Environment.LoginResult.Success)
			{
				// Don't allow back navigation to be triggered after login was succsful
				SkipScreenOnBackNavigation = true;
				DismissController();
			}
			else if (result == Environment.LoginResult.PendingVerification)
			{
				SkipScreenOnBackNavigation = true;
				// The screen is first marked to be skipped on back navigation. The completion
				// handler is then forwarded to the confirmation screen, so the same follow-up can
				// run from there.
				ApplicationItem loginCompleteController = this.ApplicationItem.CreateChild(L.S["Complete registration"], typeof(CCRegistrationConfirmationController)).AddArgument(LoginCompleteHandlerArgument, LoginCompleteHandler);
				ShowChild(loginCompleteController, true);
				HideActivityIndicator();
				HideOverlay();
			}
			else if (result == Environment.LoginResult.UserIsBlocked)
			{
				HideActivityIndicator();
				HideOverlay();
				// Unlike the generic failure branch, the typed password is kept when the account
				// is blocked.
				ShowMessage(L.S["Something went wrong"], L.S["Your account has been suspended."], new string[] { L.S["Dismiss"] });
			}
			else if (result == Environment.LoginResult.PendingPasswordReset)
			{
				// After a successful login from a password reset, the user already has the password to the account so back navigation from the login screen doesn't make sense.
				SkipScreenOnBackNavigation = true;
				DismissController();
			}
			else
			{
				HideActivityIndicator();
				HideOverlay();
				ShowMessage(L.S["Something went wrong"], L.S["Either your credentials are invalid, or we couldn't reach our servers."], new[] { L.S["Dismiss"] });
				txtPassword.Reset();
			}
		}

		private void HandleForgotPasswordClicked()
		{
			var childItem = this.ApplicationItem.CreateChild(L.S["Forgot password"], typeof(ForgotPasswordController));
			AppData.Services.IUIService.ShowModalView(childItem, new ModalViewOptions { IsAnimated = true, IsStylingEnabled = false, ModalViewStyle = ModalViewStyle.CoverVertical });
		}

		private void HandleRegisterButtonClicked(object sender, EventArgs e)
		{
			// The current field values, the login context and the completion handler are
			// forwarded, so the registration screen starts with whatever the user typed.
			ApplicationItem childItem = this.ApplicationItem
				.CreateChild(L.S["Register"], typeof(CCRegistrationController))
				.AddArgument("EmailAddress", txtUsername.GetValue().DBString())
				.AddArgument("Password", txtPassword.GetValue().DBString())
				.AddArgument(LoginContextProperty, LoginContext)
				.AddArgument(LoginCompleteHandlerArgument, LoginCompleteHandler);

			AppData.Services.IUIService.ShowModalView(childItem, new ModalViewOptions { IsAnimated = true, IsStylingEnabled = false, ModalViewStyle = ModalViewStyle.CoverVertical });
		}

		private void DismissController()
		{
			// A completion handler takes over entirely. When one is present it is the only thing
			// run, and this screen is neither dismissed nor refreshed here.
			if (LoginCompleteHandler != null)
			{
				LoginCompleteHandler.SafeInvoke();
			}
			else
			{
				try
				{
					// The empty-string default keeps Equals from being called on null when the
					// argument is absent. Only "modal", in any letter case, dismisses the modal
					// view; any other style refreshes the item in place.
					if (this.ApplicationItem.GetArgument<string>("AMPresentationStyle", string.Empty).Equals("modal", StringComparison.OrdinalIgnoreCase))
						DismissControllerInternal();
					else
					{
						HideActivityIndicator();
						HideOverlay();

						UIManager.Refresh(this.ApplicationItem);
					}
				}
				catch (Exception ex)
				{
					AndroidExtensions.Debug(ex, "Error closing LoginController");
				}
			}
		}

		private void DismissControllerInternal()
		{
			UIManager.HideKeyboard();
			AppData.Services.IUIService.DismissModalView(this);
		}
		
		private void InternalCreateProviderButton(ApplicationUserAccountLoginProvider provder, DWLinearLayout buttonContainer, Action<DWButton> resultCallback)
		{
			var button = new DWButton(Context);
			if(button != null)
			{
				// Buttons that are not from the template are square, sized with
				// AndroidExtensions.Ios(44) on each side. Each has a right margin of 5 and uses
				// the provider's icon URL as its drawable.
				button.LayoutParameters = new ViewGroup.LayoutParams(AndroidExtensions.Ios(44), AndroidExtensions.Ios(44));
				button.SetMarginRight(5);
				DWStateListDrawable drawable = new DWStateListDrawable();
				drawable.AddState(button, 0, provder.IconUrl, default(Color), default(Color), CacheMode.Lru);
				button.SetDWStateList(drawable);
				buttonContainer.AddView(button);
				resultCallback(button);
			}
            else
            {
				resultCallback(null);
			}
        }
		
		[System.Reflection.ObfuscationAttribute(Exclude = true)]
        internal static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            // A user with a non-empty account id and an authorization level above zero is sent to
            // UserProfileController instead. This applies only to items whose WebserviceLogin
            // property is false, so webservice logins still show the form.
            if (AppData.MitaDex.DreamApp.ApplicationUserInstance.AccountId != Guid.Empty && AppData.MitaDex.DreamApp.ApplicationUserInstance.AuthorizationLevel > 0 && !Global.DBBool(applicationItem[WebserviceLoginProperty]))
				applicationItem.ControllerType = typeof(UserProfileController);
		}
		
		/// <summary>
		/// Creates the login controller application item.
		/// </summary>
		/// <returns>The login controller application item.</returns>
		/// <param name="parentApplicationItem">Parent application item.</param>
		/// <param name="usernameLabelText">Username label text.</param>
		/// <param name="showRegistrationButton">If set to <c>true</c> show registration button.</param>
		internal static ApplicationItem CreateLoginControllerApplicationItem(ApplicationItem parentApplicationItem, string caption, string usernameLabelText, string usernamePlaceHolder, bool showRegistrationButton, 
			Func<string, string, bool> loginHandler, Action loginCompleteHandler = null, string loginContext = null)
		{
			Arg.NotNull(nameof(parentApplicationItem), parentApplicationItem);

			// Reuse keeps a parent from collecting several login children. The match takes the
			// first child whose controller type UserLoginController is assignable to.
			var existingLoginItem = parentApplicationItem.Children.FirstOrDefault(child => child.ControllerType.IsAssignableFrom(typeof(UserLoginController)));
			if (existingLoginItem != null)
			{// Use the existing, but update login context
				// Only a non-null context that differs from the stored one is written. The other
				// parameters are ignored for an existing item, so its label, handlers and
				// register-button setting stay as first created.
				if (loginContext != null && loginContext != (string)existingLoginItem.Arguments[LoginContextProperty])
					existingLoginItem.AddArgument(LoginContextProperty, loginContext);
				return existingLoginItem;
			}
			
			// WebserviceLogin is true for every new login item whose parent is not the DreamApp's
			// own ApplicationWidget. RemoveWebserviceUserLogins and PreInitializeWidget later test
			// this flag.
			var newLoginItem = parentApplicationItem.CreateChild(caption, typeof(UserLoginController))
				.AddProperty(ShowRegisterButtonProperty, showRegistrationButton)
				.AddProperty(UsernameLabelTextProperty, usernameLabelText.OrWhenNullOrEmpty(L.S["Email address"]))
				.AddProperty(WebserviceLoginProperty, parentApplicationItem != AppData.MitaDex.DreamApp.ApplicationWidget)
				.AddArgument(LoginContextProperty, loginContext)
				.AddArgument(LoginHandlerArgument, loginHandler)
				.AddArgument(LoginCompleteHandlerArgument, loginCompleteHandler);

			// Skipping empty placeholders lets UserNamePlaceHolder fall back to its localized
			// default instead of reading an empty property.
			if(!string.IsNullOrEmpty(usernamePlaceHolder))
			{
				newLoginItem.AddProperty(UsernamePlaceholderProperty, usernamePlaceHolder);
			}

			return newLoginItem;
		}

		/// <summary>
		/// Removes webservice UserLogins (the ones which use a particular webservice to perform the login) from the list of DreamApp child pages.
		/// </summary>
		internal static void RemoveWebserviceUserLogins()
		{
			ApplicationInfo app = AppData.MitaDex.DreamApp;
			// The ids are collected into a list before removal, so Items is not being enumerated
			// while RemoveById changes it. Items without a controller type are skipped.
			List<Guid> loginItemIds = app.Items.Where(item => item.ControllerType != null && item.ControllerType.IsAssignableFrom(typeof(UserLoginController)) && Global.DBBool(item[WebserviceLoginProperty])).Select(item => item.Id).ToList();
			if (loginItemIds.Count > 0)
				loginItemIds.ForEach(id => app.RemoveById(id));
		}

		internal static ApplicationItem CurrentUserLogin(ApplicationItem parent)
		{
			// A null parent is returned as null, and a parent that is itself a login item is
			// returned as it is. Otherwise the result is the first matching child, or null when
			// none matches.
			if (parent == null || parent.ControllerType.IsAssignableFrom(typeof(UserLoginController)))
				return parent;
			return parent.Children.FirstOrDefault(child => child.ControllerType.IsAssignableFrom(typeof(UserLoginController)));
		}
	}
}
