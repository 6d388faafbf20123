/*
 * Manages the signed-in user of the current application: sign-up and verification, password and
 * external-provider login, log-off, password change and reset, profile update, account deletion
 * and authorization checks. Most operations take the current application from the application
 * service, call a remote usage service and decide the outcome from the "Status" column of a
 * returned "Result" table. State passes between calls through the per-application settings
 * service: sign-up and login store a verification code encrypted with CurrentUserCrypto, and
 * Verify loads it later. Successful steps either update the application's ApplicationUserInstance
 * in place or replace it. Popups block the calling thread on wait handles until the modal reports
 * completion or closes, and the Async variants run the synchronous methods through Task.Run.
 */
using MitaDex;
using System;
using System.Data;
using System.Collections.Generic;
using Pelvedor.IoC;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Linq;

namespace Pelvedor.Services
{
    /// <summary>
    /// Registered as a singleton, so a single provider list and a single CurrentApplicationChanged
    /// subscription serve every caller.
    /// </summary>
    [IoC.ServiceRegistration(typeof(IApplicationUserAccountService), RegistrationType.Singleton)]
    class ApplicationUserAccountService : IApplicationUserAccountService
    {
        /// <summary>
        /// Resolved from the service locator in the constructor rather than injected; every
        /// operation reads CurrentApplication from it at call time, so results follow whichever
        /// application is current.
        /// </summary>
        readonly IApplicationService applicationService;

        readonly IPelvedorUsageService pelvedorUsageService;

        readonly IPelvedorService pelvedorService;

        /// <summary>
        /// Replaced as a whole, never changed in place, so a reader that took the collection keeps
        /// a consistent snapshot even when the current application changes.
        /// </summary>
        ReadOnlyCollection<ApplicationUserAccountLoginProvider> supportedLoginProviders;

        /// <summary>
        /// Builds a new CoffeeEncryption on each access from a passphrase that embeds the current
        /// application's Id. A value saved while one application is current is loaded later with
        /// the passphrase of whichever application is current then.
        /// </summary>
        protected CoffeeEncryption CurrentUserCrypto 
        { 
            get 
            {
                ApplicationInfo application = this.applicationService.CurrentApplication;

                return new CoffeeEncryption ($"YOUR_ENCRYPTION_PASSPHRASE {application.Id}");
            } 
        }

        /// <summary>
        /// Holds the login providers configured for the current application, filtered to named
        /// entries; it is empty when the application is empty or its configuration is missing or
        /// invalid.
        /// </summary>
        public ReadOnlyCollection<ApplicationUserAccountLoginProvider> SupportedLoginProviders => this.supportedLoginProviders;

        private ApplicationUserAccountService()
        {
            
        }

        /// <summary>
        /// Wires up the application service before the first read, so later application switches
        /// refresh the provider list through the event handler. The initial read then fills the
        /// list for the application that is already current.
        /// </summary>
        public ApplicationUserAccountService (IPelvedorUsageService usageService, IPelvedorService pelvedorService)
            : this()
        {
            Arg.NotNull (nameof (usageService), usageService);
            Arg.NotNull (nameof (pelvedorService), pelvedorService);

            this.applicationService = ServiceLocator.Default.Resolve<IApplicationService>();
            // The handler uses the new application from the event arguments, not
            // CurrentApplication, so it reads the configuration of the application being switched
            // to.
            this.applicationService.CurrentApplicationChanged += (s, e) =>
            {
                this.ReadSupportedLoginProviders (application: e.NewApplication);
            };

            this.pelvedorUsageService = usageService;
            this.pelvedorService = pelvedorService;
            this.ReadSupportedLoginProviders (application: this.applicationService.CurrentApplication);
        }

        /// <summary>
        /// onError may be null. Its arguments are a code, a title and a message. This class passes
        /// the server status, -1 for exceptions or an expired code, 1 for exceptions in the older
        /// verification path, and -100 when no usable response arrived.
        /// </summary>
        private void CallErrorHandler(Action<int, string, string> onError, int statusCode, string title, string statusMessage)
        {
            onError?.Invoke (statusCode, title, statusMessage);
        }

