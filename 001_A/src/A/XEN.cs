using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using Pelvedor.Services;
using MJ = Pelvedor.Environment;

namespace A
{
	/// <summary>
	/// A controller for a user login
	/// </summary>
	[WN("Widgets/Login/UserLoginControllerTemplate.xml")]
	[CN("UserLogin")]
	sealed class XEN: OO
	{
		NU MessagingReceiver;

		/// <summary>
        /// Whether the register button should be shown or not.
        /// </summary>
        internal const string KCL =
			"ShowRegisterButton";
		
        /// <summary>
        /// Whether the login controls should be shown or not. If set to true and provided, matching login provider buttons
        /// instead of the default login controls are displayed
        /// </summary>
        internal const string FCL =
			"ShowLoginControls";
		
        /// <summary>
        /// A web service to be called for login.
        /// </summary>
        internal const string TCL =
			"WebserviceLogin";
		
        /// <summary>
        /// An alternative label for the username field.
        /// </summary>
        internal const string ACL =
			"UsernameLabelText";
		
        /// <summary>
        /// An alternative placeholder for the username field.
        /// </summary>
        internal const string PCL =
			"UsernamePlaceHolder";

        /// <summary>
        /// A login handler function of type (string, string) => bool
        /// </summary>
        internal const string JCL =
			"LoginHandler";
		
        /// <summary>
        /// An action that will be invoked after successful login has occured to resolve any supported functionality from deep linking that might have occurred.
        /// </summary>
        internal const string ICL =
			"LoginCompleteHandler";
		
        /// <summary>
        /// The placeholder of the password field.
        /// </summary>
        protected String passwordPlaceholder;

		/// <summary>
		/// The username binding.
		/// </summary>
        protected LC usernameField;

		/// <summary>
		/// The password binding.
		/// </summary>
        protected LC passwordField;

		/// <summary>
		/// The login button.
		/// </summary>
        protected DWButton loginButton;

		/// <summary>
		/// The register button.
		/// </summary>
        protected DWButton registerButton;

		/// <summary>
		/// The web view for the terms and conditions.
		/// </summary>
        protected DWWebView termsWebView;

		/// <summary>
		/// The using login controls.
		/// </summary>
        protected Boolean usingLoginControls;

		/// <summary>
		/// Initializes a new user login controller.
		/// </summary>
		/// <param name='handle'>
		/// The native handle.
		/// </param>
		/// <param name='transfer'>
		/// The handle ownership.
		/// </param>
        public XEN( IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
            : base( handle, transfer)
        {
            this.passwordPlaceholder = AK.J [OJK.N(275178)];
        }

		public XEN()
        {
            this.passwordPlaceholder = AK.J [OJK.N(275178)];
        }

		/// <summary>
		/// Gets or sets a value indicating whether this controller
		/// skips its screen on back navigation.
		/// </summary>
		/// <value>
		/// <c>true</c> if skip screen on back navigation; otherwise,
		/// <c>false</c>.
		/// </value>
        internal override Boolean SkipScreenOnBackNavigation
        {
			get
            {
                return base.SkipScreenOnBackNavigation;
            }

			set
            {
                base.SkipScreenOnBackNavigation = value;
				
                UIManager.Pop( this, true);
			}
		}

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();

            this.MessagingReceiver = new NU(
				this.Activity);

            this.MessagingReceiver.N +=
				this.OnReceiverNotified;

			// The password hint is applied here because the field is only assigned during caption
			// setup. If that setup has not run yet, the field is null and this is skipped.
			if( this.passwordField != null)
            {
                this.passwordField.Hint =
					this.passwordPlaceholder;
			}

			// Init WebView

			if( this.termsWebView != null)
            {
                this.termsWebView.Transparent =
					true;

                AndroidExtensions.T(
					this.termsWebView, 
					this.RPN);
            }
        }

