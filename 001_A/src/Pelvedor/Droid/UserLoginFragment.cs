/*
 * Drives a login screen. Widget properties supply the username label, the placeholder and the
 * register-button flag. InitializeControls binds the template's username and password inputs to
 * required parameters. ApplyButtonOnClick validates them and signs in through a caller-supplied
 * LoginHandler delegate or through the runtime's Login, then navigates, shows an error or moves to
 * a password change, depending on the result. The input fields, the busy indicator and
 * IsSetupOnRuntime are shared between setup and the click handlers. CreateLoginItem builds this
 * screen's item, and PreInitializeWidget can reroute it to the profile screen.
 */
namespace Pelvedor.Droid
{
    using System;
    using System.Collections.Generic;
    using global::Android.App;
    using global::Android.Text;
    using global::Android.Text.Style;
    using global::Android.Views;
    using global::Android.Widget;
    using Pelvedor.DataModel;
    using Pelvedor.Droid.Login;
    using Pelvedor.Scripting.Bindings;
    using Pelvedor.Services;
#pragma warning disable 649
    using Pelvedor.Scripting;
    using Pelvedor.Scripting.PackageDefinitions;

    [LayoutTemplate("Widgets/Login/UserLoginControllerTemplate.xml")]
    [ApplicationDescriptionWidget("UserLogin")]
    internal sealed partial class UserLoginFragment : ApplicationBaseFragment
    {
        /// <summary>
        /// These are keys either into this fragment's string properties, read through the indexer,
        /// or into ApplicationItem.Arguments; the two handler keys hold delegates in Arguments and
        /// the rest hold text.
        /// </summary>
        internal const string ShowRegisterButtonProperty = "ShowRegisterButton";
        internal const string ShowLoginControlsWhenUserNameExistsProperty = "ShowLoginControls";
        internal const string UsernameLabelProperty = "UsernameLabelText";
        internal const string UsernameTextBoxPlaceholder = "UsernamePlaceHolder";
        internal const string LoginHandlerProperty = "LoginHandler";
        internal const string LoginCompleteHandlerProperty = "LoginCompleteHandler";
        /// <summary>
        /// Created in SetupCore and disposed in OnDestroy; its Click cancels the pending request.
        /// </summary>
        private ModalBusyIndicator mModalBusyIndicator;
        /// <summary>
        /// Both constructors set this to the password label token, and SetupCore applies it as the
        /// password field's hint.
        /// </summary>
        protected string InputFieldLabel;
        /// <summary>
        /// Filled by SetupUsernameField and SetupPasswordField; the click handlers read these
        /// fields without null checks, so the template is expected to contain both inputs.
        /// </summary>
        protected TextInputValue EmailValueFromControl;
        protected TextInputValue PasswordValueFromControl;
        protected DWButton RegisterButton;
        protected DWButton ForgotPasswordButton;
        protected DWWebView SocialButtonContainer;
        /// <summary>
        /// Set by ResolveLayoutTemplate when a custom template is configured; GetSocialButton then
        /// looks up existing buttons instead of creating new ones.
        /// </summary>
        protected bool IsSetupOnRuntime;
        public UserLoginFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
            InputFieldLabel = DictionaryTokens.PasswordLabel;
        }

        public UserLoginFragment()
        {
            InputFieldLabel = DictionaryTokens.PasswordLabel;
        }

        #region Properties

        internal override bool SkipScreenOnBackNavigation
        {
            get
            {
                return base.SkipScreenOnBackNavigation;
            }

            // Besides storing the flag, every assignment resets this fragment's back-stack
            // reference in the navigator, so each login result that sets it also refreshes that
            // reference.
            set
            {
                base.SkipScreenOnBackNavigation = value;
                Navigator.ResetBackStackReference(this, true);
            }
        }

        internal bool ShowRegisterButton
        {
            get
            {
                // A null or whitespace value falls back to the default key's value before parsing;
                // the setter writes bool.ToString(), that is True or False.
                return this[ShowRegisterButtonProperty].IfNullOrWhiteSpace(LoginWidgetKeys.ShowRegisterButtonDefault).ToBoolean();
            }

            set
            {
                this[ShowRegisterButtonProperty] = value.ToString();
            }
        }

        internal string UsernameLabel
        {
            get
            {
                // A null or whitespace property yields the default username label token;
                // CreateLoginItem already substitutes the same default when it builds the item.
                return this[UsernameLabelProperty].IfNullOrWhiteSpace(DictionaryTokens.UsernameLabel);
            }
        }