        /// <summary>
        /// Resets the list to empty before anything else, so every early exit, null result or parse
        /// failure leaves an empty list rather than the previous application's providers.
        /// </summary>
        private void ReadSupportedLoginProviders (ApplicationInfo application)
        {
            this.supportedLoginProviders = new ReadOnlyCollection<ApplicationUserAccountLoginProvider>(new List<ApplicationUserAccountLoginProvider>());

            // A null application is treated as ApplicationInfo.Empty, and any application whose
            // DrawingNo matches the empty one (ignoring case) has no providers.
            if ((application ?? ApplicationInfo.Empty).DrawingNo.Equals (ApplicationInfo.Empty.DrawingNo, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // The "LoginProviders" widget value is a JSON array; nothing is read when the widget
            // or the value is null or empty.
            application.ApplicationWidget?["LoginProviders"].IfNotNullEmpty((string jsonString) => 
            {
                try
                {
                    var providerList = JsonConvert.DeserializeObject<List<ApplicationUserAccountLoginProvider>>(jsonString);

                    if(providerList != null)
                    {
                        // Entries without a Name are dropped. For example, an array of three
                        // providers where one has an empty name yields a list of two.
                        providerList = providerList.Where(provider => string.IsNullOrEmpty(provider.Name) == false).ToList();

                        this.supportedLoginProviders = new ReadOnlyCollection<ApplicationUserAccountLoginProvider>(providerList);
                    }
                }
                catch
                {
                    this.supportedLoginProviders = new ReadOnlyCollection<ApplicationUserAccountLoginProvider>(new List<ApplicationUserAccountLoginProvider>());
                }
            });
        }

        /// <summary>
        /// Appends a fixed suffix, encodes the text as UTF-8, hashes it with SHA-256 and returns
        /// the 32-byte digest as a 44-character Base64 string. The same password always gives the
        /// same string, and Login, SignUp and ChangePassword all send this form, so any change here
        /// has to apply to all of them at once.
        /// </summary>
        private string SecurePassword(string password)
        {
            var pw = password + "YOUR_PASSWORD_SALT";
            var bytes = System.Text.Encoding.UTF8.GetBytes(pw);
            return Convert.ToBase64String (new System.Security.Cryptography.SHA256Managed().ComputeHash(bytes));
        }

        /// <summary>
        /// Older registration without a password. The server registers the address and name, and a
        /// code is later confirmed by VerifyVersion10. It succeeds only when the "Result" table has
        /// exactly one row whose status is EmailSent or AlreadyRegisteredOnOtherDevice.
        /// </summary>
        private bool SignUpVersion10(string emailAddress, string fullName, Action<int, string, string> onError)
        {
            var application = this.applicationService.CurrentApplication;
            var settingService = ServiceLocator.Default.Resolve<IApplicationSettingsService>(application.Id);

            try
            {
                // Email and name are stored in plain settings before the server call, so they stay
                // saved even when registration fails; the verification step reads them back to
                // fill the user.
                settingService.SaveValue("UserEmailAddress", emailAddress);
                settingService.SaveValue("UserFullName", fullName);

                DataSet ds = this.pelvedorUsageService.RegisterUser(application.Id, emailAddress, fullName);
                if (ds != null && ds.Tables.Contains ("Result") == true && ds.Tables ["Result"].Rows.Count == 1)
                {
                    var row = ds.Tables ["Result"].Rows [0];

                    if(row != null)
                    {
                        switch((AuthenticationStatus)MitaDex.Global.DBInt(row["Status"]))
                        {
                            case AuthenticationStatus.EmailSent:
                            case AuthenticationStatus.AlreadyRegisteredOnOtherDevice:

                                // The returned VerificationCode is stored encrypted as
                                // "AuthenticationToken"; VerifyVersion10 loads it under that key
                                // and parses it as a Guid.
                                settingService.SaveValue("AuthenticationToken", row["VerificationCode"], null, this.CurrentUserCrypto);

                                return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Shows the generic login form modally and blocks the calling thread until login completes
        /// or the user closes the modal. It does nothing when no login item can be created.
        /// </summary>
        void ShowUserLoginControllerPopup (ApplicationInfo application, bool allowUserToCancelLogin, string loginContext = null)
        {
            var waitHandle  = new System.Threading.ManualResetEvent (initialState: false);

            var loginApplicationItem = Widgets.Login.UserLoginController.CreateLoginControllerApplicationItem (
                                                                parentApplicationItem: application.ApplicationWidget, 
                                                                caption: L.S ["Login"],
                                                                usernameLabelText: null, usernamePlaceHolder: null, loginHandler: null,
                                                                showRegistrationButton: application.IsUserRegistrationEnabled,
                                                                loginCompleteHandler: () => waitHandle.Set(),
                                                                loginContext: loginContext);

            if (loginApplicationItem != null)
            {
                var uiService = ServiceLocator.Default.Resolve<IUIService>();

                var modalOptions = new ModalViewOptions
                {
                    IsAnimated = true,
                    IsStylingEnabled = true,
                    ModalViewStyle = ModalViewStyle.CoverVertical,
                    HideCloseButton = !allowUserToCancelLogin,
                };

                // Tells the two ways the wait ends apart: after a completed login the modal is
                // still open and must be dismissed here, while after OnClose the modal is already
                // gone.
                bool shouldDismissController = true;

                modalOptions.OnClose += (sender, args) =>
                {
                    shouldDismissController = false;
                    waitHandle.Set();
                };

                object controllerInstance = null;
                UIManager.Execute (() =>
                {
                    controllerInstance = UIManager.CreateForm (loginApplicationItem);
                    uiService.ShowModalView (controllerInstance, modalOptions);
                });

                waitHandle.WaitOne();

                // The ManualResetEvent stays signalled after Set, so it must be reset before the
                // second wait; otherwise that wait would return at once instead of waiting for the
                // dismissal callback.
                waitHandle.Reset();

                if(shouldDismissController)
                {
                    UIManager.Execute(() => 
                    {
                        uiService.DismissModalViewWithCallback (controllerInstance, () => waitHandle.Set ());
                    });

                    waitHandle.WaitOne ();
                }
            }
        }

        /// <summary>
        /// Skips the generic form and goes straight to the external provider only when all three
        /// hold: user registration is disabled, exactly one provider is configured, and its name is
        /// not "pelvedor" (ignoring case). For example, a single "pelvedor" provider, or two
        /// providers, lead to the login form.
        /// </summary>
        private void ShowLoginPopup(ApplicationInfo application, bool allowUserToCancelLogin, string loginContext = null)
        {
            if (!this.applicationService.CurrentApplication.IsUserRegistrationEnabled && SupportedLoginProviders != null &&
                SupportedLoginProviders.Count == 1 && !string.Equals(SupportedLoginProviders.First().Name, "pelvedor", StringComparison.OrdinalIgnoreCase))
            {
                var socialLoginResult = this.LoginWithExternalProvider(SupportedLoginProviders.First(), application.ApplicationWidget.CreateChild(L.S["Login"], typeof(int)));
                // Only Failed and PendingVerification produce an alert; Success and Cancelled
                // return silently, and the caller rereads the user afterwards.
                if (socialLoginResult == Environment.LoginResult.Failed)
                {
                    AppData.Services.IUIService.ShowAlertMessage(L.S["Something went wrong"], L.S["We couldn't validate your credentials, please try again."], new[] { L.S["Ok"] }, null, false);
                }
                else if (socialLoginResult == Environment.LoginResult.PendingVerification)
                {
                    AppData.Services.IUIService.ShowAlertMessage(L.S["Something went wrong"], L.S["Your account has pending verification, please verify your account."], new[] { L.S["Ok"] }, null, false);
                }
            }
            else
            {
                this.ShowUserLoginControllerPopup(application, allowUserToCancelLogin, loginContext);
            }
        }

        /// <summary>
        /// Older verification that pairs the entered code with the "AuthenticationToken" saved by
        /// SignUpVersion10. A missing or unparseable token reports -1 with an expiry message. Any
        /// status other than RegistrationCompleted returns false without calling onError.
        /// </summary>
        private bool VerifyVersion10(string verificationCode, Action<int, string, string> onError)
        {
            var application = this.applicationService.CurrentApplication;
            var settingService = ServiceLocator.Default.Resolve<IApplicationSettingsService>(application.Id);

            var authenticationTokenString = settingService.LoadValue("AuthenticationToken", null, null, this.CurrentUserCrypto);

            var authenticationToken = authenticationTokenString.DBGuidNull();

            if(authenticationToken.HasValue)
            {
                try
                {
                    // Goes through AppData.MitaDex.UsageService rather than the injected usage
                    // service; it reads row 0 without checking the row count, so an empty table
                    // throws and lands in the catch below as code 1.
                    DataSet ds = AppData.MitaDex.UsageService.FinishRegisterUser(verificationCode: verificationCode, authorizationToken: authenticationToken.Value);
                    if (ds != null)
                    {
                        DataRow row = ds.Tables ["Result"].Rows [0];
                        if (row != null)
                        {
                            RegistrationStatus status = (RegistrationStatus)MitaDex.Global.DBInt(row ["Status"]);

                            switch (status)
                            {
                                case RegistrationStatus.RegistrationCompleted:

                                    settingService.SaveValue("UserDidAuthorize", true, null, this.CurrentUserCrypto);

                                    // Replaces the user instance rather than changing it, keeping
                                    // the token from application.ApplicationUser and taking the
                                    // authorization level from the server row. No AccountId is set
                                    // here, unlike in Verify.
                                    application.ApplicationUserInstance =  new Pelvedor.DataModel.ApplicationUser 
                                    {
                                        Id = MitaDex.Global.DBGuid(application.ApplicationUser),
                                        Token = application.ApplicationUser,
                                        EmailAddress = settingService.LoadValue ("UserEmailAddress", string.Empty).DBString(),
                                        FullName = settingService.LoadValue ("UserFullName", string.Empty).DBString(),
                                        AuthorizationLevel = MitaDex.Global.FirstField (row, "AuthorizationLevel").DBInt(),
                                        IsCMSUser = true
                                    };

                                    // Update is started but not awaited, so true is returned
                                    // before the save finishes.
                                    application.ApplicationUserInstance.Update().ConfigureAwait(false);

                                    return true;
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                     CallErrorHandler(onError, 1, string.Empty, ex.Message);

                    Log.Warning(ex);
                }
            }
            else
            {
                CallErrorHandler(onError, -1, string.Empty, "The confirmation code did expire.");
            }

            return false;
        }


        /// <summary>
        /// Requires a current application and a user with a non-empty AccountId; otherwise it
        /// returns Success false with no FailureReason. Both passwords are sent hashed by
        /// SecurePassword.
        /// </summary>
        public ApplicationUserAccountChangePasswordResult ChangePassword(string currentPassword, string newPassword)
        {
            Arg.NotNullOrWhiteSpace(nameof(currentPassword), currentPassword);
            Arg.NotNullOrWhiteSpace(nameof(newPassword), newPassword);

            var result = new ApplicationUserAccountChangePasswordResult
            {
                Success = false
            };

            var application = this.applicationService.CurrentApplication;
            if (application == null)
            {
                return result;
            }

            var user = application.ApplicationUserInstance;
            if(user.AccountId == Guid.Empty)
            {
                return result;
            }

            try
            {
                var ds = this.pelvedorUsageService.ChangePassword(application.Id, user.EmailAddress, SecurePassword(currentPassword), SecurePassword(newPassword));
                if(ds != null && ds.Tables.Contains("Result"))
                {
                    var table = ds.Tables["Result"];
                    if(table != null)
                    {
                        if(MitaDex.Global.FirstField(FieldTable: table, fields: "Status").DBInt() == 0)
                        {
                            // Blocks until the user record is saved, so a caller that sees Success
                            // true can rely on the stored user being up to date.
                            Task.WaitAll(user.Update());

                            result.Success = true;

                            return result;
                        }

                        // A non-zero status puts the server's "Message" into FailureReason, or the
                        // localized default text when that message is null or empty. Exceptions
                        // leave FailureReason unset.
                        result.FailureReason = MitaDex.Global.FirstField(FieldTable: table, fields: "Message").DBString().OrWhenNullOrEmpty(L.S["Something went wrong while changing your password."]);
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Warning(ex);
            }

            return result;
        }

        /// <summary>
        /// Opens the change-password view modally on a pool thread and waits for it to finish.
        /// Every path returns false, so the task's value does not report whether the password
        /// changed.
        /// </summary>
        public Task<bool> ChangePasswordAsync(string reason)
        {
            return Task.Run(() => 
            {
                var application = this.applicationService.CurrentApplication;
                if (application == null)
                {
                    return false;
                }

                if(application.ApplicationUserInstance.AccountId == Guid.Empty)
                {
                    return false;
                }

                // The view is looked up by name; a null result or Widget.MissingWidget means the
                // view is not available and nothing is shown.
                Type viewType = Widget.FindView("__UserRegistrationChangePassword");
                if (viewType != null && viewType != Widget.MissingWidget)
                {
                    var waitHandle = new System.Threading.ManualResetEvent (false);

                    // Finds the method whose PelvedorMethodAttribute has MethodName
                    // "CreateChangePasswordApplicationItem"; it is invoked with a null target, so
                    // it must be static.
                    MethodInfo method = DataManager.TypeFactory.GetMethodsDefiningAttributeWithConstraint<PelvedorMethodAttribute>(
                            type: viewType, 
                            bindingFlags: DataManager.AllFields,
                            constraint: attr => attr.MethodName == "CreateChangePasswordApplicationItem"
                        ).FirstOrDefault();

                    if (method != null)
                    {
                        try
                        {
                            // The argument order must match the target method: parent item,
                            // caption, reason, then two callbacks. Both callbacks release the same
                            // wait, so either outcome of the form ends the wait.
                            var changePasswordApplicationItem = method.Invoke(
                                null, 
                                new object[]
                                {
                                    this.applicationService.CurrentApplicationItem, 
                                    L.S ["Change password"],
                                    reason,
                                    new Action (() => waitHandle.Set ()),
                                    new Action (() => waitHandle.Set ())
                                }) as ApplicationItem;

                            if (changePasswordApplicationItem != null)
                            {
                                var modalOptions = new ModalViewOptions
                                {
                                    IsAnimated = true,
                                    IsStylingEnabled = true,
                                    ModalViewStyle = ModalViewStyle.CoverVertical,
                                    HideCloseButton = false,
                                };

                                modalOptions.OnClose += (sender, args) =>
                                {
                                    waitHandle.Set();
                                };

                                object controllerInstance = null;
                                UIManager.Execute (() =>
                                {
                                    controllerInstance = UIManager.CreateForm (changePasswordApplicationItem);
                                    AppData.Services.IUIService.ShowModalView (controllerInstance, modalOptions);
                                });

                                // The first wait ends on either callback or on OnClose; the reset
                                // lets the second wait block until the dismissal callback fires.
                                waitHandle.WaitOne();

                                waitHandle.Reset();

                                // Dismissal runs whether or not the modal was already closed by
                                // the user, unlike in ShowUserLoginControllerPopup.
                                UIManager.Execute(() => 
                                {
                                    AppData.Services.IUIService.DismissModalViewWithCallback (controllerInstance, () => waitHandle.Set ());
                                });

                                waitHandle.WaitOne ();
                            }
                        }
                        catch(Exception ex)
                        {
                            Log.Debug(ex);
                        }
                    }
                }

                return false;
            });
        }

        /// <summary>
        /// Returns true when the server answers with a "Result" table at all; the status in it is
        /// not inspected. It needs a current application and a user with a non-empty AccountId.
        /// </summary>
        public bool UpdateUserProfile(string name, string email, string phonenumber)
        {
            var application = this.applicationService.CurrentApplication;
            if (application == null)
            {
                return false;
            }

            var user = application.ApplicationUserInstance;
            if (user.AccountId == Guid.Empty)
            {
                return false;
            }

            var ds = pelvedorUsageService.UpdateUserInfo(application.Id, user.Id, user.AccountId, name, email, phonenumber);

            if(ds != null)
            {
                if (ds.Tables.Contains ("Result") == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Requests deletion through the Pelvedor service using only the AccountId. As in
        /// UpdateUserProfile, the presence of a "Result" table counts as success.
        /// </summary>
        public bool DeletePelvedorUserAccount()
        {
            var application = this.applicationService.CurrentApplication;
            if (application == null)
            {
                return false;
            }

            var user = application.ApplicationUserInstance;
            if (user.AccountId == Guid.Empty)
            {
                return false;
            }

            var ds = pelvedorService.RequestApplicationUserAccountDeletion(user.AccountId);

            if(ds != null)
            {
                if (ds.Tables.Contains ("Result") == true)
                {
                    return true;
                }
            }

            return false;
        }

        public Task<ApplicationUserAccountChangePasswordResult> ChangePasswordAsync(string currentPassword, string newPassword)
        {
            return Task.Run(() => 
            {
                return this.ChangePassword(currentPassword, newPassword);
            });
        }

        /// <summary>
        /// Checks the level without ever showing UI. Unauthorized is granted even with no
        /// application. Otherwise the user must exist and have an AccountId, and its level must be
        /// at least the enum's integer value; for example, level 2 against a required value of 3
        /// gives false.
        /// </summary>
        public bool HasRequiredAuthorizationLevel(Environment.AuthorizationLevel requiredAuthorizationLevel)
        {
            if(requiredAuthorizationLevel == Environment.AuthorizationLevel.Unauthorized)
            {
                return true;
            }

            var application = this.applicationService.CurrentApplication;

            if(application == null || (application != null && application.ApplicationUserInstance == null))
            {
                return false;
            }

            var user = application.ApplicationUserInstance;
            if(user.AccountId == Guid.Empty)
            {
                return false;
            }

            return user.AuthorizationLevel >= (int)requiredAuthorizationLevel;
        }

        /// <summary>
        /// Like HasRequiredAuthorizationLevel, but a user without an AccountId is shown a login
        /// popup first, which blocks the calling thread until the popup ends.
        /// </summary>
        public bool IsInRole(Environment.AuthorizationLevel requiredAuthorizationLevel, bool allowUserToCancelLogin = true, string loginContext = null)
        {
            if(requiredAuthorizationLevel == Environment.AuthorizationLevel.Unauthorized)
            {
                return true;
            }

            var application = this.applicationService.CurrentApplication;

            if(application == null || (application != null && application.ApplicationUserInstance == null))
            {
                return false;
            }

            var user = application.ApplicationUserInstance;

            // User has access if we are not in single app mode and he has a valid accountId and an authorizationLevel > 0...
            if(!RuntimeBase.Base.SingleAppMode && user.AccountId != Guid.Empty && user.AuthorizationLevel > 0)
            {
                return user.AuthorizationLevel >= (int)requiredAuthorizationLevel;
            }

            // This is reached also in single-app mode and when the level is 0; only a user with an
            // empty AccountId gets the popup.
            if(user.AccountId == Guid.Empty)
            {
                this.ShowLoginPopup(application, allowUserToCancelLogin, loginContext);

                // The instance is read again because login may replace ApplicationUserInstance
                // (Verify does) rather than only update it.
                user = application.ApplicationUserInstance;
            }

            // AccountId is checked again because the user may have cancelled the popup, leaving
            // the account empty.
            return user.AuthorizationLevel >= (int)requiredAuthorizationLevel && 
                   user.AccountId != Guid.Empty;
        }

        /// <summary>
        /// Unlike IsInRole, the login context defaults to "application" here instead of null.
        /// </summary>
        public Task<bool> IsInRoleAsync(Environment.AuthorizationLevel requiredAuthorizationLevel, bool allowUserToCancelLogin = true, string loginContext = "application")
        {
            return Task.Run(() => 
            {
                return this.IsInRole(requiredAuthorizationLevel, allowUserToCancelLogin, loginContext);
            });
        }

        /// <summary>
        /// Sends the hashed password and maps the first row's "Status" to a LoginResult. Success
        /// and PendingPasswordReset need an AccountId and a user instance; otherwise the result is
        /// Failed. Any other status, a missing table or any exception also gives Failed.
        /// </summary>
        public Environment.LoginResult Login(string emailAddress, string password)
        {
            Arg.NotNullOrWhiteSpace(nameof(emailAddress), emailAddress);
            Arg.NotNullOrWhiteSpace(nameof(password), password);

            var pelvedorApplication = this.applicationService.CurrentApplication;

            var settingService = ServiceLocator.Default.Resolve<IApplicationSettingsService>(pelvedorApplication.Id);

            try
            {
                var ds = this.pelvedorUsageService.Login(pelvedorApplication.Id, emailAddress, this.SecurePassword(password));

                if(ds != null)
                {
                    if(ds.Tables.Contains("Result"))
                    {
                        var result = ds.Tables["Result"];

                        var loginResult = (Environment.LoginResult)MitaDex.Global.DBInt(result.Rows[0]["Status"]);
                        if(loginResult == Environment.LoginResult.Success || loginResult == Environment.LoginResult.PendingPasswordReset)
                        {
                            var accountId = result.Rows[0]["AccountId"].DBGuidNull();
                            if(accountId != null)
                            {
                                // The user updated here comes from AppData.MitaDex.DreamApp, not
                                // from the application read above.
                                var user = AppData.MitaDex.DreamApp.ApplicationUserInstance;
                                if(user != null)
                                {
                                    user.AccountId = accountId.Value;
                                    user.IsCMSUser = true;

                                    // Blocks until the update is saved, then returns the server's
                                    // own result, so PendingPasswordReset reaches the caller
                                    // unchanged.
                                    Task.WaitAll(user.Update());

                                    return loginResult;
                                }
                            }

                            return Environment.LoginResult.Failed;
                        }
                        else if(loginResult == Environment.LoginResult.PendingVerification)
                        {
                            var verificationAuthorizationCode = result.Rows[0]["VerificationAuthorizationCode"].DBGuidNull();

                            if(verificationAuthorizationCode != null)
                            {
                                // The code is stored encrypted under the key Verify loads, so the
                                // user can finish verification after this login attempt.
                                settingService.SaveValue("VerificationAuthorizationCode", verificationAuthorizationCode.Value, null, this.CurrentUserCrypto);
                            }

                            return Environment.LoginResult.PendingVerification;
                        }
                        else if(loginResult == Environment.LoginResult.UserIsBlocked)
                        {
                            return Environment.LoginResult.UserIsBlocked;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Warning(ex);
            }

            return Environment.LoginResult.Failed;
        }

        public Task<Environment.LoginResult> LoginAsync(string emailAddress, string password)
        {
            return Task.Run(() => 
            {
                return this.Login(emailAddress, password);
            });
        }

        /// <summary>
        /// Counts any non-null dataset from the usage service as Success and clears no local user
        /// or settings state. A missing application gives Failed.
        /// </summary>
        public Environment.LoginResult LogOff()
        {
            DataSet ds = null;
            var application = this.applicationService.CurrentApplication;

            if(application != null)
            {
                ds = this.pelvedorUsageService.LogOff(application.Id);
            }

            if(ds != null)
            {
                return Environment.LoginResult.Success;
            }

            return Environment.LoginResult.Failed;
        }

        public Task<Environment.LoginResult> LogOffAsync()
        {
            return Task.Run(() => 
            {
                return this.LogOff();
            });
        }

        /// <summary>
        /// True only when the "Result" table's first "Status" is 0. A missing application, a
        /// missing table or an exception all give false.
        /// </summary>
        public bool ResetPassword(string emailAddress)
        {
            Arg.NotNullOrWhiteSpace(nameof(emailAddress), emailAddress);

            try
            {
                var application = this.applicationService.CurrentApplication;
                if (application == null)
                {
                    return false;
                }

                var ds = this.pelvedorUsageService.ResetPassword(application.Id, emailAddress);
                if (ds != null && ds.Tables.Contains ("Result"))
                {
                    DataTable table = ds.Tables ["Result"];
                    if (table != null)
                    {
                        if (MitaDex.Global.FirstField (FieldTable: table, fields: "Status").DBInt () == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warning (ex);
            }

            return false;
        }

        public Task<bool> ResetPasswordAsync(string emailAddress)
        {
            return Task.Run(() => 
            {
                return this.ResetPassword(emailAddress);
            });
        }

        /// <summary>
        /// An empty password selects the older path before any argument check, so that path accepts
        /// values the checks below would reject.
        /// </summary>
        public bool SignUp(string emailAddress, string password, string fullName, string phoneNumber, Action<int, string, string> onError)
        {
            if(string.IsNullOrEmpty(password))
            {
                Log.Debug("Signup using old registration method...");

                return this.SignUpVersion10(emailAddress, fullName, onError);
            }

            Arg.NotNullOrWhiteSpace(nameof(emailAddress), emailAddress);
            Arg.NotNullOrWhiteSpace(nameof(password), password);
            Arg.NotNullOrWhiteSpace(nameof(fullName), fullName);

            var application = this.applicationService.CurrentApplication;
            var settingService = Pelvedor.IoC.ServiceLocator.Default.Resolve<IApplicationSettingsService>(application.Id);

            // The plain password is replaced by its hash before any use; only the hash reaches the
            // server.
            password = this.SecurePassword(password);

            try
            {
                settingService.SaveValue("UserEmailAddress", emailAddress);
                settingService.SaveValue("UserFullName", fullName);

                var ds = this.pelvedorUsageService.RegisterUser(application.Id, emailAddress, password, fullName, phoneNumber);
                if(ds != null)
                {
                    if (ds.Tables.Contains ("Result"))
                    {
                        // Row 0 is read without a count check; an empty table throws and is
                        // reported through the catch as -1.
                        var row = ds.Tables ["Result"].Rows[0];
                        var status = Global.DBInt (row ["Status"]);
                        if(status == 0)
                        {
                            var accountId = MitaDex.Global.DBGuid(row ["AccountId"]);
                            var verification = Global.DBGuid (row ["VerificationAuthorizationCode"]);

                            // Both Guids are stored encrypted; Verify loads
                            // "VerificationAuthorizationCode" to confirm the account. The user
                            // instance is not changed here, so the user counts as logged out until
                            // verification completes.
                            settingService.SaveValue("AccountId", accountId, null, this.CurrentUserCrypto);
                            settingService.SaveValue("VerificationAuthorizationCode", verification, null, this.CurrentUserCrypto);

                            return true;
                        }
                        else
                        {
                            this.CallErrorHandler(onError, status, string.Empty, Global.DBString (row ["Message"]));

                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error (ex);

                this.CallErrorHandler(onError, -1, string.Empty, ex.Message);

                return false;
            }

            // Reached when the dataset is null or has no "Result" table, which is treated as being
            // offline or a server problem and reported as -100.
            this.CallErrorHandler(onError, -100, L.S["Something went wrong"], L.S["Maybe you are offline or we are having some technical issues..."]);

            return false;
        }

        public Task<bool> SignUpAsync(string emailAddress, string password, string fullName, string phoneNumber, Action<int, string, string> onError)
        {
            return Task.Run(() => 
            {
                return this.SignUp(emailAddress, password, fullName, phoneNumber, onError);
            });
        }

        /// <summary>
        /// The argument name is passed as the literal "verificationCode" because the parameter name
        /// differs.
        /// </summary>
        public bool Verify(string verifiationCode, Action<int, string, string> onError)
        {
            Arg.NotNullOrEmpty("verificationCode", verifiationCode);

            var application = this.applicationService.CurrentApplication;
            var applicationSettingsService = ServiceLocator.Default.Resolve<IApplicationSettingsService>(application.Id);

            try
            {
                // Despite its name, this holds the stored verification authorization code written
                // by SignUp or by Login on PendingVerification. When it is absent or Guid.Empty,
                // verification falls back to the older token path.
                var accountId = applicationSettingsService.LoadValue("VerificationAuthorizationCode", null, null, this.CurrentUserCrypto).DBGuidNull();
                if (accountId != null && accountId.Value != Guid.Empty)
                {
                    DataSet dataSet = this.pelvedorUsageService.VerifyAccount(application.Id, verifiationCode, accountId.Value);

                    if(dataSet != null)
                    {
                        if (dataSet.Tables.Contains ("Result"))
                        {
                            var row = dataSet.Tables ["Result"].Rows[0];
                            var status = Global.DBInt (row ["Status"]);

                            if (status == 0)
                            {
                                applicationSettingsService.SaveValue("UserDidAuthorize", true, null, this.CurrentUserCrypto);

                                // Replaces the user with one built from the saved email and name
                                // and from the server row's AuthorizationLevel and AccountId.
                                // Callers such as IsInRole therefore reread
                                // ApplicationUserInstance instead of holding the old object.
                                application.ApplicationUserInstance =  new Pelvedor.DataModel.ApplicationUser 
                                {
                                    Id = MitaDex.Global.DBGuid(application.ApplicationUser),
                                    Token = application.ApplicationUser,
                                    EmailAddress = applicationSettingsService.LoadValue ("UserEmailAddress", string.Empty).DBString(),
                                    FullName = applicationSettingsService.LoadValue ("UserFullName", string.Empty).DBString(),
                                    AuthorizationLevel = MitaDex.Global.FirstField (row, "AuthorizationLevel").DBInt(),
                                    AccountId =  MitaDex.Global.FirstField (row, "AccountId").DBGuid(),
                                    IsCMSUser = true
                                };

                                // Started without awaiting, so true is returned before the save
                                // completes.
                                application.ApplicationUserInstance.Update().ConfigureAwait(false);

                                return true;
                            }
                            else
                            {
                                this.CallErrorHandler(onError, status, string.Empty, Global.DBString (row ["Message"]));
                            }
                        }
                    }
                }
                else
                {
                    return this.VerifyVersion10(verifiationCode, onError);
                }
            }
            catch(Exception ex)
            {
                this.CallErrorHandler(onError, -1, string.Empty, ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Adds its own catch around Verify, so anything Verify lets escape, such as a failure
        /// outside its try block, is logged and turned into false.
        /// </summary>
        public Task<bool> VerifyAsync(string verificationCode, Action<int, string, string> onError)
        {
            return Task.Run(() => 
            {
                try
                {
                    return this.Verify(verificationCode, onError);
                }
                catch(Exception ex)
                {
                    Log.Error(ex);
                }

                return false;
            });
        }

        /// <summary>
        /// Shows the external login view modally and blocks until the provider callback or the
        /// modal's OnClose signals the event. The view type or its factory method missing gives
        /// Cancelled. An empty account id from the provider gives Failed. A completed sign-in gives
        /// Success, and closing the modal otherwise gives Cancelled.
        /// </summary>
        public Environment.LoginResult LoginWithExternalProvider(ApplicationUserAccountLoginProvider provider, ApplicationItem requestingApplicationItem)
        {
            Arg.NotNull(nameof(provider), provider);
            Arg.NotNull(nameof(requestingApplicationItem), requestingApplicationItem);

            // The result starts as Failed and is changed only by the callback or by OnClose; the
            // first Set releases the single WaitOne below.
            var waitHandle = new System.Threading.AutoResetEvent(false);
            var loginResult = Environment.LoginResult.Failed;

            Type loginControllerType = DataManager.FindSollevanType(new Guid("196555D7-6528-4419-AF64-DD7F9670EC90"));
            if (loginControllerType == null)
            {
                Log.Debug("Could not find the OAuthLoginController");
                return Environment.LoginResult.Cancelled;
            }

            // Only static methods are searched, and the method name is matched ignoring case,
            // unlike the change-password lookup.
            var createSocialLoginApplicationItemMethod = DataManager.TypeFactory.GetMethodsDefiningAttributeWithConstraint<PelvedorMethodAttribute>(
                    loginControllerType,
                    BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic,
                    attribute => string.Equals(attribute.MethodName, "CreateSocialLoginApplicationItem", StringComparison.OrdinalIgnoreCase)
                ).FirstOrDefault();
            if (createSocialLoginApplicationItemMethod == null)
            {
                return Environment.LoginResult.Cancelled;
            }

            // An async lambda passed as an Action is not awaited by whoever invokes it, so
            // completion reaches this method only through the wait handle.
            var socialLoginResultCallback = new Action<object, Guid, Dictionary<string, string>>(async (socialLoginController, applicationUserAccountId, tokens) => 
            {
                if (applicationUserAccountId == Guid.Empty)
                {
                    loginResult = Environment.LoginResult.Failed;

                    waitHandle.Set();

                    return;
                }

                var applicationUser = AppData.MitaDex.DreamApp.ApplicationUserInstance;

                // A provider login marks the user as not a CMS user and keeps the provider and its
                // tokens; the user is saved to settings before Update is awaited.
                if(applicationUser != null)
                {
                    applicationUser.AccountId = applicationUserAccountId;
                    applicationUser.Tokens = tokens;
                    applicationUser.IsCMSUser = false;
                    applicationUser.Provider = provider;

                    AppData.Services.IApplicationSettingsService.SaveApplicationUser (applicationUser);

                    await applicationUser.Update();
                }

                // Decided before the modal closes, so that its OnClose (raised by this dismissal, on the main thread)
                // does not take the sign-in for a cancel.
                loginResult = Environment.LoginResult.Success;

                AppData.Services.IUIService.DismissModalViewWithCallback(socialLoginController, () => 
                {
                    waitHandle.Set();
                });
            });

            // The factory receives the requesting item, the provider name and the callback in this
            // order; a null or non-ApplicationItem result gives Cancelled.
            var socialLoginApplicationItem = createSocialLoginApplicationItemMethod.Invoke(null, new Object[] { requestingApplicationItem, provider.Name, socialLoginResultCallback }) as ApplicationItem;
            if(socialLoginApplicationItem == null)
            {
                return Environment.LoginResult.Cancelled;
            }

            var modalOptions = new ModalViewOptions
            {
                IsAnimated = true,
                IsStylingEnabled = true,
                ModalViewStyle = ModalViewStyle.CoverVertical,
                OnClose = (s, e) =>
                {
                    // Keeps a Success already set by the callback, so only a close without a
                    // completed sign-in becomes Cancelled.
                    if (loginResult != Environment.LoginResult.Success)
                        loginResult = Environment.LoginResult.Cancelled;

                    waitHandle.Set();
                },
            };

            // Only the display is handed to UIManager.Execute; the wait stays on the calling
            // thread, which the Async variant moves to the thread pool.
            UIManager.Execute(() =>
            {
                AppData.Services.IUIService.ShowModalView(socialLoginApplicationItem, modalOptions);
            });

            waitHandle.WaitOne();

            return loginResult;
        }

        public Task<Environment.LoginResult> LoginWithExternalProviderAsync(ApplicationUserAccountLoginProvider provider, ApplicationItem requestingApplicationItem)
        {
            return Task.Run(() => 
            {
                return this.LoginWithExternalProvider(provider, requestingApplicationItem);
            });
        }
    }
}
