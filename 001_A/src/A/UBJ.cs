/*
 * Drives a login screen whose controls come from a layout template, and keeps its settings in the
 * widget's own values and in the application item's arguments. AMSetupControls finds and wires the
 * controls, and the login click validates both fields. It then either calls a login handler stored
 * in the arguments or awaits the service login and branches on the LoginResult. Every successful
 * path ends in CompleteLogin, which either hands off to a stored completion handler or closes or
 * refreshes the screen. External provider buttons run the same flow through OnExternalLoginResult.
 * The static YKT overloads create or find the login child item under a parent, and
 * PreInitializeWidget swaps its controller type once a user is signed in.
 */
using System;
using System.Linq;

using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using Pelvedor.Services;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using JD = Pelvedor.Environment;

namespace A
{
	[YLJ("Widgets/Login/UserLoginControllerTemplate.xml")]
	[FLJ("UserLogin")]
	internal sealed class UBJ : PN
	{
		#region Keys
		internal const string TQJ = "ShowRegisterButton"; 						//bool: determines whether the user registration button is shown
		internal const string UQJ = "ShowLoginControls"; 					    //bool: determines whether the login controls are shown
		internal const string CQJ = "WebserviceLogin"; 							//WebService: service to call to perform the login
		internal const string DQJ = "UsernameLabelText"; 						//String
		internal const string AQJ = "UsernamePlaceHolder"; 						//String
		internal const string PQJ = "LoginHandler";							//Action<Widget>
		internal const string WQJ = "LoginCompleteHandler";						//Action<Widget>
		#endregion

		/// <summary>
		/// Created in OnWidgetStart and released in OnDestroy; its J event calls
		/// OnTouchIntercepted.
		/// </summary>
		private ODJ        touchInterceptor;
		protected string        passwordHint;
		protected DWTextField       loginField;
		protected DWTextField       passwordField;
		protected DWButton loginButton;
		protected DWButton credentialsButton;
		protected DWWebView     webView;
		/// <summary>
		/// Set by PrepareWidgetLayout when a custom layout is configured; from then on external
		/// login buttons are looked up in that layout instead of being created.
		/// </summary>
		protected bool          usesCustomLayout;