        internal string UsernamePlaceHolder
        {
            get
            {
                return this[UsernameTextBoxPlaceholder].IfNullOrWhiteSpace(DictionaryTokens.UsernamePlaceHolder);
            }
        }

        /// <summary>
        /// Read from the application-wide widget, not from this fragment's properties; null when
        /// the application has no widget.
        /// </summary>
        internal string ImageUrl
        {
            get
            {
                var applicationWidget = AppHost.Runtime.Current.ApplicationInfo.ApplicationWidget;
                if (applicationWidget != null)
                {
                    return applicationWidget[LoginWidgetKeys.SocialImageUrlProperty];
                }

                return null;
            }
        }

        internal Func<string, string, bool> LoginHandler
        {
            get
            {
                // Arguments holds objects, so the as cast yields null for a missing key or a value
                // of another type, and ApplyButtonOnClick then falls back to the runtime Login.
                return this.ApplicationItem.GetArgument<object>(LoginHandlerProperty, null) as Func<string, string, bool>;
            }

            set
            {
                this.ApplicationItem.Arguments[LoginHandlerProperty] = value;
            }
        }

        internal Action LoginCompleteHandler
        {
            get
            {
                // A null result makes NavigateToScreen use the navigation-mode argument instead of
                // this callback.
                return this.ApplicationItem.GetArgument<object>(LoginCompleteHandlerProperty, null) as Action;
            }

            set
            {
                this.ApplicationItem.Arguments[LoginCompleteHandlerProperty] = value;
            }
        }

        /// <summary>
        /// The comparison ignores case, so a provider name matches LoginFacebookNameKey in any
        /// casing; NotFB is the exact negation of this test.
        /// </summary>
        private static bool IsFB(ApplicationUserAccountLoginProvider p)
        {
            return string.Equals(p.Name, ApplicationUserAccountLoginProviderExtension.LoginFacebookNameKey, StringComparison.OrdinalIgnoreCase);
        }

