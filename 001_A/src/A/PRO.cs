/*
 * Drives a login screen on Android. During setup it binds username and password fields, the login,
 * register and link controls, an intro web view and one button per social provider from the layout
 * template. When the login button is clicked, it validates both fields and then either calls a
 * login delegate supplied by the caller or awaits an asynchronous login call and branches on the
 * result. Settings travel as string-keyed arguments on the screen's application item. The static
 * THY builder writes them, and the properties UAY, BAY, IAY, FAY and LAY read them back. Every
 * success path ends in OnLoginSucceeded.
 */
namespace A
{
    using Android.Text;
    using Android.Text.Style;
    using Android.Views;
    using System;
    using System.Linq;
    using Pelvedor;
    using Pelvedor.DataModel;
    using Pelvedor.Scripting;
    using Pelvedor.Services;
    using PS;

    /// <summary>
    /// Controller used for logging into Pelvedor
    /// </summary>
    [XFO("UserLogin")]
    [RFO("Widgets/Login/UserLoginControllerTemplate.xml")]
    internal sealed class PRO : ST
    {
        #region Constants

        /// <summary>
        /// Argument used to bind the "global showregistercontrol" property
        /// </summary>
        internal const string LGO = "ShowRegisterButton";

        /// <summary>
        /// Specifies whether fields need to be shown or hidden
        /// </summary>
        internal const string PMO = "ShowLoginControls";

        /// <summary>
        /// A value indicating whether or not the webservice call should happen
        /// </summary>
        internal const string OMO = "WebserviceLogin";

        /// <summary>
        /// Indicates the text that should be used for the username label
        /// </summary>
        internal const string YMO = "UsernameLabelText";
        /// <summary>
        /// Indicates the text that should be used for the username placeholder
        /// </summary>
        internal const string QMO = "UsernamePlaceHolder";

        /// <summary>
        /// Specifies the client widget
        /// </summary>
        internal const string JMO = "LoginHandler";

        /// <summary>
        /// Specifies the delegate to execute after log in has succeeded
        /// </summary>
        internal const string SMO = "LoginCompleteHandler";
        #endregion
        /// <summary>
        /// Member variable for the default password placeholder text
        /// </summary>
        protected string passwordPlaceholder;

        /// <summary>
        /// Member variable for the user name field
        /// </summary>
        protected XK usernameField;

        /// <summary>
        /// Member variable for the password field
        /// </summary>
        protected XK passwordField;

        /// <summary>
        /// Member variable holding the webbutton
        /// </summary>
        protected DWButton loginButton;

        /// <summary>
        /// Member variable for the link used for registering
        /// </summary>
        protected DWButton registerButton;

        /// <summary>
        /// Web view displaying the configured introduction content
        /// </summary>
        protected DWWebView introView;

        /// <summary>
        /// A value indicating whether or not the older layout is used
        /// </summary>
        protected bool isLegacyLayout;

        /// <summary>
        /// Created in JQY and disposed and cleared in OnDestroy. Its Y event is routed to
        /// OnHelperEvent.
        /// </summary>
        private BSO activityHelper;