		/// A constructor that is called when the managed peer's constructor is called by the runtime.
		public UBJ(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
		: base(handle, transfer)
		{
			// Both constructors set the hint here, so it is ready before OnWidgetStart copies it
			// into the password field.
			passwordHint = IZT.U[BWU.J(197772)];
		}

		public UBJ()
		{
			passwordHint = IZT.U[BWU.J(197772)];
		}


		internal override bool SkipScreenOnBackNavigation
		{
			get
			{
				return base.SkipScreenOnBackNavigation;
			}
			set
			{
				// Setting this also pops this screen (UIManager.Pop), so the flag change is applied
				// right away.
				base.SkipScreenOnBackNavigation = value;
				
				UIManager.Pop(this, true);
			}
		}
		

		protected override void OnWidgetStart()
		{
			// The password field and web view are only touched when AMSetupControls found them;
			// otherwise those steps are skipped.
			base.OnWidgetStart();

			//set up touch interceptor
			touchInterceptor = new ODJ (Activity);
			touchInterceptor.J += OnTouchIntercepted;

			//password hint textfield
			if (this.passwordField != null)
			{
				this.passwordField.Hint = this.passwordHint;
			}
				
			if (webView != null)
			{
				webView.Transparent = true;
				webView.H (ZNT);
			}
		}


		public override void OnDestroy()
		{
			// Nulling the field after Dispose makes a second OnDestroy skip the interceptor.
			if (touchInterceptor != null) {
				touchInterceptor.Dispose ();
				touchInterceptor = null;
			}

			base.OnDestroy();
		}

		private void CloseAfterLogin()
		{
			// Used by CompleteLogin when the configured mode string matches; it hides the keyboard
			// and then dismisses this screen as a modal view.
			UIManager.HideKeyboard ();
			Pelvedor.AppData.Services.IUIService.DismissModalView (this);
		}

		private void AddExternalLoginButton(ApplicationUserAccountLoginProvider provider, GI container, Action<DWButton> onCreated)
		{
			// Builds a 44 by 44 button, sized through the Ios extension, with the provider's icon
			// as its background. It adds the button to the container and then hands it to
			// onCreated, which is how GetExternalLoginButton receives it.
			var button = new DWButton (base.Context);
			button.LayoutParameters           = new Android.Views.ViewGroup.LayoutParams (44.Ios(), 44.Ios());
			button.Q<DWButton> (5);

			var background = new DWStateListDrawable ();
			background.AddState (button, 0, provider.IconUrl, default(Color), default(Color), CacheMode.Lru, default(Color));
			button.YKT (background);

			container.AddView (button);
			onCreated (button);
		}	


		#region Properties
		//determines whether the extra account button is shown
		internal bool CNT
		{
			// The getter reads the stored string with a fallback and converts it through Q. The
			// setter writes the bool as text under the same key that YKT fills from
			// showAllControls.
			get { return this [BWU.J (196735)].G (BWU.J (83096)).Q(); }
			set { this [BWU.J (196735)] = value.ToString (); }
		}

		internal Func<string, string, bool> DNT
		{
			get
			{
				// Returns null when the argument is missing or is not a Func<string, string,
				// bool>. A non-null value makes OnLoginClicked call it instead of the service
				// login. YKT stores loginHandler under this key.
				return THT.G<object>(ApplicationItem, BWU.J(196772), null) as Func<string, string, bool>;
			}
			set
			{
				ApplicationItem.Arguments[BWU.J(196772)] = value;
			}
		}

		internal Action ANT
		{
			get
			{
				// Returns null when unset or of another type. The same value is passed on to the
				// verification and credentials screens and is checked first in CompleteLogin.
				return THT.G<object>(ApplicationItem, BWU.J(180671), null) as Action;
			}
			set
			{
				ApplicationItem.Arguments[BWU.J(180671)] = value;
			}
		}


		internal string PNT
		{
			// Reads the label text that YKT stores from usernameLabel, falling back to a value
			// from IZT.U.
			get { return this [BWU.J (196797)].G (IZT.U [BWU.J (196832)]); }
		}

		internal string WNT
		{
			// YKT writes this key only when usernamePlaceholder is non-empty, so otherwise the
			// fallback from IZT.U applies.
			get { return this [BWU.J (196859)].G (IZT.U [BWU.J (181782)]); }
		}

		internal string ZNT
		{
			get
			{
				var a = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget;
				// Yields null when the application has no widget; otherwise it reads the same
				// widget value that SetUpWebView passes to CHT.G.
				return null == a ? (string) null : a [BWU.J (196898)];
			}
		}
		#endregion


		protected override void AMSetupControls()
		{
			base.AMSetupControls();

			SetUpWebView ();							//fetch web view
			SetUpLoginField ();							//login label and placeholder
			SetUpPasswordField ();							//password field
			SetUpLoginButton ();							//login button
			SetUpCredentialsButton ();							//account button
			SetUpExternalLogins ();							//overlay and external login buttons
			SetUpUnderlinedLink ();							//changes the link text to underlined formatted string
		}

		internal override string PrepareWidgetLayout(string name)
		{	string a = this[BWU.J(196931)];
			if (!string.IsNullOrEmpty (a))
			{
				usesCustomLayout = true; return a;
			} return base.PrepareWidgetLayout(name);
		}

		private void SetUpWebView()
		{
			webView = FindControl<DWWebView>(BWU.J (196496));
			// Passes the widget's value to CHT.G with LoadHtml as the callback, and LoadHtml
			// forwards the HTML to webView.
			CHT.G (Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget [BWU.J (196898)], new Action<string> (LoadHtml));
		}

		private void SetUpExternalLogins()
		{
			var info = Pelvedor.AppData.Services.IApplicationService.CurrentApplication;
			// The overlay is hidden only when every nested check holds: registration is disabled,
			// login is not required, no provider has the excluded name, there is no loyalty card,
			// and the widget setting is false.
			if (info != null) {
				if (!info.IsUserRegistrationEnabled) {
					if (!info.IsUserLoginRequired) {
						if (!MRT.HRT.V.D.Any (provider => string.Equals (provider.Name, BWU.J (197751), StringComparison.OrdinalIgnoreCase))) {
							if (info.LoyaltyCard == null) {
								if (!this [BWU.J (196960)].Q ())
								{
									var overlay = BaseLayoutTemplate.WJ<ControlProxy> (BWU.J (196995));
									if (overlay != null) {overlay.Visible = false;}
								}
							}
						}
					}
				}
			}

			// Without this container the method returns early, so neither provider buttons nor
			// divider visibility are handled.
			var container = FindControl<GI>(BWU.J (197028)); if (container == null) {return;}

			if (usesCustomLayout) {
				//signin controls
				var controlNames = new [] { BWU.J (197063), BWU.J (197086), BWU.J (197109), BWU.J (197136) };
				foreach (var controlName in controlNames) {
					var control = BaseLayoutTemplate.WJ<ControlProxy> (controlName);
					if (control != null) {control.Visible = false;}
				}
			}

			var providers = MRT.HRT.V.D.Where (provider => !string.Equals (provider.Name, BWU.J (197751), StringComparison.OrdinalIgnoreCase)).ToList();
			var divider = BaseLayoutTemplate.WJ<ControlProxy> (BWU.J (197163));
			// The divider is hidden only when no provider is left after excluding the named one.
			if (divider != null) {if (providers.Count == 0) {divider.Visible = false;}}

			foreach (var provider in providers) {
				// A null button, meaning a custom layout has no control for this provider, gets no
				// handler. Each click awaits the provider login and passes its result to
				// OnExternalLoginResult.
				DWButton button = GetExternalLoginButton(provider, container); if (null != button) {button.QI += async (sender, e) =>
					{
						OnExternalLoginResult (await MRT.HRT.V.Y (provider, ApplicationItem));
					};}
			}
		}



		private DWButton GetExternalLoginButton(ApplicationUserAccountLoginProvider provider, GI container)
		{
			LST.G (BWU.J (147249), provider);
			if (usesCustomLayout) {
				// The control name is a prefix plus the lower-cased provider name, so provider
				// "Abc" is looked up as prefix + "abc". Its proxy is made visible, and null is
				// returned when the layout has no such button.
				var a = BaseLayoutTemplate.ZJ <DWButton> (BWU.J (197182) + provider.Name.ToLowerInvariant()); if (null != a) {
					var b = BaseLayoutTemplate.WJ<ControlProxy> (BWU.J (197182) + provider.Name.ToLowerInvariant()); if (null != b) {b.Visible = true;}
					return a;
				}  return null;
			}

			// The callback runs synchronously inside AddExternalLoginButton, so result is already
			// set when it is returned.
			DWButton result = null; AddExternalLoginButton (provider, container, (created => result = created));
			return result;
		}


		private void OnExternalLoginResult(JD.LoginResult result)
		{
			// Any result other than Success, Failed or PendingVerification is ignored, so the user gets no message for it.
			if (result == JD.LoginResult.Success) {
				CompleteLogin ();
			} else if (result == JD.LoginResult.Failed) 
			{
				HCT(IZT.U[BWU.J(161402)], IZT.U[BWU.J(197189)], null, null);
			}
			else if (result == JD.LoginResult.PendingVerification) 
			{
				HCT(IZT.U[BWU.J(161402)], IZT.U[BWU.J(197302)], null, null);
			}
		}


		//login button
		private void SetUpLoginButton()
		{
			var v = BaseLayoutTemplate.ZJ <DWButton> (BWU.J (162409));
			// When the layout has no login button, no click handler is attached.
			if (null != v) {loginButton = v; loginButton.QI += OnLoginClicked;}
		}

		//account button
		private void SetUpCredentialsButton()
		{
			var t = BaseLayoutTemplate.ZJ <DWButton> (BWU.J (181620));
			if (null != t) {
				var v = BaseLayoutTemplate.WJ<ControlProxy> (BWU.J (181620));
				// The account button's visibility follows the stored CNT setting.
				if (null != v) {v.Visible = CNT;}

				credentialsButton = t;
				credentialsButton.QI += OnCredentialsButtonClicked;
			}
		}


		//password field
		private void SetUpPasswordField()
		{
			var r = BaseLayoutTemplate.ZJ <DWTextField> (BWU.J (181224));
			if (null != r) {
				passwordField = r; 

				var v = passwordField; var binding = new WSInputParameter (); binding.DataTypeId = JD.DataTypes.String;
				// The password is bound as a required String value. Its binding name is the same
				// key under which OnCredentialsButtonClicked hands the password to the next
				// screen.
				binding.IsRequired = true; binding.Name = BWU.J(181247);
				v.ParameterBinding = binding;
			}
		}

		//login field
		private void SetUpLoginField()
		{
			var r = BaseLayoutTemplate.WJ<ControlProxy> (BWU.J (197436));
			if (null != r) {
				// Label text and placeholder are applied only when the label is an SB. The
				// placeholder is set only when the proxy is also a TextFieldProxy.
				if (null != r.Label as SB)
				{
					var v = r.Label as SB;
					v.VNT = PNT;

					var p = r as TextFieldProxy;
					if (null != p) {
						p.PlaceHolder = WNT;
					}
				}
			}

			var t = BaseLayoutTemplate.ZJ <DWTextField> (BWU.J (197436));
			if (null != t) {
				var dataType = JD.DataTypes.String;
				// The data type of the login field becomes Email when the placeholder text contains
				// the marker string, compared in lower case; otherwise it stays String.
				if (!string.IsNullOrEmpty (WNT)) {
					if (WNT.ToLowerInvariant ().Contains (BWU.J (197459))) {dataType = JD.DataTypes.Email;}
				}

				loginField = t; var field = loginField; var binding = new WSInputParameter ();
				binding.DataTypeId = dataType; binding.IsRequired = true; binding.Name = BWU.J (124468);
				field.ParameterBinding = binding;
			}
		}

		//underlined link
		private void SetUpUnderlinedLink()
		{
			var u = BaseLayoutTemplate.ZJ <SB> (BWU.J (197468));
			if (null != u)
			{
				using (var text = new SpannableString (u.VNT))
				//add underline to text
				using (var span = new UnderlineSpan())
				{
					// The underline span covers the whole text, from 0 to its length, and both
					// Android objects are disposed after TextFormatted takes the text.
					text.SetSpan (span, 0, text.Length(), 0);
					u.TextFormatted = text;
				}

				u.Click += OnLinkClicked;
			}
		}

		private void ShowLoginProgress()
		{
			var u = BaseLayoutTemplate.ZJ <FR> (BWU.J (197503));
			// When the layout has no such control, both show and hide do nothing.
			if (null == u) {return;} u.Visibility = Android.Views.ViewStates.Visible;
		}

		private void HideLoginProgress()
		{
			var u = BaseLayoutTemplate.ZJ <FR> (BWU.J (197503));
			if (null == u) {return;} u.Visibility = Android.Views.ViewStates.Gone;
		}


		//login button clicked
		private async void OnLoginClicked(object sender, EventArgs e)
		{
			// The password field is validated first; if it fails, the || short-circuits and the
			// login field is not validated.
			if (!this.passwordField.Validate() || !this.loginField.Validate()) {return;}

			ShowActivityIndicator(BaseLayoutTemplate.ZJ <GI> (BWU.J (590853)));
			ShowLoginProgress(); var loginHandler = DNT; if (null != loginHandler) {
				try {
					// The handler runs synchronously with both field values. True completes the
					// login. False hides the progress views, shows a one-button message and clears
					// the password. Exceptions are only logged through PET.TJ.
					if (loginHandler (this.loginField.GetValue().anb(), passwordField.GetValue().anb())) {CompleteLogin ();}
					else
					{
						HideActivityIndicator (); HideLoginProgress ();
						HCT(IZT.U[BWU.J(161402)], IZT.U[BWU.J(590870)], new [] {IZT.U [BWU.J (192198)]}, null);
						passwordField.Reset ();
					}
				}
				catch (Exception ex) {PET.TJ (BWU.J (590957), ex);}
			}
			else
			{
				// Both the success case and the PendingPasswordReset case complete the login, and both first set
				// SkipScreenOnBackNavigation so that back navigation passes over this screen.
				var result = await MRT.HRT.V.R (this.loginField.Value.anb(), this.passwordField.Value.anb()); switch (result)
				{
					case JD.LoginResult.Success:
						SkipScreenOnBackNavigation = true;
						CompleteLogin();
						break;

					// The PendingVerification result opens a follow-up screen and passes the completion handler on
					// to it; this screen is also skipped on back navigation.
					case JD.LoginResult.PendingVerification:
						SkipScreenOnBackNavigation = true;
						// Creates an AKJ child screen carrying the completion handler and shows it
						// with WCT before hiding the progress views.
						var screen = THT.G (ApplicationItem.CreateChild (IZT.U[BWU.J(180286)], typeof (AKJ)), BWU.J(180671), (object) ANT);
						WCT (screen, true); HideActivityIndicator(); HideLoginProgress();
						break;

					// The UserIsBlocked result shows its own message and keeps both field values, unlike the
					// default case, which also clears the password.
					case JD.LoginResult.UserIsBlocked:
						HideActivityIndicator (); HideLoginProgress ();
						HCT(IZT.U[BWU.J(161402)], IZT.U[BWU.J(318481)], new [] {IZT.U [BWU.J (192198)]}, null);
						break;

					case JD.LoginResult.PendingPasswordReset:
						SkipScreenOnBackNavigation = true;
						CompleteLogin();
						break;

					// The default case covers Failed and any other result: it shows a generic
					// message and clears the password.
					default:
						HideActivityIndicator (); HideLoginProgress ();
						HCT (IZT.U[BWU.J(161402)], IZT.U[BWU.J(591062)], new [] {IZT.U [BWU.J (192198)]}, null);
						passwordField.Reset (); break;
				}
			}
		}

		private void OpenLinkedScreen()
		{
			// Opens a YUU child as an animated modal that slides up vertically with styling
			// disabled.
			var R = ApplicationItem.CreateChild (IZT.U[BWU.J(197524)], typeof (YUU));
			Pelvedor.AppData.Services.IUIService.ShowModalView(R, new ModalViewOptions { IsAnimated = true, IsStylingEnabled = false, ModalViewStyle = ModalViewStyle.CoverVertical });
		}


		private void OnCredentialsButtonClicked(object sender, EventArgs e)
		{
			// The ZKJ child receives the current login value, the password value and the
			// completion handler under three argument keys, then opens as the same kind of modal.
			var R = THT.G (THT.G (THT.G (ApplicationItem.CreateChild (IZT.U[BWU.J(181057)], typeof (ZKJ)), BWU.J(181314), (object) loginField.GetValue().anb()), BWU.J(181247), (object) passwordField.GetValue().anb()),
			BWU.J(180671), (object) ANT);
			Pelvedor.AppData.Services.IUIService.ShowModalView(R, new ModalViewOptions { IsAnimated = true, IsStylingEnabled = false, ModalViewStyle = ModalViewStyle.CoverVertical });
		}



		private void CompleteLogin()
		{
			// When a completion handler is set, it goes to SZT.G and the progress views are left
			// as they are. Otherwise the mode argument, defaulting to empty, decides between
			// closing the modal and hiding the progress views to refresh the item.
			if (ANT != null) {
				SZT.G(ANT);
			} else {
				try {
					var mode = THT.G<string> (ApplicationItem, BWU.J(154121), string.Empty);

					if (mode.Equals (BWU.J(154160), StringComparison.OrdinalIgnoreCase))
					{CloseAfterLogin();}
					else
					{HideActivityIndicator (); HideLoginProgress (); UIManager.Refresh (ApplicationItem);}
				}
				catch(Exception ex) {
					ex.Debug(BWU.J(197555), true, false);
				}
			}
		}

		internal static void PreInitializeWidget (XGT applicationItem)
		{
			//set control type based on whether or not we are logged in
			if (MRT.MitaDex.UT.ApplicationUserInstance.AccountId != System.Guid.Empty) {
				if (MRT.MitaDex.UT.ApplicationUserInstance.AuthorizationLevel > 0) {
					if (!applicationItem [BWU.J (197614)].Q ()) {
						applicationItem.ControllerType = typeof (ABJ);
					}
				}
			}
		}


		internal static XGT YKT(XGT parent, string title, string usernameLabel, string usernamePlaceholder, bool showAllControls, Func<string, string, bool> loginHandler, Action loginCompleteHandler = null)
		{
			// A direct child whose controller type is UBJ or a base of it is returned as is.
			// Otherwise a new child is created and the setting, label, flag, handler and
			// completion handler are stored in that order.
			LST.G (BWU.J (196523), parent); PET.GJ(BWU.J (197645), IYT.H(parent, false));
			var existing = parent.Children.FirstOrDefault (child => child.ControllerType.IsAssignableFrom (typeof (UBJ)));
			if (null != existing)
			{PET.TJ (BWU.J (197688)); return existing;}

			var item = THT.G (THT.G (THT.J (THT.J (THT.J (parent.CreateChild (title, typeof (UBJ)),
				BWU.J (196735), (object)showAllControls),
				BWU.J (196797), (object)usernameLabel.G (IZT.U [BWU.J (196832)])),
				BWU.J (197614), (object)!ReferenceEquals (parent, MRT.MitaDex.UT.ApplicationWidget)),
				BWU.J (196772), (object)loginHandler),
				BWU.J (180671), (object)loginCompleteHandler);

			if (!string.IsNullOrEmpty (usernamePlaceholder)) {THT.J (item, BWU.J (196859), (object)usernamePlaceholder);}
			return item;
		}

		internal static XGT YKT(XGT item)
		{
			// Returns null for a null item, the item itself when its controller type matches, or
			// else the first matching direct child, which may be null.
			if (null == item) {return null;}

			if (item.ControllerType.IsAssignableFrom (typeof (UBJ))) {return item;}
			return item.Children.FirstOrDefault (child => child.ControllerType.IsAssignableFrom (typeof (UBJ)));
		}


		private void OnTouchIntercepted(object sender, EventArgs e)
		{
			// Each intercepted touch passes this screen and IUT to MRT.HRT.V.Q.
			MRT.HRT.V.Q (this, IUT);
		}

		private void LoadHtml(string html)
		{
				this.webView.LoadHtml(html, false);
		}

		private void OnLinkClicked(object sender, EventArgs e)
		{
			OpenLinkedScreen ();
		}

	}
}