        private static bool NotFB(ApplicationUserAccountLoginProvider p)
        {
            return !string.Equals(p.Name, ApplicationUserAccountLoginProviderExtension.LoginFacebookNameKey, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
        #region Overrides
        protected override void SetupCore()
        {
            base.SetupCore();
            // A fresh indicator is created on each setup, and its Click is routed to
            // ModalBusyIndicatorOnClick.
            this.mModalBusyIndicator = new ModalBusyIndicator(this.Activity);
            this.mModalBusyIndicator.Click += this.ModalBusyIndicatorOnClick;
            // The fields may be absent from the template, so each step is skipped when its control
            // was not found.
            if (this.PasswordValueFromControl != null)
            {
                this.PasswordValueFromControl.Hint = this.InputFieldLabel;
            }

            if (this.SocialButtonContainer != null)
            {
                // The container is made transparent before the background image from ImageUrl is
                // applied; SetupSocialButtonContainer separately loads the same URL as the web
                // view's content.
                this.SocialButtonContainer.Transparent = true;
                this.SocialButtonContainer.ApplyBackgroundImage(this.ImageUrl);
            }
        }

        protected override void InitializeControls()
        {
            base.InitializeControls();
            this.SetupSocialButtonContainer();
            // Binds the username and password inputs that ApplyButtonOnClick and
            // RegisterButtonOnClick later read.
            this.SetupUsernameField();
            this.SetupPasswordField();
            this.SetupLoginButton();
            this.SetupRegisterButton();
            this.SetupLoginControls();
            this.SetupForgotPasswordLink();
        }

        internal override string ResolveLayoutTemplate(string templatePath)
        {
            // A non-empty LayoutTemplateProperty overrides the attribute's template path: the
            // configured path is returned as it is and IsSetupOnRuntime becomes true. A null or
            // empty value defers to the base resolution.
            var layoutTemplate = this[LoginWidgetKeys.LayoutTemplateProperty];
            if (!string.IsNullOrEmpty(layoutTemplate))
            {
                this.IsSetupOnRuntime = true;
                return layoutTemplate;
            }

            return base.ResolveLayoutTemplate(templatePath);
        }

        public override void OnDestroy()
        {
            // Disposed and cleared before the base teardown, so a second call finds null and skips
            // disposal.
            if (this.mModalBusyIndicator != null)
            {
                this.mModalBusyIndicator.Dispose();
                this.mModalBusyIndicator = null;
            }

            base.OnDestroy();
        }

        #endregion

        #region Methods
        private void CompleteLoginRequest()
        {
            // The login screen is popped first, and only then is the runtime asked to route the
            // pending login request with this fragment.
            Navigator.PopScreen();
            AppHost.Runtime.Current.RouteLoginRequest(this);
        }

        private void CreateSocialButton(ApplicationUserAccountLoginProvider accountLoginProvider, LayoutContainer v, Action<DWButton> setAction)
        {
            var m = new DWButton(this.Context) { };
            if (m != null)
            {
                // Width and height both come from 44.Ios(), so the button is square; ScaleByRatio
                // is then called with 5.
                m.LayoutParameters = new ViewGroup.LayoutParams(44.Ios(), 44.Ios());
                var m1 = m.ScaleByRatio<DWButton>(5);
                var visualState = new VisualState();
                // Only the normal-state image is set, from the provider's icon URL with Lru
                // caching, and the colours are left at their defaults.
                visualState.SetImageNormal(m, 0, accountLoginProvider.IconUrl, default(global::Android.Graphics.Color), default(global::Android.Graphics.Color), CacheMode.Lru, default(global::Android.Graphics.Color));
                m.SetVisualStates(visualState);
                // The button is added to the container before setAction receives it, so
                // GetSocialButton returns a button that is already in the layout.
                v.AddView(m);
                setAction(m);
            }
            else
            {
                setAction(null);
            }
        }

        private DWButton GetSocialButton(ApplicationUserAccountLoginProvider accountLoginProvider, LayoutContainer container)
        {
            Guard.ArgumentNotNull(LoginWidgetKeys.ProviderArgumentName, accountLoginProvider);
            // With a runtime template, the button must already exist under SocialButtonPrefix plus
            // the lowercased provider name; for example, a provider named Mail maps to the prefix
            // followed by mail. Nothing is created, and null is returned when no such view exists.
            if (this.IsSetupOnRuntime)
            {
                var button = this.BaseLayoutTemplate.FindView<DWButton>(LoginWidgetKeys.SocialButtonPrefix + accountLoginProvider.Name.ToLowerInvariant());
                if (button != null)
                {
                    var proxy = this.BaseLayoutTemplate.FindProxy<ControlProxy>(LoginWidgetKeys.SocialButtonPrefix + accountLoginProvider.Name.ToLowerInvariant());
                    if (proxy != null)
                    {
                        // The matching proxy, if there is one, is made visible before the button
                        // is returned.
                        proxy.Visible = true;
                    }

                    return button;
                }

                return null;
            }

            DWButton createdButton = null;
            // CreateSocialButton reports its button through the callback, and the lambda captures
            // it into this local.
            this.CreateSocialButton(accountLoginProvider, container, b => createdButton = b);
            return createdButton;
        }

        private void ProcessSocialLoginResult(AuthenticationResult authenticationResult)
        {
            // Success navigates the same way as a password login; Cancelled and NewPassword show
            // an error dialog with no buttons and no callback; any other result does nothing.
            if (authenticationResult == AuthenticationResult.Success)
            {
                this.NavigateToScreen();
                return;
            }

            if (authenticationResult == AuthenticationResult.Cancelled)
            {
                this.ShowConfirmationDialog(DictionaryTokens.AlertDialogErrorTitle, DictionaryTokens.SocialLoginCancelledMessage, null, null);
                return;
            }

            if (authenticationResult == AuthenticationResult.NewPassword)
            {
                this.ShowConfirmationDialog(DictionaryTokens.AlertDialogErrorTitle, DictionaryTokens.SocialLoginPasswordChangeMessage, null, null);
            }
        }

        private void SetupSocialButtonContainer()
        {
            this.SocialButtonContainer = this.FindControl<DWWebView>(LoginWidgetKeys.SocialButtonContainerName);
            // The null-conditional skips the lookup when there is no application widget, and
            // IfNotNullOrEmpty calls LoadSocialButtonContainer only with a non-empty URL.
            AppHost.Runtime.Current.ApplicationInfo.ApplicationWidget?[LoginWidgetKeys.SocialImageUrlProperty].IfNotNullOrEmpty(this.LoadSocialButtonContainer);
        }

        private void LoadSocialButtonContainer(string url)
        {
            // The container stays null when the template lacks it, and the URL is then ignored.
            if (this.SocialButtonContainer != null)
            {
                this.SocialButtonContainer.ApplyUrl(url, false);
            }
        }

        private void SetupPasswordField()
        {
            var passwordField = this.BaseLayoutTemplate.FindView<TextInputValue>(LoginWidgetKeys.PasswordFieldName);
            if (passwordField != null)
            {
                this.PasswordValueFromControl = passwordField;
                // A required text binding under PasswordParameterName, which Validate checks in
                // ApplyButtonOnClick.
                this.PasswordValueFromControl.ParameterBinding = new WSInputParameter
                {
                    DataTypeId = DataTypeIds.Text,
                    IsRequired = true,
                    Name = LoginWidgetKeys.PasswordParameterName
                };
            }
        }

        private void SetupUsernameField()
        {
            // The label and placeholder are set through the field's proxy; the placeholder is
            // applied only when the proxy's label is a DWLabel.
            var proxy = this.BaseLayoutTemplate.FindProxy<ControlProxy>(LoginWidgetKeys.UsernameFieldName);
            if (proxy != null)
            {
                var label = proxy.Label as DWLabel;
                if (label != null)
                {
                    label.LabelText = this.UsernameLabel;
                    var textFieldProxy = proxy as TextFieldProxy;
                    if (textFieldProxy != null)
                    {
                        textFieldProxy.PlaceHolder = this.UsernamePlaceHolder;
                    }
                }
            }

            var usernameField = this.BaseLayoutTemplate.FindView<TextInputValue>(LoginWidgetKeys.UsernameFieldName);
            if (usernameField != null)
            {
                // The type defaults to plain text and switches to Email when the lowercased
                // placeholder contains EmailPlaceHolderMarker anywhere, so the placeholder text
                // decides how the username is validated.
                var dataTypeId = DataTypeIds.Text;
                if (!string.IsNullOrEmpty(this.UsernamePlaceHolder))
                {
                    if (this.UsernamePlaceHolder.ToLowerInvariant().Contains(LoginWidgetKeys.EmailPlaceHolderMarker))
                    {
                        dataTypeId = DataTypeIds.Email;
                    }
                }

                this.EmailValueFromControl = usernameField;
                this.EmailValueFromControl.ParameterBinding = new WSInputParameter
                {
                    DataTypeId = dataTypeId,
                    IsRequired = true,
                    Name = LoginWidgetKeys.UsernameParameterName
                };
            }
        }

        private void SetupForgotPasswordLink()
        {
            var label = this.BaseLayoutTemplate.FindView<DWLabel>(LoginWidgetKeys.ForgotPasswordLabelName);
            if (label != null)
            {
                // The underline covers the whole text, from 0 to its length; for example, a
                // 15-character label gets one span over positions 0 to 15. Both Java wrappers are
                // disposed once the text is assigned.
                using (var text = new SpannableString(label.LabelText))
                using (var underline = new UnderlineSpan())
                {
                    text.SetSpan(underline, 0, text.Length(), 0);
                    label.TextFormatted = text;
                }

                // A click on the label opens the forgot-password modal.
                label.Click += this.ForgotPasswordButtonOnClick;
            }
        }

        private void ShowModalBusyIndicator()
        {
            // The overlay is looked up by name on each call, so a template without it makes both
            // show and hide do nothing; hide uses Gone, so the overlay also gives up its layout
            // space.
            var busyOverlay = this.BaseLayoutTemplate.FindView<BusyOverlay>(LoginWidgetKeys.BusyOverlayName);
            if (busyOverlay == null)
            {
                return;
            }

            busyOverlay.Visibility = ViewStates.Visible;
        }

        private void HideModalBusyIndicator()
        {
            var busyOverlay = this.BaseLayoutTemplate.FindView<BusyOverlay>(LoginWidgetKeys.BusyOverlayName);
            if (busyOverlay == null)
            {
                return;
            }

            busyOverlay.Visibility = ViewStates.Gone;
        }

        private void NavigateToForgotPassword()
        {
            // A child item with no extra arguments, shown as an animated vertical cover modal with
            // styling turned off.
            var item = this.ApplicationItem.CreateChildItem(DictionaryTokens.ForgotPasswordNavigationCaption, typeof(ForgotPasswordFragment), new KeyValuePair<string, string>[0]);
            AppHost.Runtime.Current.ShowModal(item, new ModalViewOptions { IsAnimated = true, IsStylingEnabled = false, ModalViewStyle = ModalViewStyle.CoverVertical });
        }

        private void NavigateToScreen()
        {
            // A caller-supplied completion callback takes precedence over every navigation step
            // below.
            if (this.LoginCompleteHandler != null)
            {
                this.LoginCompleteHandler.SafeInvoke();
                return;
            }

            try
            {
                // Defaults to empty. Only a case-insensitive match with ReturnNavigationMode pops
                // the screen and routes the original request; any other value replaces the screen
                // with this same item.
                var navigationMode = this.ApplicationItem.GetArgument<string>(LoginWidgetKeys.NavigationModeArgument, string.Empty);
                if (navigationMode.Equals(LoginWidgetKeys.ReturnNavigationMode, StringComparison.OrdinalIgnoreCase))
                {
                    this.CompleteLoginRequest();
                }
                else
                {
                    this.ReplaceScreen(this.ApplicationItem, true);
                    this.HideActivityIndicator();
                    this.HideModalBusyIndicator();
                }
            }
            catch (Exception ex)
            {
                // Navigation failures are logged through Debug and are not rethrown.
                ex.Debug(LoginWidgetKeys.NavigationFailedMessage, true, false);
            }
        }
        #endregion

        #region UI Events

        private void ForgotPasswordButtonOnClick(object sender, EventArgs eventArgs)
        {
            this.NavigateToForgotPassword();
        }

        private void RegisterButtonOnClick(object sender, EventArgs eventArgs)
        {
            // The register modal receives the username and password typed so far, plus the
            // completion callback, so registration can finish the same flow.
            var item = this.ApplicationItem.CreateChildItem(DictionaryTokens.RegisterNavigationCaption, typeof(RegisterFragment), new KeyValuePair<string, string>[0])
                .WithArgument(LoginWidgetKeys.RegisterUsernameArgument, this.EmailValueFromControl.GetValue().ToText())
                .WithArgument(LoginWidgetKeys.PasswordParameterName, this.PasswordValueFromControl.GetValue().ToText())
                .WithArgument(LoginCompleteHandlerProperty, this.LoginCompleteHandler);
            AppHost.Runtime.Current.ShowModal(item, new ModalViewOptions { IsAnimated = true, IsStylingEnabled = false, ModalViewStyle = ModalViewStyle.CoverVertical });
        }

        private void ModalBusyIndicatorOnClick(object sender, EventArgs eventArgs)
        {
            // Cancels the pending runtime request for this fragment, with OnResult passed as the
            // callback.
            AppHost.Runtime.Current.CancelRequest(this, this.OnResult);
        }

        private async void ApplyButtonOnClick(object sender, EventArgs eventArgs)
        {
            // The password is validated first; because of the short-circuit, the username is not
            // validated when the password fails.
            if (this.PasswordValueFromControl.Validate() && this.EmailValueFromControl.Validate())
            {
                this.ShowActivityIndicator(this.BaseLayoutTemplate.FindView<LayoutContainer>(LoginWidgetKeys.RefreshableContentLayerName));
                this.ShowModalBusyIndicator();
                // A delegate from CreateLoginItem replaces the runtime login entirely; it runs
                // synchronously, and the method returns once it finishes.
                var loginDelegation = this.LoginHandler;
                if (loginDelegation != null)
                {
                    var result = false;
                    try
                    {
                        result = loginDelegation(this.EmailValueFromControl.GetValue().ToText(), this.PasswordValueFromControl.GetValue().ToText());
                        // A false result hides the indicators, shows the login-failed dialog and
                        // clears the password. An exception shows the internal-error dialog
                        // instead and keeps the password.
                        if (result)
                        {
                            this.NavigateToScreen();
                        }
                        else
                        {
                            this.HideActivityIndicator();
                            this.HideModalBusyIndicator();
                            this.ShowConfirmationDialog(DictionaryTokens.AlertDialogErrorTitle, DictionaryTokens.LoginFailedMessage, new[] { DictionaryTokens.AlertDialogOkButton }, null);
                            this.PasswordValueFromControl.Reset();
                        }
                    }
                    catch (Exception ex)
                    {
                        var failure = Failure.New(ApplicationTraceContant.LoginHandlerMounted, ex);
                        this.HideActivityIndicator();
                        this.HideModalBusyIndicator();
                        this.ShowConfirmationDialog(DictionaryTokens.AlertDialogErrorTitle, DictionaryTokens.AlertDialogInternalErrorReason, new[] { DictionaryTokens.AlertDialogOkButton }, null);
                    }

                    return;
                }

                // The runtime login is awaited, and its result is handled case by case below.
                var loginResult = await AppHost.Runtime.Current.Login(this.EmailValueFromControl.Value.ToText(), this.PasswordValueFromControl.Value.ToText());
                if (loginResult == AuthenticationResult.Success)
                {
                    // Success and AlreadyLoggedIn both mark this screen to be skipped on back
                    // navigation before moving on.
                    this.SkipScreenOnBackNavigation = true;
                    this.NavigateToScreen();
                }
                else if (loginResult == AuthenticationResult.NewPassword)
                {
                    this.SkipScreenOnBackNavigation = true;
                    // A NewPassword result replaces this screen with the change-password screen
                    // and carries the completion callback along.
                    var options = this.ApplicationItem.CreateChildItem(DictionaryTokens.ChangePasswordNavigationCaption, typeof(ChangePasswordFragment), new KeyValuePair<string, string>[0]).WithArgument(LoginCompleteHandlerProperty, this.LoginCompleteHandler);
                    this.ReplaceScreen(options, true);
                    this.HideActivityIndicator();
                    this.HideModalBusyIndicator();
                }
                else if (loginResult == AuthenticationResult.DeletedWithPossibilityForRecreation)
                {
                    this.HideActivityIndicator();
                    this.HideModalBusyIndicator();
                    // This case keeps the typed password, unlike the final branch, which resets
                    // it.
                    this.ShowConfirmationDialog(DictionaryTokens.AlertDialogErrorTitle, DictionaryTokens.AccountCloudDeletePossibilityMessage, new[] { DictionaryTokens.AlertDialogOkButton }, null);
                }
                else if (loginResult == AuthenticationResult.AlreadyLoggedIn)
                {
                    this.SkipScreenOnBackNavigation = true;
                    this.NavigateToScreen();
                }
                else
                {
                    this.HideActivityIndicator();
                    this.HideModalBusyIndicator();
                    this.ShowConfirmationDialog(DictionaryTokens.AlertDialogErrorTitle, DictionaryTokens.AlertDialogInternalErrorReason, new[] { DictionaryTokens.AlertDialogOkButton }, null);
                    this.PasswordValueFromControl.Reset();
                }
            }
        }
        #endregion

        #region Specific Methods
        internal static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            // A signed-in user, meaning a non-empty account id and an AuthorizationLevel above 0,
            // gets the profile screen instead; a level of 0 or below keeps the login screen.
            if (AppHost.MitaDex.Current.ApplicationUserInstance.AccountId != Guid.Empty)
            {
                if (AppHost.MitaDex.Current.ApplicationUserInstance.AuthorizationLevel > 0)
                {
                    applicationItem.ControllerType = typeof(UserProfileFragment);
                }
            }
        }

        internal static ApplicationItem CreateLoginItem(ApplicationItem parentItem, string caption, string usernameLabel, string usernamePlaceHolder, bool showRegisterButton, Func<string, string, bool> loginHandler, Action loginCompleteHandler = null)
        {
            Guard.ArgumentNotNull(LoginWidgetKeys.ParentItemArgumentName, parentItem);
            // The handlers go into Arguments as delegates and may be null; a null or whitespace
            // usernameLabel is stored as the default label token.
            var item = parentItem.CreateChildItem(caption, typeof(UserLoginFragment), new KeyValuePair<string, string>[0])
                .WithProperty(ShowRegisterButtonProperty, showRegisterButton)
                .WithProperty(UsernameLabelProperty, usernameLabel.IfNullOrWhiteSpace(DictionaryTokens.UsernameLabel))
                .WithArgument(LoginHandlerProperty, loginHandler)
                .WithArgument(LoginCompleteHandlerProperty, loginCompleteHandler);
            // The placeholder property is written only when a value is given; otherwise the
            // UsernamePlaceHolder getter falls back to the default token.
            if (!string.IsNullOrEmpty(usernamePlaceHolder))
            {
                item.WithProperty(UsernameTextBoxPlaceholder, usernamePlaceHolder);
            }

            return item;
        }
        #endregion
    }
}