        public PRO(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            // Both constructors load the same placeholder text, so an instance created through the
            // runtime's Java-handle constructor starts in the same state as one created with new.
            this.passwordPlaceholder = DDY.J[SWQ.Y(197267)];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PRO"/> class.
        /// </summary>
        public PRO()
        {
            this.passwordPlaceholder = DDY.J[SWQ.Y(197267)];
        }

        /// <summary>
        /// Gets and sets a value indicating whether or not back navigation should be skipped
        /// </summary>
        internal override bool SkipScreenOnBackNavigation
        {
            get { return base.SkipScreenOnBackNavigation; }
            set
            {
                base.SkipScreenOnBackNavigation = value;
                // Every assignment, including the ones OnLoginClicked makes after certain login
                // results, is followed by RW.IO(this, true).
                RW.IO(this, true);
            }
        }

        #region Overrides

        protected override void JQY()
        {
            base.JQY();
            this.activityHelper = new BSO(this.Activity);
            this.activityHelper.Y += new System.EventHandler(this.OnHelperEvent);
            // JQY only touches passwordField and introView when KQY's setup methods have already
            // assigned them. Otherwise the null checks skip them.
            if (this.passwordField != null)
            {
                this.passwordField.Hint = this.passwordPlaceholder;
            }
            if (this.introView != null)
            {
                this.introView.Transparent = true;
                // PTY reads the same widget key that SetupIntroView passes to UDY.O, so both paths
                // feed the intro view from one setting.
                AndroidExtensions.T(this.introView, this.PTY);
            }
        }

        public override void OnDestroy()
        {
            // The null check lets OnDestroy run even if JQY never created the helper. Clearing the
            // field stops a second call from disposing it twice.
            if (this.activityHelper != null)
            {
                this.activityHelper.Dispose();
                this.activityHelper = null;
            }
            base.OnDestroy();
        }

        private void CloseLoginScreen()
        {
            // Only reached from OnLoginSucceeded when the item's mode argument matches, and only
            // when no completion action is stored.
            RW.OY();
            OKY.FXY.U.H(this);
        }

        /// <summary>
        /// Reports its result through the onCreated callback rather than a return value. The
        /// callback runs synchronously before the method returns, which GetSocialButton relies on
        /// to read the captured button.
        /// </summary>
        private void CreateSocialButton(Pelvedor.Services.ApplicationUserAccountLoginProvider provider, FR container, Action<DWButton> onCreated)
        {
            DWButton button = new DWButton(base.THY);
            if (button != null)
            {
                button.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(
                    AndroidExtensions.Ios(44),
                    AndroidExtensions.Ios(44));
                DWButton paddedButton = AndroidExtensions.G<DWButton>(button, 5);
                DWStateListDrawable state = new DWStateListDrawable();
                // The provider's IconUrl is the only per-provider input to the drawable. The
                // colours are left at their defaults.
                state.AddState(button, 0, provider.IconUrl, default(Android.Graphics.Color), default(Android.Graphics.Color),
                                Pelvedor.CacheMode.Lru, default(Android.Graphics.Color));
                button.THY(state);
                // The button is added to the container before the callback runs, so any button
                // handed back is already part of the layout.
                container.AddView(button);
                onCreated(button);
                return;
            }
            onCreated(null);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether or not the controls for registering should be shown
        /// </summary>
        internal bool UAY
        {
            get
            {
                // Reads the same argument key that the static THY builder fills from showRegister.
                // When that key is missing, FDY.O substitutes a fixed fallback before OJY.G
                // interprets it. The setter stores value.ToString(), so a value set here is read
                // back through that same parsing.
                return OJY.G(FDY.O(this[SWQ.Y(196230)], SWQ.Y(82658)));
            }

            set
            {
                this[SWQ.Y(196230)] = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the method used to log-in during execution
        /// </summary>
        internal Func<string, string, bool> BAY
        {
            get
            {
                // The as cast returns null when nothing is stored or the stored object is another
                // delegate type. In either case OnLoginClicked falls through to the asynchronous
                // service login.
                return NDY.O<object>(this.ApplicationItem, SWQ.Y(196267), null) as Func<string, string, bool>;
            }

            set
            {
                this.ApplicationItem.Arguments[SWQ.Y(196267)] = value;
            }
        }

        /// <summary>
        /// Gets or sets the method to execute after a login is successful
        /// </summary>
        internal Action IAY
        {
            get
            {
                // The same argument key is copied onto the next item by OnRegisterClicked and by
                // the PS.u.J branch of OnLoginClicked, so the completion action follows the user
                // to those screens.
                return NDY.O<object>(this.ApplicationItem, SWQ.Y(180247), null) as Action;
            }

            set
            {
                this.ApplicationItem.Arguments[SWQ.Y(180247)] = value;
            }
        }

        /// <summary>
        /// Gets the username label text
        /// </summary>
        internal string FAY
        {
            get
            {
                // The fallback text matches the one the static THY builder stores when it is given
                // no label.
                return FDY.O(this[SWQ.Y(196292)], DDY.J[SWQ.Y(196327)]);
            }
        }

        /// <summary>
        /// Gets the username placeholder text
        /// </summary>
        internal string LAY
        {
            get
            {
                // THY only stores this argument when a non-empty placeholder is passed. Otherwise
                // the fallback text is returned.
                return FDY.O(this[SWQ.Y(196354)], DDY.J[SWQ.Y(181358)]);
            }
        }

        internal string PTY
        {
            get
            {
                // Returns null when no application widget is set, rather than throwing.
                var info = OKY.FXY.U.IO.ApplicationWidget;
                if (info != null)
                    return info[SWQ.Y(196393)];
                return null;
            }
        }
        #endregion

        /// <summary>
        /// The setup order matters only loosely. SetupSocialLogin and GetSocialButton read
        /// isLegacyLayout, which is set only by RQY, so RQY must have run first for the legacy path
        /// to be taken.
        /// </summary>
        protected override void KQY()
        {
            base.KQY();

            this.SetupIntroView();
            this.SetupUsernameField();
            this.SetupPasswordField();
            this.SetupLoginButton();
            this.SetupRegisterButton();
            this.SetupSocialLogin();
            this.SetupLinkLabel();
        }

        internal override string RQY(string template)
        {
            // A non-empty override replaces the template and switches the social-login code to the
            // prebuilt-button path. A null or empty value falls back to the base template.
            string layoutOverride = this[SWQ.Y(196426)];
            if (!string.IsNullOrEmpty(layoutOverride))
            {
                this.isLegacyLayout = true;
                return layoutOverride;
            }

            return base.RQY(template);
        }

        private void SetupIntroView()
        {
            this.introView = this.THY<DWWebView>(SWQ.Y(195991));
            var widget = OKY.FXY.U.IO.ApplicationWidget;
            if (widget != null)
            {
                // The intro content arrives through the LoadIntroContent callback, which writes
                // into introView.
                UDY.O(widget[SWQ.Y(196393)], this.LoadIntroContent);
            }
        }

        private void SetupSocialLogin()
        {
            // Hide the social section when registration and login are off, the special provider is absent, no loyalty card exists and the widget setting is off
            if ((OKY.FXY.U.IO != null && !OKY.FXY.U.IO.IsUserRegistrationEnabled && !OKY.FXY.U.IO.IsUserLoginRequired) &&
                (!OKY.FXY.U.Z.Any(IsSpecialProvider) &&
                (OKY.FXY.U.IO.LoyaltyCard == null &&
                !OJY.G(this[SWQ.Y(196455)]))))
            {
                // If OKY.FXY.U.IO is null, the first && short-circuits and the section stays
                // visible. Hiding the section does not return early, so buttons are still built
                // below.
                var socialSection = this.BaseLayoutTemplate.WO<Pelvedor.Scripting.ControlProxy>(SWQ.Y(196490));
                if (socialSection != null)
                {
                    socialSection.Visible = false;
                }
            }

            // Without this container, nothing further happens, including hiding the heading or the
            // legacy buttons.
            var socialContainer = this.THY<FR>(SWQ.Y(196523));
            if (socialContainer == null)
                return;

            if (this.isLegacyLayout)
            {
                // In the legacy layout these four prebuilt controls are hidden first.
                // GetSocialButton then makes visible again only those whose name matches a listed
                // provider.
                string[] obsoletePreFix = new[] { SWQ.Y(196558), SWQ.Y(196581), SWQ.Y(196604), SWQ.Y(196631) };
                foreach (var pre in obsoletePreFix)
                {
                    var fb = this.BaseLayoutTemplate.WO<Pelvedor.Scripting.ControlProxy>(pre);
                    if (fb != null)
                    {
                        fb.Visible = false;
                    }
                }
            }

            // IsSocialProvider is the exact negation of IsSpecialProvider, so the special provider
            // never gets a button. It only affects whether the section is hidden above.
            var providers = OKY.FXY.U.Z
                .Where(IsSocialProvider)
                .ToList();

            var socialHeading = this.BaseLayoutTemplate.WO<Pelvedor.Scripting.ControlProxy>(SWQ.Y(196658));
            // The heading is hidden only when no provider is left after filtering. An empty
            // container with a heading cannot occur unless every button lookup fails.
            if (socialHeading != null && providers.Count == 0)
            {
                socialHeading.Visible = false;
            }

            foreach (var provider in providers)
            {
                var button = this.GetSocialButton(provider, socialContainer);
                if (button != null)
                {
                    // Each iteration has its own provider variable, so every button's click starts
                    // the asynchronous login for its own provider. The result is then handled by
                    // HandleSocialLoginResult.
                    button.TE += async (sender, args) =>
                        {
                            PS.u result = await OKY.FXY.U.C(provider, this.ApplicationItem);
                            this.HandleSocialLoginResult(result);
                        };
                }
            }
        }

        private DWButton GetSocialButton(Pelvedor.Services.ApplicationUserAccountLoginProvider provider, FR container)
        {
            GIY.O(SWQ.Y(146825), provider);
            if (this.isLegacyLayout)
            {
                // The lookup name is a fixed prefix plus the lowercased provider name. For
                // example, a provider named "Example" finds the control named prefix + "example".
                var existingButton = this.BaseLayoutTemplate.DO<DWButton>(SWQ.Y(196677) + provider.Name.ToLowerInvariant());
                if (existingButton != null)
                {
                    var button = this.BaseLayoutTemplate.WO<Pelvedor.Scripting.ControlProxy>(SWQ.Y(196677) + provider.Name.ToLowerInvariant());
                    if (button != null)
                    {
                        button.Visible = true;
                    }

                    return existingButton;
                }

                // A legacy layout with no matching prebuilt button yields null, and
                // SetupSocialLogin attaches nothing for that provider.
                return null;
            }
            else
            {
                DWButton createdButton = null;
                // Safe to read right after the call only because CreateSocialButton invokes the
                // callback synchronously.
                this.CreateSocialButton(provider, container, (DWButton created) => createdButton = created);
                return createdButton;
            }
        }

        private void HandleSocialLoginResult(PS.u result)
        {
            // Three result values are handled. Any other value leaves the screen unchanged with no
            // message shown.
            if (result == PS.u.O)
            {
                this.OnLoginSucceeded();
            }
            else if (result == PS.u.Y)
            {
                // Both failure messages share the same title entry and differ only in the body
                // text.
                this.YJY(DDY.J[SWQ.Y(160978)], DDY.J[SWQ.Y(196684)], null, null);
            }
            else if (result == PS.u.J)
            {
                this.YJY(DDY.J[SWQ.Y(160978)], DDY.J[SWQ.Y(196797)], null, null);
            }
        }

        private void SetupLoginButton()
        {
            var button = this.BaseLayoutTemplate.DO<DWButton>(SWQ.Y(161985));
            if (button != null)
            {
                this.loginButton = button;
                // If the template has no login button, loginButton stays null and there is no way
                // to trigger OnLoginClicked.
                this.loginButton.TE += this.OnLoginClicked;
            }
        }

        private void SetupRegisterButton()
        {
            var button = this.BaseLayoutTemplate.DO<DWButton>(SWQ.Y(181196));
            if (button != null)
            {
                var proxy = this.BaseLayoutTemplate.WO<Pelvedor.Scripting.ControlProxy>(SWQ.Y(181196));
                if (proxy != null)
                {
                    // The button is still wired to OnRegisterClicked when it is hidden. UAY only
                    // controls visibility.
                    proxy.Visible = this.UAY;
                }

                this.registerButton = button;
                this.registerButton.TE += this.OnRegisterClicked;
            }
        }

        private void SetupPasswordField()
        {
            var field = this.BaseLayoutTemplate.DO<XK>(SWQ.Y(180800));
            if (field != null)
            {
                this.passwordField = field;
                // The field is marked required, and OnLoginClicked calls Validate on it before any
                // login attempt.
                this.passwordField.ParameterBinding = new WSInputParameter()
                {
                    DataTypeId = PS.YY.O,
                    IsRequired = true,
                    Name = SWQ.Y(180823)
                };
            }
        }

        private void SetupUsernameField()
        {
            var usernameProxy = this.BaseLayoutTemplate.WO<Pelvedor.Scripting.ControlProxy>(SWQ.Y(196931));
            if (usernameProxy != null)
            {
                // The label text is applied only when the proxy's label is a BR. The placeholder
                // additionally requires the proxy to be a TextFieldProxy.
                BR label = usernameProxy.Label as BR;
                if (label != null)
                {
                    label.HTY = this.FAY;
                    var textFieldProxy = usernameProxy as TextFieldProxy;
                    if (textFieldProxy != null)
                    {
                        textFieldProxy.PlaceHolder = this.LAY;
                    }
                }
            }

            var field = this.BaseLayoutTemplate.DO<XK>(SWQ.Y(196931));
            if (field != null)
            {
                var dataTypeId = PS.YY.O;
                // The username data type switches from PS.YY.O to PS.YY.G only when the lowercased
                // placeholder contains a fixed substring. A missing or empty placeholder keeps
                // PS.YY.O.
                if (!string.IsNullOrEmpty(this.LAY))
                {
                    if (this.LAY.ToLowerInvariant().Contains(SWQ.Y(196954)))
                    {
                        dataTypeId = PS.YY.G;
                    }
                }

                this.usernameField = field;
                this.usernameField.ParameterBinding = new WSInputParameter()
                {
                    DataTypeId = dataTypeId,
                    IsRequired = true,
                    Name = SWQ.Y(124023)
                };
            }
        }

        private void SetupLinkLabel()
        {
            var linkLabel = this.BaseLayoutTemplate.DO<BR>(SWQ.Y(196963));
            if (linkLabel != null)
            {
                using (var text = new Android.Text.SpannableString(linkLabel.HTY))
                {
                    using (var underline = new Android.Text.Style.UnderlineSpan())
                    {
                        // The span runs from 0 to the full text length, so the whole label is
                        // underlined.
                        text.SetSpan(underline, 0, text.Length(), default(SpanTypes));
                        linkLabel.TextFormatted = text;
                    }
                }

                // Clicking the label opens the link screen modally through ShowLinkScreen.
                linkLabel.Click += this.OnLinkClicked;
            }
        }

        private void ShowLoadingView()
        {
            // The view is looked up fresh on every show or hide. A template without it turns both
            // calls into no-ops.
            var loadingView = this.BaseLayoutTemplate.DO<EK>(SWQ.Y(196998));
            if (loadingView == null)
                return;

            loadingView.Visibility = ViewStates.Visible;
        }

        private void HideLoadingView()
        {
            var loadingView = this.BaseLayoutTemplate.DO<EK>(SWQ.Y(196998));
            if (loadingView == null)
                return;

            loadingView.Visibility = ViewStates.Gone;
        }

        private async void OnLoginClicked(object sender, System.EventArgs e)
        {
            // The && short-circuits, so the username is validated only after the password passes.
            if (this.passwordField.Validate() && this.usernameField.Validate())
            {
                this.ShowActivityIndicator(this.BaseLayoutTemplate.DO<FR>(SWQ.Y(589833)));

                this.ShowLoadingView();

                // When a delegate is stored, login runs synchronously through it and the method
                // returns afterwards, so the service login below never runs.
                var loginHandler = this.BAY;
                if (loginHandler != null)
                {
                    try
                    {
                        // The delegate path reads GetValue() from both fields, while the service
                        // path reads Value.
                        if (loginHandler(OJY.amv(this.usernameField.GetValue()), OJY.amv(this.passwordField.GetValue())))
                        {
                            this.OnLoginSucceeded();
                        }
                        else
                        {
                            this.HideActivityIndicator();
                            this.HideLoadingView();
                            this.YJY(DDY.J[SWQ.Y(160978)], DDY.J[SWQ.Y(589850)], new[] { DDY.J[SWQ.Y(191774)] }, null);

                            // A rejected login clears only the password, so the user can retry
                            // without retyping the username.
                            this.passwordField.Reset();
                        }

                    }
                    catch (Exception ex)
                    {
                        BNY.YO(SWQ.Y(589937), ex);
                    }

                    return;
                }

                // Result handling: PS.u.O and PS.u.Z both set SkipScreenOnBackNavigation and
                // succeed. PS.u.J pushes a QHO item. PS.u.V shows a message and keeps the
                // password. Any other value shows a message and clears the password.
                u result = await OKY.FXY.U.R(OJY.amv(this.usernameField.Value), OJY.amv(this.passwordField.Value));


                if (result == PS.u.O)
                {
                    this.SkipScreenOnBackNavigation = true;

                    this.OnLoginSucceeded();
                }
                else if (result == PS.u.J)
                {
                    this.SkipScreenOnBackNavigation = true;

                    // The next item carries the completion action under the same key, so a login
                    // finished on that screen can still run it.
                    var nextItem = this.ApplicationItem.QZ(DDY.J[SWQ.Y(179862)], typeof(QHO));
                    nextItem = NDY.O(nextItem, SWQ.Y(180247), this.IAY);
                    this.PJY(nextItem, true);
                    this.HideActivityIndicator();
                    this.HideLoadingView();
                }
                else if (result == PS.u.V)
                {
                    this.HideActivityIndicator();
                    this.HideLoadingView();
                    this.YJY(DDY.J[SWQ.Y(160978)], DDY.J[SWQ.Y(317325)], new[] { DDY.J[SWQ.Y(191774)] }, null);
                }
                else if (result == PS.u.Z)
                {
                    this.SkipScreenOnBackNavigation = true;

                    this.OnLoginSucceeded();
                }
                else
                {
                    this.HideActivityIndicator();
                    this.HideLoadingView();
                    this.YJY(DDY.J[SWQ.Y(160978)], DDY.J[SWQ.Y(590042)], new[] { DDY.J[SWQ.Y(191774)] }, null);
                    this.passwordField.Reset();
                }
            }
        }

        private void ShowLinkScreen()
        {
            // Opened modally with the same options as the register screen.
            HPY linkItem = this.ApplicationItem.QZ(DDY.J[SWQ.Y(197019)], typeof(DQQ));
            OKY.FXY.U.R(linkItem, new ModalViewOptions()
            {
                IsAnimated = true,
                IsStylingEnabled = false,
                ModalViewStyle = ModalViewStyle.CoverVertical
            });
        }

        private void OnRegisterClicked(object sender, System.EventArgs e)
        {
            // The register screen is pre-filled with the current username and password, and it
            // receives the completion action through the same argument key IAY reads.
            HPY registerItem = this.ApplicationItem.QZ(DDY.J[SWQ.Y(180633)], typeof(VHO));

            registerItem = NDY.O(registerItem, SWQ.Y(180890), OJY.amv(this.usernameField.GetValue()));
            registerItem = NDY.O(registerItem, SWQ.Y(180823), OJY.amv(this.passwordField.GetValue()));
            registerItem = NDY.O(registerItem, SWQ.Y(180247), this.IAY);

            OKY.FXY.U.R(registerItem, new ModalViewOptions()
            {
                IsAnimated = true,
                IsStylingEnabled = false,
                ModalViewStyle = ModalViewStyle.CoverVertical
            });
        }

        private void OnLoginSucceeded()
        {
            // When a completion action exists, only MDY.O runs. The indicator and loading view are
            // not hidden in this branch.
            if (this.IAY != null)
            {
                MDY.O(this.IAY);
            }
            else
            {
                try
                {
                    // A missing mode argument defaults to an empty string, so the comparison below
                    // fails and the item is pushed again.
                    string mode = NDY.O<string>(this.ApplicationItem, SWQ.Y(153697), string.Empty);
                    if (mode.Equals(SWQ.Y(153736), System.StringComparison.OrdinalIgnoreCase))
                    {
                        this.CloseLoginScreen();
                    }
                    else
                    {
                        this.PJY(this.ApplicationItem, true);
                        this.HideActivityIndicator();
                        this.HideLoadingView();
                    }
                }
                catch (System.Exception ex)
                {
                    AndroidExtensions.Debug(ex, SWQ.Y(197050), true, false);
                }
            }
        }

        internal static void PreInitializeWidget(HPY applicationItem)
        {
            // The controller is switched to QRO only when all three checks hold: a non-empty
            // account id, an authorization level above zero, and the flag that THY sets when the
            // parent is not the application widget being false or absent.
            if (OKY.MitaDex.QY.ApplicationUserInstance.AccountId != System.Guid.Empty)
            {
                if (OKY.MitaDex.QY.ApplicationUserInstance.AuthorizationLevel > 0)
                {
                    if (!OJY.G(applicationItem[SWQ.Y(197109)]))
                    {
                        applicationItem.ControllerType = typeof(QRO);
                    }
                }
            }
        }

        /// <summary>
        /// Builds or reuses a login child under parent. It writes every argument the instance
        /// properties read, and applies the same label fallback that FAY uses.
        /// </summary>
        internal static HPY THY(HPY parent, string title, string usernameLabel, string usernamePlaceholder, bool showRegister, Func<string, string, bool> loginHandler, Action loginComplete = null)
        {
            GIY.O(SWQ.Y(196018), parent);
            BNY.PO(SWQ.Y(197140), ZUY.T(parent, false));
            // When a login child already exists, that child is returned unchanged. The arguments
            // passed to this call are not applied to it.
            HPY existingLogin = parent.Children.FirstOrDefault(IsLoginWidget);
            if (existingLogin != null)
            {
                BNY.YO(SWQ.Y(197183));
                return existingLogin;
            }

            var loginItem = parent.CreateChild(title, typeof(PRO));
            loginItem = NDY.Y(loginItem, SWQ.Y(196230), showRegister);
            loginItem = NDY.Y(loginItem, SWQ.Y(196292), FDY.O(usernameLabel, DDY.J[SWQ.Y(196327)]));
            // Records whether the login was created below the application widget.
            // PreInitializeWidget reads this flag to decide whether to swap the controller.
            loginItem = NDY.Y(loginItem, SWQ.Y(197109), parent != OKY.MitaDex.QY.ApplicationWidget);
            loginItem = NDY.O(loginItem, SWQ.Y(196267), loginHandler);
            loginItem = NDY.O(loginItem, SWQ.Y(180247), loginComplete);

            if (!string.IsNullOrEmpty(usernamePlaceholder))
            {
                NDY.Y(loginItem, SWQ.Y(196354), usernamePlaceholder);
            }

            return loginItem;
        }

        internal static HPY THY(HPY item)
        {
            // A null item comes back as null. An item whose own controller passes the type check
            // is returned as is. Otherwise the first matching child is returned, or null when
            // there is none.
            if (item == null || item.ControllerType.IsAssignableFrom(typeof(PRO)))

                return item;
            return item.Children.FirstOrDefault(IsLoginChild);
        }

        private void OnHelperEvent(object sender, System.EventArgs e)
        {
            // Passes this screen and its AQY value to OKY.FXY.U.G each time the helper raises its
            // event.
            OKY.FXY.U.G(this, this.AQY);
        }

        private void LoadIntroContent(string content)
        {
            // Called back from UDY.O in SetupIntroView. It relies on introView having been
            // assigned by the lookup just before.
            this.introView.THY(content, false);
        }

        private static bool IsSpecialProvider(Pelvedor.Services.ApplicationUserAccountLoginProvider provider)
        {
            // The name comparison ignores case, so any casing of the configured name counts as the
            // special provider.
            return string.Equals(provider.Name, SWQ.Y(197246), System.StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsSocialProvider(Pelvedor.Services.ApplicationUserAccountLoginProvider provider)
        {
            return !string.Equals(provider.Name, SWQ.Y(197246), System.StringComparison.OrdinalIgnoreCase);
        }

        private void OnLinkClicked(object sender, System.EventArgs e)
        {
            this.ShowLinkScreen();
        }

        private static bool IsLoginWidget(HPY item)
        {
            // Uses the same type test as IsLoginChild. The two predicates are interchangeable.
            return item.ControllerType.IsAssignableFrom(typeof(PRO));
        }

        private static bool IsLoginChild(HPY item)
        {
            return item.ControllerType.IsAssignableFrom(typeof(PRO));
        }
    }
}