		/// <summary>
		/// Ons the destroy.
		/// </summary>
		public override void OnDestroy()
        {
            // Disposing the receiver and clearing the reference prevents notifications from
            // reaching a destroyed controller, and makes a second destroy call harmless.
            if( this.MessagingReceiver != null)
            {
                this.MessagingReceiver.Dispose();
                this.MessagingReceiver =
					null;
            }

			base.OnDestroy();
        }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="XEN"/> show register button.
		/// </summary>
		/// <value><c>true</c> if show register button; otherwise, <c>false</c>.</value>
        internal Boolean YPN
        {
			get
            {
                return BN.W( GSL.Q( this[ OJK.N(274509)], OJK.N(15054)));
            }

			set
            {
                this[ OJK.N(274509)] = value.ToString();
            }
        }

		/// <summary>
		/// Gets or sets the login handler.
		/// </summary>
		/// <value>The login handler.</value>
        internal Func< String, String, Boolean> SPN
        {
			get
            {
                return CSL.Q< Object> ( this.ApplicationItem, OJK.N(274546), null) as Func< String, String, Boolean>;
            }

			set
            {
                this.ApplicationItem.Arguments[ OJK.N(274546)] =
					value;
            }
        }

		/// <summary>
		/// Gets or sets the login complete handler.
		/// </summary>
		/// <value>The login complete handler.</value>
        internal Action DPN
        {
			get
            {
                return CSL.Q< Object> ( this.ApplicationItem, OJK.N(247147), null) as Action;
            }

			set
            {
                this.ApplicationItem.Arguments[ OJK.N(247147)] =
					value;
            }
        }

		/// <summary>
		/// Gets the label text for the username field.
		/// </summary>
		/// <value>The username label text.</value>
        internal String BPN
        {
			get
            {
                return GSL.Q(this[ OJK.N(274571)],
					AK.J [OJK.N(274606)]);
            }
        }

		/// <summary>
		/// Gets the placeholder for the username field.
		/// </summary>
		/// <value>The username placeholder.</value>
        internal String CPN
        {
			get
            {
                return GSL.Q(this[ OJK.N(274633)],
					AK.J [OJK.N(247990)]);
            }
        }

		/// <summary>
		/// Gets the URI from which the terms and conditions can be loaded.
		/// </summary>
		/// <value>The terms and conditions URI.</value>
        internal String RPN
        {
			get
            {
                GPL applicationWidget =
					AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget;

				return applicationWidget != null ? applicationWidget[ OJK.N(274672)] : null;
            }
        }

		/// <summary>
		/// Fills the captions.
		/// </summary>
		protected override void AMSetupControls()
        {
            base.AMSetupControls();
			
			// Init WebView
			
            this.InitWebView();
			
            this.InitUsernameField();
			
            this.InitPasswordField();
            this.InitLoginButton();
            this.InitRegisterButton();
			
            this.InitLoginControls();
			
            // Init footer captions
			
            this.InitFooter();
        }

		/// <summary>
		/// Loads the widget.
		/// </summary>
		/// <returns>The widget.</returns>
		/// <param name="uri">The URI from which to load the widget.</param>
        internal override String HNN(String uri)
        {
            // A non-empty value here replaces the loaded layout and also switches the controller
            // to layout-defined provider buttons. That switch must happen before the login
            // controls are initialized.
            String LN = this[OJK.N(274705)];

            if( !String.IsNullOrEmpty( LN))
            {
                this.usingLoginControls = true;
				
                return LN;
            }

			return base.HNN( uri);
        }

		/// <summary>
		/// Inits the web view.
		/// </summary>
        void InitWebView()
        {
            this.termsWebView = this.YIN< DWWebView> ( OJK.N(260666));

			// A layout without the web view gets no terms.
			if( this.termsWebView != null)
				WSL.Q( AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget[OJK.N(274672)], new Action< String> ( this.LoadTerms));
		}

