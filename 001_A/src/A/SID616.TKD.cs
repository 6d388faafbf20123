/*
 * Runs a login screen: it builds its controls from a layout template, wires the username and
 * password inputs and the login, register and underlined-label controls, and adds one button for
 * each external login provider. Settings travel in the ApplicationItem's arguments: the static SID
 * factory stores flags, label texts, a custom login handler and a completion callback, and the
 * WCD, SCD, HCD, PCD and MCD properties read them back. A login click goes either to the stored
 * handler or to NMZ.LMZ.J.O, and each success path ends in CompleteLogin. PreInitializeWidget can
 * hand the item to the PKD controller type instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UU = NMZ.UU;
using NMZ;
using DWPage = Pelvedor.DWPage;
using DWLabel = Pelvedor.DWLabel;
using AppItem = Pelvedor.ApplicationItem;
using Android.Text.Style;
using DWBox = Pelvedor.DWBox;
using Navigation = Pelvedor.Navigation;
using DWController = Pelvedor.DWController;
using DWTextInputProxy = Pelvedor.DWTextInputProxy;
using DWActivityResultCallback = Pelvedor.DWActivityResultCallback;

namespace A
{
    [QD("Widgets/Login/UserLoginControllerTemplate.xml")]
    [OD("UserLogin")]
    internal sealed class TKD : DWController
    {
        /// <summary>
        /// Created in QZD and disposed in OnDestroy; its Z event is what routes activity results
        /// into OnActivityResult.
        /// </summary>
        private DWActivityResultCallback activityResultCallback;
        internal const string GOZ = "ShowRegisterButton";
        internal const string BOZ = "ShowLoginControls";
        internal const string VOZ = "WebserviceLogin";
        internal const string AOZ = "UsernameLabelText";
        internal const string COZ = "UsernamePlaceHolder";
        internal const string UOZ = "LoginHandler";
        internal const string IOZ = "LoginCompleteHandler";
        /// <summary>
        /// Filled from AG.G by both constructors and copied onto the password input in QZD.
        /// </summary>
        protected string passwordHint;
        protected DWTextInputProxy usernameInput;
        protected DWTextInputProxy passwordInput;
        protected Pelvedor.DWButton loginButton;
        protected Pelvedor.DWButton registerButton;
        protected Pelvedor.DWWebView webView;
        protected bool usesCustomTemplate;

        /// <summary>
        /// Constructor used when the Android runtime wraps an existing Java object; it sets the
        /// same hint as the parameterless constructor.
        /// </summary>
        public TKD(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) => this.passwordHint = AG.G[EUG.Z(275270)];

        public TKD() => this.passwordHint = AG.G[EUG.Z(275270)];

        internal override bool SkipScreenOnBackNavigation
        {
            get => base.SkipScreenOnBackNavigation;
            // Navigation.CZ runs on every assignment, even when the new value equals the old one.
            set
            {
                base.SkipScreenOnBackNavigation = value;
                Navigation.CZ(this, true);
            }
        }

        /// <summary>
        /// Both null checks matter: a template may lack the password input or the web view, and QZD
        /// then skips that step instead of throwing.
        /// </summary>
        protected override void QZD()
        {
            base.QZD();
            this.activityResultCallback = new DWActivityResultCallback(this.Activity);
            this.activityResultCallback.Z += new EventHandler(this.OnActivityResult);
            if (this.passwordInput != null) this.passwordInput.Hint = this.passwordHint;
            if (this.webView != null)
            {
                this.webView.Transparent = true;
                Pelvedor.AndroidExtensions.D(this.webView, this.OCD);
            }
        }

        /// <summary>
        /// Nulling the field after disposal keeps a second OnDestroy call from disposing the
        /// callback twice.
        /// </summary>
        public override void OnDestroy()
        {
            if (this.activityResultCallback != null)
            {
                this.activityResultCallback.Dispose();
                this.activityResultCallback = null;
            }
            base.OnDestroy();
        }

        internal bool WCD
        {
            // The argument is stored as text, so the getter falls back through EHZ.X when it is
            // absent and converts with H(); the setter writes bool.ToString(), that is "True" or
            // "False".
            get => EHZ.X(this[EUG.Z(274601)], EUG.Z(15060)).H();
            set => this[EUG.Z(274601)] = value.ToString();
        }

        internal Func<string, string, bool> SCD
        {
            // The handler is kept as a plain object in Arguments; the as cast yields null when
            // nothing, or something of another type, is stored, and a null handler makes
            // OnLoginClicked use the service login.
            get => OHZ.X<object>(ApplicationItem, EUG.Z(274638), null) as Func<string, string, bool>;
            set => ApplicationItem.Arguments[EUG.Z(274638)] = value;
        }

        internal Action HCD
        {
            // When set, CompleteLogin calls this instead of navigating, and it is passed on to the
            // KQD and RQD items opened from this screen.
            get => OHZ.X<object>(ApplicationItem, EUG.Z(247239), null) as Action;
            set => ApplicationItem.Arguments[EUG.Z(247239)] = value;
        }

        /// <summary>
        /// Label text for the username field, with an AG.G default when the argument is empty or
        /// missing.
        /// </summary>
        internal string PCD => EHZ.X(this[EUG.Z(274663)], AG.G[EUG.Z(274698)]);

        /// <summary>
        /// Placeholder for the username field; InitializeUsernameInput also uses it to choose the
        /// field's data type.
        /// </summary>
        internal string MCD => EHZ.X(this[EUG.Z(274725)], AG.G[EUG.Z(248082)]);

        /// <summary>
        /// The null-conditional access makes this null when the application has no
        /// ApplicationWidget.
        /// </summary>
        internal string OCD => NMZ.LMZ.J.Y.ApplicationWidget?[EUG.Z(274764)];

        /// <summary>
        /// Builds the screen in a fixed sequence once the base layout exists; the register button
        /// reads WCD, and the provider step reads usesCustomTemplate, which EDD set when it
        /// returned an argument template.
        /// </summary>
        protected override void LDD()
        {
            base.LDD();
            this.InitializeWebView();
            this.InitializeUsernameInput();
            this.InitializePasswordInput();
            this.InitializeLoginButton();
            this.InitializeRegisterButton();
            this.InitializeLoginProviders();
            this.InitializeForgotPasswordLabel();
        }

        /// <summary>
        /// A non-empty template argument replaces the default template and sets usesCustomTemplate,
        /// so provider buttons are then looked up in the template instead of created.
        /// </summary>
        internal override string EDD(string path)
        {
            string template = this[EUG.Z(274797)];
            if (!string.IsNullOrEmpty(template))
            {
                this.usesCustomTemplate = true;
                return template;
            }
            return base.EDD(path);
        }

        /// <summary>
        /// Loading needs both the web view and the ApplicationWidget, because LoadWebViewContent
        /// writes straight to webView.
        /// </summary>
        private void InitializeWebView()
        {
            this.webView = this.SID<Pelvedor.DWWebView>(EUG.Z(260758));
            if (this.webView != null && NMZ.LMZ.J.Y.ApplicationWidget != null)
                QHZ.X(NMZ.LMZ.J.Y.ApplicationWidget[EUG.Z(274764)], this.LoadWebViewContent);
        }

        private void InitializeLoginProviders()
        {
            Pelvedor.ApplicationInfo info = NMZ.LMZ.J.Y;
            // The login controls are hidden only when every nested condition holds: info exists,
            // registration is disabled, login is not required, no provider carries the
            // EUG.Z(218816) name, there is no loyalty card, and the argument flag is false.
            if (info != null)
            {
                if (!info.IsUserRegistrationEnabled)
                {
                    if (!info.IsUserLoginRequired)
                    {
                        if (!NMZ.LMZ.J.G.Any(provider => string.Equals(provider.Name, EUG.Z(218816), StringComparison.OrdinalIgnoreCase)))
                        {
                            if (info.LoyaltyCard == null)
                            {
                                if (!this[EUG.Z(222443)].H())
                                {
                                    Pelvedor.Scripting.ControlProxy loginControls = this.BaseLayoutTemplate.R<Pelvedor.Scripting.ControlProxy>(EUG.Z(274826));
                                    if (loginControls != null)
                                        loginControls.Visible = false;
                                }
                            }
                        }
                    }
                }
            }
            // Without this page the method returns before the provider list is filtered, hidden or
            // wired.
            DWPage page = this.SID<DWPage>(EUG.Z(274859));
            if (page is null) return;
            // Custom templates start with these four controls hidden; GetLoginProviderButton shows
            // again the one that matches each configured provider.
            if (this.usesCustomTemplate)
            {
                foreach (string name in new[] { EUG.Z(274894), EUG.Z(274917), EUG.Z(274940), EUG.Z(274967) })
                {
                    if (this.BaseLayoutTemplate.R<Pelvedor.Scripting.ControlProxy>(name) is Pelvedor.Scripting.ControlProxy proxy)
                        proxy.Visible = false;
                }
            }
            // The provider whose name matches EUG.Z(218816), compared case-insensitively, is
            // excluded here and gets no button.
            List<Pelvedor.Services.ApplicationUserAccountLoginProvider> providers = NMZ.LMZ.J.G.Where(provider => !string.Equals(provider.Name, EUG.Z(218816), StringComparison.OrdinalIgnoreCase)).ToList();
            Pelvedor.Scripting.ControlProxy providersProxy = this.BaseLayoutTemplate.R<Pelvedor.Scripting.ControlProxy>(EUG.Z(274994));
            if (providersProxy != null)
            {
                // The provider container is hidden when the filtered list is empty.
                if (providers.Count == 0)
                    providersProxy.Visible = false;
            }
            foreach (Pelvedor.Services.ApplicationUserAccountLoginProvider provider in providers)
            {
                Pelvedor.DWButton button = this.GetLoginProviderButton(provider, page);
                // Each lambda captures its own provider, so a click logs in with the provider
                // whose button was pressed.
                if (button != null) button.XJZ += async (sender, args) =>
                {
                    UU.JG result = await NMZ.LMZ.J.BZ(provider, this.ApplicationItem);
                    this.HandleLoginResult(result);
                };
            }
        }

        /// <summary>
        /// Custom templates must already contain a button named by a prefix plus the lowercased
        /// provider name, e.g. a provider named "MyProvider" maps to prefix + "myprovider"; when
        /// none exists, null is returned and that provider gets no handler.
        /// </summary>
        private Pelvedor.DWButton GetLoginProviderButton(Pelvedor.Services.ApplicationUserAccountLoginProvider provider, DWPage page)
        {
            VKZ.X(EUG.Z(56053), provider);
            if (this.usesCustomTemplate)
            {
                if (this.BaseLayoutTemplate.XZ<Pelvedor.DWButton>(EUG.Z(275013) + provider.Name.ToLowerInvariant()) is Pelvedor.DWButton existingButton)
                {
                    if (this.BaseLayoutTemplate.R<Pelvedor.Scripting.ControlProxy>(EUG.Z(275013) + provider.Name.ToLowerInvariant()) is Pelvedor.Scripting.ControlProxy proxy)
                        proxy.Visible = true;
                    return existingButton;
                }
                return null;
            }
            Pelvedor.DWButton createdButton = null;
            // The callback runs synchronously inside CreateLoginProviderButton, so createdButton
            // is set before it is returned.
            this.CreateLoginProviderButton(provider, page, button => createdButton = button);
            return createdButton;
        }

        /// <summary>
        /// Result values other than D, Z and G leave the screen unchanged, with no message.
        /// </summary>
        private void HandleLoginResult(UU.JG result)
        {
            switch (result)
            {
                case UU.JG.D:
                    this.CompleteLogin();
                    break;
                case UU.JG.Z:
                    this.BGD(AG.G[EUG.Z(218837)], AG.G[EUG.Z(218878)]);
                    break;
                case UU.JG.G:
                    this.BGD(AG.G[EUG.Z(218837)], AG.G[EUG.Z(218991)]);
                    break;
            }
        }

        /// <summary>
        /// Password is validated first; because of &amp;&amp;, a failed password check skips the
        /// username check.
        /// </summary>
        private async void OnLoginClicked(object sender, EventArgs args)
        {
            if (this.passwordInput.Validate() && this.usernameInput.Validate())
            {
                this.ShowActivityIndicator(this.BaseLayoutTemplate.XZ<DWPage>(EUG.Z(578180)));
                this.ShowBusyBox();
                Func<string, string, bool> loginHandler = this.SCD;
                if (loginHandler != null)
                {
                    // The custom handler runs synchronously; if it throws, the exception is logged
                    // and the user gets the same error and password reset as the default service
                    // case.
                    try
                    {
                        if (loginHandler(this.usernameInput.GetValue().aeo(), this.passwordInput.GetValue().aeo()))
                        {
                            this.CompleteLogin();
                        }
                        else
                        {
                            this.HideActivityIndicator();
                            this.HideBusyBox();
                            this.BGD(AG.G[EUG.Z(218837)], AG.G[EUG.Z(578197)], new string[] { AG.G[EUG.Z(283795)] });
                            this.passwordInput.Reset();
                        }
                    }
                    catch (Exception exception)
                    {
                        SG.XZ(EUG.Z(578284), exception);
                        this.HideActivityIndicator();
                        this.HideBusyBox();
                        this.BGD(AG.G[EUG.Z(218837)], AG.G[EUG.Z(578389)], new string[] { AG.G[EUG.Z(283795)] });
                        this.passwordInput.Reset();
                    }
                }
                else
                {
                    // D and C both set SkipScreenOnBackNavigation and complete the login; G opens
                    // a KQD item that carries HCD forward; V shows its own message but keeps the
                    // password; any other value shows the generic error and clears the password.
                    UU.JG result = await NMZ.LMZ.J.O(this.usernameInput.Value.aeo(), this.passwordInput.Value.aeo());
                    switch (result)
                    {
                        case UU.JG.D:
                            this.SkipScreenOnBackNavigation = true;
                            this.CompleteLogin();
                            break;
                        case UU.JG.G:
                            this.SkipScreenOnBackNavigation = true;
                            AppItem item = OHZ.X(this.ApplicationItem.PV(AG.G[EUG.Z(246854)], typeof(KQD), new KeyValuePair<string, string>[0]), EUG.Z(247239), (object)this.HCD);
                            this.DGD(item, true);
                            this.HideActivityIndicator();
                            this.HideBusyBox();
                            break;
                        case UU.JG.V:
                            this.HideActivityIndicator();
                            this.HideBusyBox();
                            this.BGD(AG.G[EUG.Z(218837)], AG.G[EUG.Z(348981)], new string[] { AG.G[EUG.Z(283795)] });
                            break;
                        case UU.JG.C:
                            this.SkipScreenOnBackNavigation = true;
                            this.CompleteLogin();
                            break;
                        default:
                            this.HideActivityIndicator();
                            this.HideBusyBox();
                            this.BGD(AG.G[EUG.Z(218837)], AG.G[EUG.Z(578389)], new string[] { AG.G[EUG.Z(283795)] });
                            this.passwordInput.Reset();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A completion callback takes precedence and returns at once, leaving the activity
        /// indicator and busy box as they are.
        /// </summary>
        private void CompleteLogin()
        {
            if (this.HCD != null)
            {
                WHZ.X(this.HCD);
                return;
            }
            try
            {
                // A missing argument becomes string.Empty, so the screen reloads only when the
                // argument equals EUG.Z(275169), ignoring case; otherwise it hides the indicators
                // and navigates on with Navigation.HZ.
                if (OHZ.X<string>(this.ApplicationItem, EUG.Z(275130), string.Empty).Equals(EUG.Z(275169), StringComparison.OrdinalIgnoreCase))
                {
                    this.ReloadApplication();
                }
                else
                {
                    this.HideActivityIndicator();
                    this.HideBusyBox();
                    Navigation.HZ(this.ApplicationItem);
                }
            }
            catch (Exception exception)
            {
                // Failures during completion are logged through Debug and do not reach the click
                // handler.
                Pelvedor.AndroidExtensions.Debug(exception, EUG.Z(275180), true, false);
            }
        }

        /// <summary>
        /// Calls Navigation.IZ first and then NMZ.LMZ.J.V with this controller.
        /// </summary>
        private void ReloadApplication()
        {
            Navigation.IZ();
            NMZ.LMZ.J.V(this);
        }

        /// <summary>
        /// The button is sized with AndroidExtensions.Ios(44) in both dimensions, gets the
        /// provider's IconUrl as an LRU-cached state drawable, is added to the page and then handed
        /// to onCreated.
        /// </summary>
        private void CreateLoginProviderButton(Pelvedor.Services.ApplicationUserAccountLoginProvider provider, DWPage page, Action<Pelvedor.DWButton> onCreated)
        {
            Pelvedor.DWButton button = new Pelvedor.DWButton(base.SID);
            button.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Pelvedor.AndroidExtensions.Ios(44), Pelvedor.AndroidExtensions.Ios(44));
            Pelvedor.AndroidExtensions.V<Pelvedor.DWButton>(button, 5);
            Pelvedor.DWStateListDrawable drawable = new Pelvedor.DWStateListDrawable();
            drawable.AddState(button, 0, provider.IconUrl, default(Android.Graphics.Color), default(Android.Graphics.Color), Pelvedor.CacheMode.Lru, default(Android.Graphics.Color));
            button.SID(drawable);
            page.AddView(button);
            onCreated(button);
        }

        /// <summary>
        /// Switches the item to PKD when the current user has a non-empty AccountId, an
        /// AuthorizationLevel above zero, and the EUG.Z(275239) flag is false; the factory sets
        /// that flag to true for items whose parent is not the root ApplicationWidget, so those
        /// keep the login screen.
        /// </summary>
        internal static void PreInitializeWidget(AppItem applicationItem)
        {
            if (NMZ.MitaDex.RZ.ApplicationUserInstance.AccountId != Guid.Empty)
            {
                if (NMZ.MitaDex.RZ.ApplicationUserInstance.AuthorizationLevel > 0)
                {
                    if (!applicationItem[EUG.Z(275239)].H())
                    {
                        applicationItem.ControllerType = typeof(PKD);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an existing child instead of adding a second one; IsAssignableFrom(typeof(TKD))
        /// matches a child whose controller type is TKD or any base type of it, such as
        /// DWController.
        /// </summary>
        internal static AppItem SID(AppItem parent, string title, string usernameLabelText, string usernamePlaceHolder, bool showRegisterButton, Func<string, string, bool> loginHandler, Action loginCompleteHandler = null, string identifier = null)
        {
            VKZ.X(EUG.Z(274389), parent);
            AppItem existing = parent.Children.FirstOrDefault(child => child.ControllerType.IsAssignableFrom(typeof(TKD)));
            if (existing != null)
            {
                // A null identifier leaves the existing item's identifier as it is; a different
                // one overwrites it.
                if (identifier != null)
                {
                    if (identifier != (string)existing.Arguments[EUG.Z(45095)])
                    {
                        OHZ.X(existing, EUG.Z(45095), (object)identifier);
                    }
                }
                return existing;
            }
            AppItem item = parent.CreateChild(title, typeof(TKD), new KeyValuePair<string, string>[0]);
            item = OHZ.Z(item, EUG.Z(274601), (object)showRegisterButton);
            item = OHZ.Z(item, EUG.Z(274663), (object)EHZ.X(usernameLabelText, AG.G[EUG.Z(274698)]));
            // True when the parent is not the root ApplicationWidget; PreInitializeWidget reads
            // this flag.
            item = OHZ.Z(item, EUG.Z(275239), (object)!ReferenceEquals(parent, NMZ.MitaDex.RZ.ApplicationWidget));
            item = OHZ.X(item, EUG.Z(45095), (object)identifier);
            item = OHZ.X(item, EUG.Z(274638), (object)loginHandler);
            item = OHZ.X(item, EUG.Z(247239), (object)loginCompleteHandler);
            // An empty placeholder is not stored, so MCD falls back to its AG.G default.
            if (!string.IsNullOrEmpty(usernamePlaceHolder))
            {
                OHZ.Z(item, EUG.Z(274725), (object)usernamePlaceHolder);
            }
            return item;
        }

        /// <summary>
        /// Returns the item itself when it is null or already matches TKD; otherwise it returns the
        /// first matching child, or null when there is none.
        /// </summary>
        internal static AppItem SID(AppItem item)
        {
            if (item is null || item.ControllerType.IsAssignableFrom(typeof(TKD)))
                return item;
            return item.Children.FirstOrDefault(child => child.ControllerType.IsAssignableFrom(typeof(TKD)));
        }

        private void ShowBusyBox()
        {
            // Gone, as used in HideBusyBox, also removes the box from the layout, while Visible
            // here shows it.
            if (this.BaseLayoutTemplate.XZ<DWBox>(EUG.Z(275078)) is DWBox box)
                box.Visibility = Android.Views.ViewStates.Visible;
        }

        private void HideBusyBox()
        {
            if (this.BaseLayoutTemplate.XZ<DWBox>(EUG.Z(275078)) is DWBox box)
                box.Visibility = Android.Views.ViewStates.Gone;
        }

        /// <summary>
        /// The result is passed to NMZ.LMZ.J.C together with a delegate that calls HDD.
        /// </summary>
        private void OnActivityResult(object sender, EventArgs args) => NMZ.LMZ.J.C(this, new Action(delegate
                                                                              {
                                                                                  this.HDD();
                                                                              }));

        /// <summary>
        /// Passes the content to the web view with false as the second argument.
        /// </summary>
        private void LoadWebViewContent(string content)
        {
            this.webView.SID(content, false);
        }

        private void InitializeLoginButton()
        {
            Pelvedor.DWButton button;
            // The click handler is attached only when the template contains this button.
            if ((button = this.BaseLayoutTemplate.XZ<Pelvedor.DWButton>(EUG.Z(99386))) != null)
            {
                this.loginButton = button;
                this.loginButton.XJZ += new EventHandler(this.OnLoginClicked);
            }
        }

        private void InitializeRegisterButton()
        {
            Pelvedor.DWButton button;
            if ((button = this.BaseLayoutTemplate.XZ<Pelvedor.DWButton>(EUG.Z(99403))) != null)
            {
                // Visibility comes from WCD; if the template has no matching proxy, the button
                // keeps its visibility but is still wired.
                if (this.BaseLayoutTemplate.R<Pelvedor.Scripting.ControlProxy>(EUG.Z(99403)) is Pelvedor.Scripting.ControlProxy proxy)
                    proxy.Visible = this.WCD;
                this.registerButton = button;
                this.registerButton.XJZ += new EventHandler(this.OnRegisterClicked);
            }
        }

        /// <summary>
        /// Opens an OKD child item as an animated, vertically covering modal without styling.
        /// </summary>
        private void OpenForgotPassword()
        {
            AppItem item = this.ApplicationItem.PV(AG.G[EUG.Z(275099)], typeof(OKD), new KeyValuePair<string, string>[0]);
            NMZ.LMZ.J.D(item, new Pelvedor.Services.ModalViewOptions
            {
                IsAnimated = true, IsStylingEnabled = false, ModalViewStyle = Pelvedor.Services.ModalViewStyle.CoverVertical
            });
        }

        private void OnForgotPasswordClicked(object sender, EventArgs args)
        {
            this.OpenForgotPassword();
        }

        private void OnRegisterClicked(object sender, EventArgs args)
        {
            // Prefills the RQD item with the typed username and password and carries ODD and HCD
            // into it, so the registration flow can reach the same completion callback.
            AppItem item = OHZ.X(OHZ.X(OHZ.X(OHZ.X(this.ApplicationItem.PV(AG.G[EUG.Z(184092)], typeof(RQD), new KeyValuePair<string, string>[0]), EUG.Z(247744), (object)this.usernameInput.GetValue().aeo()), EUG.Z(200117), (object)this.passwordInput.GetValue().aeo()), EUG.Z(45095), (object)this.ODD), EUG.Z(247239), (object)this.HCD);
            NMZ.LMZ.J.D(item, new Pelvedor.Services.ModalViewOptions
            {
                IsAnimated = true, IsStylingEnabled = false, ModalViewStyle = Pelvedor.Services.ModalViewStyle.CoverVertical
            });
        }

        private void InitializePasswordInput()
        {
            DWTextInputProxy input;
            if ((input = this.BaseLayoutTemplate.XZ<DWTextInputProxy>(EUG.Z(247704))) != null)
            {
                this.passwordInput = input;
                // Required input with data type UU.IV.X; Validate in OnLoginClicked enforces this
                // binding.
                this.passwordInput.ParameterBinding = new Pelvedor.DataModel.WSInputParameter
                {
                    DataTypeId = UU.IV.X, IsRequired = true, Name = EUG.Z(200117)
                };
            }
        }

        private void InitializeUsernameInput()
        {
            if (this.BaseLayoutTemplate.R<Pelvedor.Scripting.ControlProxy>(EUG.Z(275020)) is Pelvedor.Scripting.ControlProxy proxy)
            {
                // Label text and placeholder are applied only when the proxy has a DWLabel; the
                // placeholder also needs a TextFieldProxy.
                if (proxy.Label is DWLabel label)
                {
                    label.XCD = this.PCD;
                    if (proxy is Pelvedor.Scripting.TextFieldProxy textField)
                        textField.PlaceHolder = this.MCD;
                }
            }
            DWTextInputProxy input;
            if ((input = this.BaseLayoutTemplate.XZ<DWTextInputProxy>(EUG.Z(275020))) != null)
            {
                // The data type changes to UU.IV.H when the lowercased placeholder contains
                // EUG.Z(98530); otherwise it stays UU.IV.X.
                Guid dataType = UU.IV.X;
                if (!string.IsNullOrEmpty(this.MCD))
                {
                    if (this.MCD.ToLowerInvariant().Contains(EUG.Z(98530)))
                        dataType = UU.IV.H;
                }
                this.usernameInput = input;
                this.usernameInput.ParameterBinding = new Pelvedor.DataModel.WSInputParameter
                {
                    DataTypeId = dataType, IsRequired = true, Name = EUG.Z(34139)
                };
            }
        }

        private void InitializeForgotPasswordLabel()
        {
            DWLabel label;
            if ((label = this.BaseLayoutTemplate.XZ<DWLabel>(EUG.Z(275043))) != null)
            {
                // Underlines the label's whole text, from 0 to its length, and makes a click open
                // the OKD modal through OnForgotPasswordClicked.
                using (Android.Text.SpannableString text = new Android.Text.SpannableString(label.XCD))
                {
                    using (UnderlineSpan underline = new UnderlineSpan())
                    {
                        text.SetSpan(underline, 0, text.Length(), 0);
                        label.TextFormatted = text;
                    }
                }
                label.Click += this.OnForgotPasswordClicked;
            }
        }
    }
}