		/// <summary>
		/// Inits the login controls.
		/// </summary>
        void InitLoginControls()
        {
            ApplicationInfo application =
				AppData.Services.IApplicationService.CurrentApplication;

            if( application != null)
            {
                if( !application.IsUserRegistrationEnabled)
                {
                    if( !application.IsUserLoginRequired)
                    {
                        // The screen's element at this key is hidden only when registration is
                        // disabled, login is not required, no provider matches the excluded name,
                        // there is no loyalty card and the flag at this key is not true. If any
                        // one of these holds, it stays as the layout defines it.
                        if( !AppData.Services.IApplicationUserAccountService.SupportedLoginProviders.Any( G => String.Equals( G.Name, OJK.N(218724), StringComparison.OrdinalIgnoreCase)))
                        {
                            if( application.LoyaltyCard == null)
                            {
                                if( !BN.W( this[ OJK.N(222351)]))
                                {
                                    ControlProxy hiddenProxy =
										this.BaseLayoutTemplate.V< ControlProxy> ( OJK.N(274734));

                                    if( hiddenProxy != null)
                                    {
                                        hiddenProxy.Visible =
											false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            BD LL =
				this.YIN< BD> ( OJK.N(274767));

            if( ( LL == null))
            {
                return;
            }

            if( this.usingLoginControls)
            {
                foreach( String L in new String[] {
					OJK.N(274802),
					OJK.N(274825),
					OJK.N(274848),
					OJK.N(274875) } )
                {
                    ControlProxy LI = this.BaseLayoutTemplate.V< ControlProxy> (L);

                    if( LI != null)
                    {
                        LI.Visible =
							false;
                    }
                }
            }

            // The provider with the excluded name never gets a button. If it is the only provider,
            // the list is empty and the element below is hidden.
            List< ApplicationUserAccountLoginProvider> JYR =
				AppData.Services.IApplicationUserAccountService.SupportedLoginProviders.Where( G => !String.Equals( G.Name,
					OJK.N(218724), StringComparison.OrdinalIgnoreCase)).ToList();

            ControlProxy ajw =
				this.BaseLayoutTemplate.V< ControlProxy> ( OJK.N(274902));

            if( ( ajw != null))
            {
                if( JYR.Count == 0)
                {
                    ajw.Visible =
						false;
                }
            }

            foreach( ApplicationUserAccountLoginProvider LD in JYR)
            {
                DWButton LC =
					this.InitLoginControl( LD, LL);

                if( LC != null)
                {
                    // Each handler keeps its own provider, because the foreach variable is a fresh
                    // binding in every iteration. The sign-in result is handled after the await,
                    // so a failure message can arrive after the user has left this screen.
                    LC.KHL +=
						async ( Object sender, EventArgs e) =>
						{
							MJ.LoginResult M;

							M = await AppData.Services.IApplicationUserAccountService.LoginWithExternalProviderAsync( LD, this.ApplicationItem);

							this.HandleSignInResult( M);
						};
                }
            }
        }

		/// <summary>
		/// Inits the login control.
		/// </summary>
		/// <returns>The login control.</returns>
		/// <param name="provider">The login provider.</param>
		/// <param name="container">The container of the provider buttons.</param>
        DWButton InitLoginControl( ApplicationUserAccountLoginProvider provider, BD container)
        {
			PEL.Q( OJK.N(56002), provider);
			
			// With layout-defined controls, the button id is the prefix plus the provider name in
			// lower case, so "Google" looks up prefix+"google". A provider with no matching button
			// returns null and gets no click handler.
			if( this.usingLoginControls)
            {
                DWButton T = this.BaseLayoutTemplate.QL<DWButton> (OJK.N(274921) + provider.Name.ToLowerInvariant());

                if( ( T != null))
                {
                    ControlProxy LI =
						this.BaseLayoutTemplate.V< ControlProxy> (OJK.N(274921) + provider.Name.ToLowerInvariant());

                    if( LI != null)
                    {
                        LI.Visible =
							true;
                    }

                    return T;
                }

                return null;
            }

			DWButton result =
				null;

            // The callback runs synchronously inside the call, so result is already assigned when
            // it is returned.
            this.CreateLoginProviderButton( provider, container, J =>
			{
				result = J;
			});

			return result;
        }

		/// <summary>
		/// Handles the result of a sign in.
		/// </summary>
		/// <param name="result">The sign in result.</param>
        void HandleSignInResult(MJ.LoginResult result)
        {
            if( result == MJ.LoginResult.Success)
            {
                this.CompleteLogin();
            }
            else if(result == MJ.LoginResult.Failed)
            {
				this.PKN( AK.J[OJK.N(218745)], AK.J[OJK.N(218786)], null, null);
            }
            else if( result == MJ.LoginResult.PendingVerification)
            {
                this.PKN( AK.J[OJK.N(218745)], AK.J[OJK.N(218899)], null, null);
            }
        }

		/// <summary>
		/// Inits the login button.
		/// </summary>
        void InitLoginButton()
        {
            DWButton button =
				this.BaseLayoutTemplate.QL<DWButton> (OJK.N(99371));

            if(button != null)
            {
                this.loginButton =
					button;
				
                this.loginButton.KHL += 
					this.OnLoginClick;
            }
        }

		/// <summary>
		/// Inits the register button.
		/// </summary>
        void InitRegisterButton()
        {
            DWButton button =
				this.BaseLayoutTemplate.QL<DWButton> (OJK.N(99388));

            if(button != null)
            {
                ControlProxy y0 =
					this.BaseLayoutTemplate.V< ControlProxy> (OJK.N(99388));

                if( y0 != null)
                {
                    y0.Visible =
						this.YPN;
                }

                this.registerButton =
					button;
				
                this.registerButton.KHL +=
					this.OnRegisterClick;
            }
        }

		/// <summary>
		/// Inits the password field.
		/// </summary>
        void InitPasswordField()
        {
            LC LI = this.BaseLayoutTemplate.QL< LC> (OJK.N(247612));

            if( LI != null)
            {
                this.passwordField =
					LI;
				
                this.passwordField.ParameterBinding =
					new WSInputParameter()
					{
						DataTypeId = MJ.DataTypes.String,
						IsRequired = true,
						Name = OJK.N(200096)
					};
            }
        }

		/// <summary>
		/// Inits the username field.
		/// </summary>
        void InitUsernameField()
        {
            ControlProxy LI =
				this.BaseLayoutTemplate.V< ControlProxy> (OJK.N(274928));

            if(LI != null)
            {
                SD target =
					( LI.Label as SD);
				
                if(target != null)
				{
					target.Text =
						this.BPN;
				
					TextFieldProxy p =
						 ( LI as TextFieldProxy);

					if(p != null)
					{
						p.PlaceHolder =
							this.CPN;
					}
                }
            }

            LC k =
				this.BaseLayoutTemplate.QL< LC> (OJK.N(274928));

            if( k != null)
            {
                Guid JWR =
					MJ.DataTypes.String;
				
                // The getter reads the item each time, so the value can be null. Only a non-empty
                // placeholder is inspected.
                if( !String.IsNullOrEmpty( this.CPN))
                {
                    // A placeholder containing the keyword switches the username field to the
                    // alternate data type, for example to a different input validation. The
                    // comparison ignores case.
                    if( this.CPN.ToLowerInvariant().Contains(OJK.N(98515)))
                    {
                        JWR =
							MJ.DataTypes.Email;
                    }
                }
				
                this.usernameField =
					k;
				
                this.usernameField.ParameterBinding =
					new WSInputParameter()
					{
						DataTypeId = JWR,
						IsRequired = true,
						Name = OJK.N(34127)
					};
            }
        }

		/// <summary>
		/// Shows the item opened from the footer.
		/// </summary>
        void OpenFooterItem()
        {
            GPL item =
				this.ApplicationItem.BT( AK.J[OJK.N(275007)], typeof(CEN), System.Array.Empty< KeyValuePair<String, String>>());

			AppData.Services.IUIService.ShowModalView( item, new ModalViewOptions()
			{
				IsAnimated = true,
				IsStylingEnabled = false,
				ModalViewStyle = ModalViewStyle.CoverVertical
			});
        }

		/// <summary>
		/// Shows the register controller.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event arguments.</param>
        void OnRegisterClick(Object sender, EventArgs e)
        {
            // Registration receives the current username and password, the web service and the
            // login-complete action, so the new account can continue the same flow.
            GPL GJ =
				CSL.Q(
					CSL.Q(
						CSL.Q(
							CSL.Q(
								this.ApplicationItem.BT( AK.J[OJK.N(184077)], typeof(VWN), System.Array.Empty< KeyValuePair<String, String>>()),
								OJK.N(247652), (Object) BN.aeo(this.usernameField.GetValue())),
							OJK.N(200096), (Object) BN.aeo(this.passwordField.GetValue())),
						OJK.N(45083), (Object) this.ONN),
					OJK.N(247147), (Object) this.DPN);

			AppData.Services.IUIService.ShowModalView( GJ, new ModalViewOptions()
			{
				IsAnimated = true,
				IsStylingEnabled = false,
				ModalViewStyle = ModalViewStyle.CoverVertical
			});
        }

		/// <summary>
		/// Completes the login.
		/// </summary>
        void CompleteLogin()
        {
            // A login-complete action replaces the default behavior completely. Neither dismissal
            // nor navigation happens, and the activity indicators are not hidden on this path.
            if( this.DPN != null)
            {
                XSL.Q( this.DPN);

                return;
            }

            try
            {
                // A missing argument defaults to an empty string, so Equals never runs on null,
                // and the else branch is taken.
                if( CSL.Q< String> ( this.ApplicationItem, OJK.N(275038), String.Empty).Equals( OJK.N(275077), StringComparison.OrdinalIgnoreCase))
                {
                    this.DismissController();
                }
                else
                {
                    this.HideActivityIndicator();
                    this.HideLoginActivityIndicator();

                    UIManager.Refresh( this.ApplicationItem);
                }
            }
            catch( Exception IR)
            {
                AndroidExtensions.Debug( IR, OJK.N(275088), true, false);
            }
        }

		/// <summary>
		/// Dismisses the controller.
		/// </summary>
        void DismissController()
        {
            UIManager.HideKeyboard();

            AppData.Services.IUIService.DismissModalView( this);
        }

		/// <summary>
		/// Inits the footer.
		/// </summary>
		void InitFooter()
        {
            SD O =
				this.BaseLayoutTemplate.QL<SD> (OJK.N(274951));

            if (O != null)
            {
                // The whole footer text gets an underline so it reads as a link. The span covers 0
                // to Length, so empty text produces an empty span.
                using (global::Android.Text.SpannableString PZT = new global::Android.Text.SpannableString(O.Text))
                {
                    using (global::Android.Text.Style.UnderlineSpan IZT = new Android.Text.Style.UnderlineSpan ())
                    {
                        PZT.SetSpan(IZT, 0, PZT.Length (), 0);
                        O.TextFormatted = PZT;
                    }
                }
                O.Click += this.OnFooterClick;

            }
        }

		/// <summary>
		/// Shows the login activity indicator.
		/// </summary>
		void ShowLoginActivityIndicator()
        {
            PS OZT = this.BaseLayoutTemplate.QL< PS> (OJK.N(274986));
			
            if( OZT == null)
            {
                return;
            }

            OZT.Visibility = ViewStates.Visible;
        }

		/// <summary>
		/// Hides the login activity indicator.
		/// </summary>
        void HideLoginActivityIndicator()
        {
            PS OZT = this.BaseLayoutTemplate.QL< PS> (OJK.N(274986));

            if( OZT == null)
            {
                return;
            }
			
            OZT.Visibility = ViewStates.Gone;
        }

		/// <summary>
		/// Handles the click on the login button.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event arguments.</param>
		async void OnLoginClick(Object sender, EventArgs e)
        {
            // Password is validated first. Because of the short-circuit, the username is only
            // validated when the password passes.
            if( !this.passwordField.Validate()
				|| !this.usernameField.Validate())
            {
                return;
            }

            this.ShowActivityIndicator( this.BaseLayoutTemplate.QL< BD> (OJK.N(578170)));
            this.ShowLoginActivityIndicator();

			Func< String, String, Boolean> func =
				this.SPN;
			
            // A custom handler runs synchronously with the raw field values, and its result
            // replaces the platform sign-in call completely. If it throws, the exception is only
            // logged, and both activity indicators stay visible.
            if( func != null)
            {
                try
                {
                    if( func(BN.aeo(this.usernameField.GetValue()),
						BN.aeo(this.passwordField.GetValue())))
                    {
                        this.CompleteLogin();
                    }
                    else
                    {
                        this.HideActivityIndicator();
                        this.HideLoginActivityIndicator();
						
                        this.PKN( AK.J[OJK.N(218745)], AK.J[OJK.N(578187)], new String[] { AK.J[OJK.N(283703)] }, null);
						
						this.passwordField.Reset();
                    }
                }
                catch( Exception IR)
                {
                    YK.QL(OJK.N(578274), new Object[] { IR });
                }

				return;
            }

            // The platform call reads Value, while the custom handler and registration read
            // GetValue(). Both are converted through the same helper before use.
            MJ.LoginResult result =
				await AppData.Services.IApplicationUserAccountService.LoginAsync( BN.aeo( this.usernameField.Value), BN.aeo( this.passwordField.Value));

            // On success and on PendingPasswordReset, the screen is marked to be skipped on back
            // navigation before login completes. The setter also triggers a refresh through the
            // base helper.
            if( result == MJ.LoginResult.Success)
            {
                this.SkipScreenOnBackNavigation =
					true;
				
                this.CompleteLogin();
            }
            else if( result == MJ.LoginResult.PendingVerification)
            {
                this.SkipScreenOnBackNavigation =
					true;
				
                // The confirmation screen inherits the login-complete action, so completion still
                // runs once that screen finishes.
                GPL LJ = CSL.Q( this.ApplicationItem.BT(AK.J[OJK.N(246762)], typeof(EWN), System.Array.Empty< KeyValuePair<String, String>>()), OJK.N(247147), (Object) this.DPN);
				
                this.TKN( LJ, true);

				this.HideActivityIndicator();
                this.HideLoginActivityIndicator();
            }
            else if(result == MJ.LoginResult.UserIsBlocked)
            {
                this.HideActivityIndicator();
                this.HideLoginActivityIndicator();
				
                this.PKN( AK.J[OJK.N(218745)], AK.J[OJK.N(348889)], new String[] { AK.J[OJK.N(283703)] }, null);
            }
            else if( result == MJ.LoginResult.PendingPasswordReset)
            {
                this.SkipScreenOnBackNavigation =
					true;
				
                this.CompleteLogin();
            }
            else
            {
                this.HideActivityIndicator();
                this.HideLoginActivityIndicator();
				
                this.PKN( AK.J[OJK.N(218745)], AK.J[OJK.N(578379)], new String[] { AK.J[OJK.N(283703)] }, null);
				
				// Only the password is cleared after a failed attempt. The username is kept so it
				// can be retyped less.
				this.passwordField.Reset();
            }
        }

		/// <summary>
		/// Creates the button of a login provider.
		/// </summary>
		/// <param name="provider">The login provider.</param>
		/// <param name="container">The container to which the button is added.</param>
		/// <param name="callback">Receives the created button.</param>
        void CreateLoginProviderButton( ApplicationUserAccountLoginProvider provider, BD container, Action< DWButton> callback)
        {
            // The size is 44 by 44 in converted units, with a spacing of 5. The icon is loaded
            // from the provider URL through an LRU cache.
            DWButton LC =
				new DWButton( this.Context);

            if( ( LC != null))
            {
                LC.LayoutParameters =
					new ViewGroup.LayoutParams(
						AndroidExtensions.Ios( 44), AndroidExtensions.Ios( 44));
				
                AndroidExtensions.I( LC, 5);

                DWStateListDrawable dwsL =
					new DWStateListDrawable();
				
                dwsL.AddState(LC, 0, provider.IconUrl, default( Android.Graphics.Color), default( Android.Graphics.Color), Pelvedor.CacheMode.Lru, default( Android.Graphics.Color));
                LC.YIN(
					dwsL);

                container.AddView( LC);

                callback( LC);

                return;
            }

            callback( null);
        }

		/// <summary>
		/// Pres the initialize widget.
		/// </summary>
		/// <param name="applicationItem">Application item.</param>
        internal static void PreInitializeWidget( GPL applicationItem)
        {
			// Only an existing account (non-empty id) with an authorization level above zero is
			// redirected, and only when the flag stored by the registering overload is not true.
			// That flag is true whenever the login item has a parent other than the application
			// widget.
			if( UBL.MitaDex.QN.ApplicationUserInstance.AccountId != Guid.Empty)
            {
                if( UBL.MitaDex.QN.ApplicationUserInstance.AuthorizationLevel > 0)
                {
					if( !BN.W(applicationItem[OJK.N(275147)]))
                    {
						applicationItem.ControllerType = typeof(DEN);
                    }
                }
            }
        }

		/// <summary>
		/// Registers the login controller.
		/// </summary>
		/// <returns>The login controller.</returns>
		/// <param name="parent">The parent application item.</param>
		/// <param name="name">Name.</param>
		/// <param name="usernameLabelText">Username label text.</param>
		/// <param name="usernamePlaceholder">Username placeholder.</param>
		/// <param name="showRegisterButton">If set to <c>true</c> show the register button.</param>
		/// <param name="loginHandler">Login handler.</param>
		/// <param name="loginCompleteHandler">Login complete handler.</param>
		/// <param name="webserviceSource">Webservice source.</param>
        internal static GPL YIN( GPL parent, String name, String usernameLabelText,
            String usernamePlaceholder, Boolean showRegisterButton, Func< String, String, Boolean> loginHandler, Action loginCompleteHandler = null,
            String webserviceSource = null)
        {
            PEL.Q(OJK.N(274297), parent);

            // At most one login item exists per parent. Calling this again reuses the existing one
            // and only updates its web service when a different non-null one is given. All other
            // arguments are ignored on reuse.
            GPL a =
				parent.Children.FirstOrDefault( G => G.ControllerType.IsAssignableFrom( typeof( XEN)));
			
            if( a != null)
            {
                if( webserviceSource != null)
                {
                    if( webserviceSource != ( String) a.Arguments[OJK.N(45083)])
                    {
                        CSL.Q( a, OJK.N(45083), ( Object) webserviceSource);
                    }
                }
                
				return a;
            }

			GPL rqi =
				CSL.Q(
					CSL.Q(
						CSL.Q(
							CSL.N(
								CSL.N(
									CSL.N(
										parent.BT( name, typeof(XEN), System.Array.Empty< KeyValuePair<String, String>>()),
										OJK.N(274509), ( Object) showRegisterButton),
									OJK.N(274571), ( Object) GSL.Q( usernameLabelText, AK.J[OJK.N(274606)])),
								OJK.N(275147), ( Object) ( parent != UBL.MitaDex.QN.ApplicationWidget)),
							OJK.N(45083), ( Object) webserviceSource),
						OJK.N(274546), ( Object) loginHandler),
					OJK.N(247147), ( Object) loginCompleteHandler);

            // An empty placeholder is not stored, so the getter falls back to the localized
            // default.
            if( !String.IsNullOrEmpty( usernamePlaceholder))
            {
                CSL.N( rqi, OJK.N(274633), ( Object) usernamePlaceholder);
            }

            return rqi;
        }

		/// <summary>
		/// Gets the login controller.
		/// </summary>
		/// <returns>The login controller.</returns>
		/// <param name="item">The application item to search from.</param>
        internal static GPL YIN( GPL item)
        {
            // Returns the item itself when it already hosts this controller. Otherwise it returns
            // the first matching direct child, or null. Deeper descendants are not searched.
            if( item == null || item.ControllerType.IsAssignableFrom(typeof(XEN)))
            {
                return item;
            }

            return item.Children.FirstOrDefault( G => G.ControllerType.IsAssignableFrom( typeof( XEN)));
        }

		/// <summary>
		/// Handles a notification of the receiver.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event arguments.</param>
        void OnReceiverNotified(Object sender, EventArgs e)
        {
            // A messaging notification re-runs this controller's refresh action through the
            // platform.
            AppData.Services.IUIService.DismissModalViewWithCallback(this, this.CNN);
        }

		/// <summary>
		/// Loads the terms into the web view.
		/// </summary>
		/// <param name="content">The terms to load.</param>
        void LoadTerms(String content)
        {
            // Registered only when the web view was found. Content can arrive asynchronously
            // after initialization.
            this.termsWebView.LoadHtml( content, false);
        }

		/// <summary>
		/// Handles the click on the footer.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event arguments.</param>
		void OnFooterClick(Object sender, EventArgs e)
        {
            this.OpenFooterItem();
        }
     }
}
