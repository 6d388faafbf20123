/*
 * Tracks the account state of whichever application is current and handles its logins,
 * registrations, password changes, profile updates and authorization checks. Each operation reads
 * the current application, calls the data layer, shell or session, and checks the status column of
 * the returned result set. It then writes outcomes into that application's cache under the
 * BusinessKey scope. Registration runs in steps: TryRequestAccount or PerformLogin caches an owner
 * account id, then UpdateRegistrationStatus either checks that id or falls back to the account id
 * cached by the passwordless path. Several methods block their thread on a wait handle while a
 * modal page runs through UiDispatcher, and the Async wrappers move each call onto a pool thread
 * with Task.Run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;

using Newtonsoft.Json;

namespace Pelvedor {
	/// <summary>
	/// Bound as the singleton implementation of AccountManager, so every caller that resolves it
	/// shares the provider list and the change subscription below.
	/// </summary>
	[Bind (typeof (AccountManager), RegistrationType.Singleton, null)]
    sealed class AccountManagerImplementation : AccountManager
    {
		readonly IApplicationService _applicationService;
		readonly IApplicationData _applicationData;

		/// <summary>
		/// Always replaced whole and never changed in place. It is reset to an empty list on every
		/// application change, then swapped for the parsed list when the provider request answers,
		/// so readers may see an empty list in between.
		/// </summary>
		ReadOnlyCollection<ApplicationUserAccountLoginProvider> _loginProviders;

        private AccountManagerImplementation()
        {
        }
        
		/// <summary>
		/// The application service is resolved from the object factory rather than injected, and
		/// the data object is only checked by a debug assertion.
		/// </summary>
		public AccountManagerImplementation (IApplicationData applicationData) : this ()
		{
            PDebug.Assert(applicationData != null);

            this._applicationService = ObjectFactory.Current.GetInstance<IApplicationService>();
            // Subscribing before the direct call below means a later application change is also
            // handled; the direct call covers the application that was already current.
            this._applicationService.OnCurrentApplicationChanged += this._ApplicationService_CurrentApplicationChanged;

			this._applicationData = applicationData;

            // Loads providers for the application current at construction, since no change event
            // has been raised for it yet.
            this._ApplicationService_OnCurrentApplicationChanged(this._applicationService.CurrentApplication);
        }

        /// <summary>
        /// Storage scope of the current application.
        /// </summary>
        protected StorageScope BusinessKey
		{
			// Builds a new scope on every read by appending the current application's Id to a
			// fixed prefix, so values cached under it are kept apart per application. For example,
			// Id 42 gives the prefix followed by "42". There must be a current application,
			// because app.Id is read without a check.
			get
			{
				var app = this._applicationService.CurrentApplication;

				return new StorageScope(string.Format("3D04D054-CE8F-44E3-8D94-B6B5A21A9F4F{0}", app.Id));
			}
		}

		public ReadOnlyCollection<ApplicationUserAccountLoginProvider> LoginProviders
		{
			get
			{
				return this._loginProviders;
			}
		}

        /// <summary>
        /// Lets every failure path pass a null callback. The callback receives a status code, an
        /// explanation and a resolution, in that order.
        /// </summary>
        private void _InformUser(Action<int, string, string> failure, int status, string explanation, string resolution)
        {
            if (failure != null)
            {
                failure(status, explanation, resolution);
            }
        }

        /// <summary>
        /// Runs on every application change and at construction, and fetches the login providers
        /// for the new application asynchronously.
        /// </summary>
        private void _ApplicationService_OnCurrentApplicationChanged(ApplicationInfo application)
        {
			// Clears first, so a list from the previous application never survives an early
			// return.
			this._loginProviders = new ReadOnlyCollection<ApplicationUserAccountLoginProvider> (new List<ApplicationUserAccountLoginProvider> ());

			ApplicationInfo app = application;

			// A null application is treated as Empty. Empty's DrawingNo always matches itself, so
			// the check below returns and leaves the list empty.
			if (application == null) {
				app = ApplicationInfo.Empty;
			}

			if (app.DrawingNo.Equals (ApplicationInfo.Empty.DrawingNo, StringComparison.OrdinalIgnoreCase)) {
				return;
			}

            // The parameter is non-null here: a null one was replaced by Empty, and that case
            // already returned above.
            var uaet = application.ApplicationWidget[AccountManagerProvider.User_Account_Engine_Token];
            // The reply arrives later on a callback. Until then LoginProviders stays empty.
            XConnect.BeginSend (uaet, new Action<string>(this._ApplicationService_ProcessLoginProviders));
        }

        /// <summary>
        /// Appends a fixed suffix, UTF-8 encodes the text, hashes it with SHA-256 and
        /// Base64-encodes the 32-byte digest into a 44-character string. The same input always
        /// gives the same output, so the login and change-password requests send comparable values.
        /// </summary>
        private string _CalculateHash(string input)
		{
			var inputBytes = System.Text.Encoding.UTF8.GetBytes(input + "<PASSWORD-HASH-SALT>");
			var managedSha256	= new System.Security.Cryptography.SHA256Managed();

			return Convert.ToBase64String(managedSha256.ComputeHash(inputBytes));
		}

		/// <summary>
		/// Handles the passwordless request path used by TryRequestAccount. It returns true only
		/// for an EmailSent or AlreadyRegisteredOnOtherDevice status in a single-row result.
		/// Exceptions are logged, and the failure callback is never invoked here.
		/// </summary>
		bool _PerformLogin(string emailAddress, string name, Action<int,string,string> failure)
		{
			ApplicationInfo app = this._applicationService.CurrentApplication;
            CacheService cache = ObjectFactory.Current.GetInstance<CacheService>(app.Id);

			try {
                // The email and name are cached before the request, so they persist even when the
                // request fails.
                cache.SetValue (AppSettings.UserEmailAddress, emailAddress);
                cache.SetValue (AppSettings.UserFullName, name);

                var ds = this._applicationData.RequestAccount(app.Id, emailAddress, name);

				if (ds != null) {
					if (ds.Tables.Contains(MJ.RESULT_SET)) {
						// A result set with zero rows or more than one row falls through to false.
						if (ds.Tables[MJ.RESULT_SET].Rows.Count == 1) {
							DataRow row = ds.Tables[MJ.RESULT_SET].Rows[0];

							if (row != null) {
								// Enum.ToObject accepts integers with no defined member; such
								// values match no case and end in false, as MissingApplicationUser
								// does.
								switch ((AuthenticationStatus) Enum.ToObject (typeof (AuthenticationStatus), row[MJ.RESULT_STATUS].ToInt32 ())) {
									case AuthenticationStatus.MissingApplicationUser:
									break;

									case AuthenticationStatus.EmailSent:
									case AuthenticationStatus.AlreadyRegisteredOnOtherDevice:
			                        // Stores the user id as CollectedAccountId under this
			                        // application's scope; _QuickCollectAccountInformation later
			                        // depends on it.
			                        cache.SetValue (AppSettings.CollectedAccountId, row[MJ.USER_ID], null, this.BusinessKey);
			                        return true;
								}
							}
						}
					}
				}
			} catch (Exception x) {
				PLog.Error (x);
			}

			return false;
		}

		/// <summary>
		/// Shows the collect-account page modally and blocks the calling thread until the page
		/// completes or is closed. The widget's completion callback and the modal's OnClose both
		/// set the same event, and the signal flag records which of them did.
		/// </summary>
		void _ShowCollectAccountInformationScreen(ApplicationInfo app, bool canClose, string token = null)
		{
			ManualResetEvent manualResetEvent = new ManualResetEvent (false);
			Widget collectAccountInformation = 
				XForms.AddElement 
				(
				app.ApplicationWidget, 
				AppStrings.Collect, 
				null, 
				null,
				app.IsUserRegistrationEnabled,
				null, 
				() => 
				{
					manualResetEvent.Set ();
				},
				token
				);
            
            // If no widget was built, nothing is shown and the method returns without waiting.
            if (collectAccountInformation != null) {
                AppShell xf = ObjectFactory.Current.GetInstance<AppShell> ();

                // Stays true when the widget's own callback sets the event. OnClose clears it,
                // because a page the user closed is already gone and must not be popped again.
                bool signal = true;

                ModalViewOptions modalViewOptions = new ModalViewOptions () {
                    IsAnimated = true,
                    IsStylingEnabled = true,
                    ModalViewStyle = ModalViewStyle.CoverVertical,
                    HideCloseButton = !canClose,
                    OnClose = (object sender, System.EventArgs e) => { signal = false; manualResetEvent.Set (); }
                };

                object pageResponse = null;

                UiDispatcher.Invoke (() => {
                    pageResponse = UiDispatcher.CreatePage(collectAccountInformation);
                    xf.PushModal (pageResponse, modalViewOptions);
                });

                var waiting = manualResetEvent.WaitOne ();
                // The event must be reset here. Otherwise the second WaitOne would return at once
                // instead of waiting for the pop to finish.
                manualResetEvent.Reset ();

                // Only a page finished by the widget is popped here. The method waits again for
                // the pop's completion callback, so it returns only after the page is gone.
                if (signal) {
                    UiDispatcher.Invoke (() => {
                        xf.PopModal (pageResponse, () => { manualResetEvent.Set (); });
                    });

                    bool waiting2 = manualResetEvent.WaitOne ();
                }
            }
		}

		/// <summary>
		/// Decides between a direct social registration and the general collect screen. The social
		/// flow runs only when user registration is disabled, exactly one provider is known and its
		/// name is not "AF" (compared case-insensitively). Every other case shows the collect
		/// screen.
		/// </summary>
		void _LaunchSocialAccountCollectionProcessIfNeeded(ApplicationInfo app, bool canClose, string token=null)
		{
			// This reads the shell's current application, not the app parameter.
			if (!(AppHost.Shell.CurrentApplication.IsUserRegistrationEnabled)) {
				if (this.LoginProviders != null) {
					if (this.LoginProviders.Count == 1) {
						if (!string.Equals (this.LoginProviders.First ().Name, "AF", StringComparison.OrdinalIgnoreCase)) {
							var registrationResult = this.PerformSocialAccountRegistration (this.LoginProviders.First (), app.ApplicationWidget.FindElement (AppStrings.Collect, typeof(int)));
							if (registrationResult == MJ.SessionStatus.Failed) {
                                AppHost.Shell.ShowAlert (AppStrings.Operation_Not_Possible, AppStrings.User_Cancelled_Registration, new string[] { AppStrings.OK }, null, false);
							}
							else if (registrationResult == MJ.SessionStatus.AlreadyRegisteredOnOtherDevice) {
                                AppHost.Shell.ShowAlert (AppStrings.Operation_Not_Possible, AppStrings.New_Registration_Is_Not_Allowed, new string[] { AppStrings.OK }, null, false);
							}
							// The social path returns here whatever its outcome, so the collect
							// screen is never shown after it.
							return;
						}
					}
				}
			}

			// canClose decides whether the modal shows a close button.
			this._ShowCollectAccountInformationScreen (app, canClose, token);
		}

        /// <summary>
        /// Finishes a passwordless registration, using the CollectedAccountId cached by
        /// _PerformLogin. With no cached id, the callback gets -1 and the Has_To_Log_In_Again
        /// resolution. Statuses other than RegistrationCompleted return false without invoking the
        /// callback.
        /// </summary>
        bool _QuickCollectAccountInformation(string deviceId, Action<int, string, string> failure)
        {
            ApplicationInfo app = this._applicationService.CurrentApplication;
            CacheService cache = ObjectFactory.Current.GetInstance<CacheService>(app.Id);

            // Looked up under BusinessKey, the same scope _PerformLogin wrote it to.
            Guid? accountId = cache.GetValue (AppSettings.CollectedAccountId, null, null, this.BusinessKey).ToNullableGuid ();
            
            if (accountId.HasValue) {
                try {
                    var ds = AppHost.Session.CollectAccountInformation (deviceId, accountId.Value);
                    if (ds != null) {
                        // Only the first row is read. An empty table throws, and the catch below
                        // reports that through the callback.
                        DataRow row = ds.Tables[MJ.RESULT_SET].Rows [0];
                        if (row != null) {
                            RegistrationStatus status = (RegistrationStatus)Enum.ToObject(typeof(RegistrationStatus), row[MJ.RESULT_STATUS].ToInt32 ());
                            
                            switch (status) {
                            case RegistrationStatus.RegistrationCompleted:
                                cache.SetValue(AppSettings.RegistrationStatus, true, null, this.BusinessKey);

                                app.ApplicationUserInstance = 
                                    new ApplicationUser () {
                                        Id = app.ApplicationUser.ToGuid (),
                                        Token = app.ApplicationUser,
                                        EmailAddress = cache.GetValue(AppSettings.UserEmailAddress, string.Empty).ToStringValue(),
                                        FullName = cache.GetValue(AppSettings.UserFullName, string.Empty).ToStringValue(),
                                        AuthorizationLevel = row.ValueAt(MJ.AUTHORIZATION_LEVEL).ToInt32(),
                                        AccountId = row.ValueAt(MJ.USER_ACCOUNT_ID).ToGuid ()
                                    };
                                
                                // Synchronization is started but not awaited, so true is returned
                                // before it finishes.
                                var synchronization = app.ApplicationUserInstance.SynchronizeAsync ().ConfigureAwait (false);

                                return true;
                            
                            case RegistrationStatus.InvalidOperation:
                            default:
                                return false;
                            }
                        }
                    }
                } catch (Exception x) {
                    // An exception reaches the callback with status 1 and its message as the
                    // resolution.
                    this._InformUser (failure, 1, string.Empty, x.Message);
                    PLog.Warning (x);
                }
            }
            else {
                this._InformUser(failure, -1, string.Empty, AppStrings.Has_To_Log_In_Again);
            }

            return false;
        }

        /// <summary>
        /// Adapts the event's signature to the handler that takes the new ApplicationInfo.
        /// </summary>
        private void _ApplicationService_CurrentApplicationChanged(object sender, ApplicationChangedEventArgs e)
        {
            this._ApplicationService_OnCurrentApplicationChanged(e.NewApplication);
        }

        /// <summary>
        /// Parses the provider reply into the list read by LoginProviders and
        /// _LaunchSocialAccountCollectionProcessIfNeeded.
        /// </summary>
        private void _ApplicationService_ProcessLoginProviders(string json)
        {
            try {
                var providers = JsonConvert.DeserializeObject<List<ApplicationUserAccountLoginProvider>>(json);

                if (providers != null) {
                    // Providers with a null or empty Name are dropped. For example, entries named
                    // "X" and "" leave one provider.
                    providers = providers.Where(provider => !string.IsNullOrEmpty(provider.Name)).ToList();
                    this._loginProviders = new ReadOnlyCollection<ApplicationUserAccountLoginProvider>(providers);
                }
            } catch {
                // Any parse error leaves an empty list. A JSON null keeps the empty list set when
                // the application changed.
                this._loginProviders = new ReadOnlyCollection<ApplicationUserAccountLoginProvider>(new List<ApplicationUserAccountLoginProvider>());
            }
        }

        #region IN USE

        /// <summary>
        /// Returns a response whose Success is false unless the server reports status 0. There must
        /// be a current application whose user has a non-empty account id.
        /// </summary>
        public SessionResponse ChangePassword(string currentPassword, string newPassword)
        {
            PDebug.Assert(currentPassword != null);
            PDebug.Assert(newPassword != null);

            var result = new SessionResponse ();
            result.Success = false;

			ApplicationInfo app = AppHost.Shell.CurrentApplication;

			if (app == null) {
                return result;
			}

			ApplicationUser appUser = app.ApplicationUserInstance;

            if (appUser.AccountId == Guid.Empty)
            {
                return result;
            }

			try {
				// Both passwords are sent only as _CalculateHash values, so the server compares
				// hashes made the same way as in PerformLogin.
				var ds = AppHost.Shell.ChangePassword(app.Id, appUser.EmailAddress, this._CalculateHash(currentPassword), this._CalculateHash(newPassword));

				if (ds != null) {
					if (ds.Tables.Contains(MJ.RESULT_SET)) {
						DataTable t = ds.Tables[MJ.RESULT_SET];

						if (t != null) {
							//
							// Operation completed successfully!!
							//
							if (t.ValueAt(MJ.RESULT_STATUS).ToInt32() == 0) {
								// Blocks until the user is synchronized, so success is reported
								// only afterwards. ChangePasswordAsync runs this off the caller's
								// thread.
								Task.WaitAll (appUser.SynchronizeAsync ());

								result.Success = true;

                                return result;
							}

							// A nonzero status stores the server's status details as the reason,
							// defaulting to Operation_Failed. An exception leaves FailureReason
							// unset.
							result.FailureReason = StringHelper.ValueOrDefault(t.ValueAt(MJ.STATUS_DETAILS).ToStringValue(), AppStrings.Operation_Failed);
						}
					}
				}
            } catch (Exception x) {
				PLog.Warning (x);
			}

            return result;
        }

        /// <summary>
        /// Runs on a pool thread and returns true only after the composer's page has been shown and
        /// popped again. The current user must already have an account id.
        /// </summary>
        public Task<bool> SendAccountEmail(string emailAddress)
        {
			return Task.Run (() =>
			{
				var app = AppHost.Shell.CurrentApplication;
				if (app == null) {
					return false;
				}

				if (app.ApplicationUserInstance.AccountId == Guid.Empty) {
					return false;
				}

				var composerType = TypeResolver.Resolve (AppSettings.AccountEmailComposerType);
				if (composerType != null) {
					// TypeResolver.Missing marks a type name that could not be resolved, which is
					// handled like a null type.
					if (composerType != TypeResolver.Missing) {
						// One event serves both composer callbacks, the modal's OnClose and the
						// pop completion. The Reset below separates the two waits.
						ManualResetEvent manualResetEvent = new ManualResetEvent (false);

						// Takes the first public static method exported under the SendAccountEmail
						// name. If none exists, the result is false.
						MethodInfo method = TypeRegistry.Instance.FindMethods<ExportedMethodAttribute> (composerType, TypeRegistry.PublicStatic, attribute => attribute.MethodName == MethodNames.SendAccountEmail).FirstOrDefault ();

						if (method != null) {
							try {
								// A return value that is not a Widget yields false and nothing is
								// shown.
								var element = method.Invoke (null, new object[] { AppHost.Shell.Context, AppStrings.Account_Email, emailAddress, new Action (() => { manualResetEvent.Set (); }), new Action (() => { manualResetEvent.Set (); }) }) as Widget;

								if (element != null) {
									ModalViewOptions modalViewOptions = new ModalViewOptions () {
										IsAnimated = true,
										IsStylingEnabled = true,
										ModalViewStyle = ModalViewStyle.CoverVertical,
										HideCloseButton = false,
										OnClose = (object sender, System.EventArgs e) => { manualResetEvent.Set (); }
									};

									object page = null;

									UiDispatcher.Invoke (() => {
										page = UiDispatcher.CreatePage (element);
										AppHost.Shell.PushModal (page, modalViewOptions);
									});

									manualResetEvent.WaitOne ();
									manualResetEvent.Reset ();

									// The page is popped even after OnClose fired, unlike in
									// _ShowCollectAccountInformationScreen.
									UiDispatcher.Invoke (() => {
										AppHost.Shell.PopModal (page, () => { manualResetEvent.Set (); });
									});

									manualResetEvent.WaitOne ();

									return true;
								}
							} catch (Exception x) {
								PLog.Trace (x);
							}
						}
					}
				}

				return false;
			});
        }

        /// <summary>
        /// Returns true whenever the response contains a result set, without reading any status in
        /// it. Exceptions from the data layer are not caught here.
        /// </summary>
        public bool UpdateUserInfo(string name, string alerts, string imageToken)
        {
            var app = AppHost.Shell.CurrentApplication;
            if (app == null) {
                return false;
            }
            
            //
            // Is our Application sufficiently "initialized".
            //
            var appUser = app.ApplicationUserInstance;
            // An empty account id means the user has not completed registration, so nothing is
            // sent.
            if (appUser.AccountId == Guid.Empty) {
                return false;
            }
            
            var ds = this._applicationData.UpdateUserInfo (app.Id, appUser.Id, appUser.AccountId, name, alerts, imageToken);

            if (ds != null) {
                if (ds.Tables.Contains (MJ.RESULT_SET)) {
                    return true;
                }
            }

            return false;
        }

		public Task<SessionResponse> ChangePasswordAsync(string currentPassword, string newPassword)
        {
			return Task.Run (() => this.ChangePassword (currentPassword, newPassword));
        }

        /// <summary>
        /// A zero level is always granted, even with no current application. Otherwise the user
        /// needs a non-empty account id and a level of at least ra; level 2 against ra 3 gives
        /// false.
        /// </summary>
        public bool HasAuthorizationFor(Pelvedor.Environment.AuthorizationLevel ra)
        {
			if (ra == 0) {
				return true;
			}

            var app = this._applicationService.CurrentApplication;

            if (app == null || (app != null && app.ApplicationUserInstance == null)) {
                return false;
            }

            var appUser = app.ApplicationUserInstance;

            if (appUser.AccountId == Guid.Empty) {
                return false;
            }

			return appUser.AuthorizationLevel >= (int) ra;
        }

        /// <summary>
        /// Like HasAuthorizationFor, but it can block on a registration flow when the user has no
        /// account yet.
        /// </summary>
        public bool CanWork(Pelvedor.Environment.AuthorizationLevel ra, bool attemptLaunchRegistration=true, string token=null)
		{
			if (ra == 0) {
				return true;
			}

            var app = this._applicationService.CurrentApplication;

            if (app == null || (app != null && app.ApplicationUserInstance == null)) {
                return false;
            }

            var appUser = app.ApplicationUserInstance;

			// In multi-app mode, a registered user with a positive level is answered directly. For
			// example, level 5 against ra 3 gives true without any registration step.
			if (!AppConfiguration.Current.SingleAppMode) {
				if (appUser.AccountId != Guid.Empty) {
					if (appUser.AuthorizationLevel > 0) {
						return appUser.AuthorizationLevel >= (int) ra;
					}
				}
			}

			// Only an unregistered user triggers the flow, so a registered user in single-app mode
			// goes straight to the final check.
			if (appUser.AccountId == Guid.Empty && attemptLaunchRegistration) {
				// attemptLaunchRegistration is always true here because of the condition, so the
				// collect modal is shown with its close button.
				this._LaunchSocialAccountCollectionProcessIfNeeded (app, attemptLaunchRegistration, token);
				// Reread because the registration flow may replace or update
				// ApplicationUserInstance, leaving the earlier local reference stale.
				appUser = app.ApplicationUserInstance;
			}

			// Both conditions must hold, so a cancelled registration that leaves the account id
			// empty returns false whatever the level.
			return appUser.AuthorizationLevel >= (int) ra && appUser.AccountId != Guid.Empty;
        }

		/// <summary>
		/// The default token here is "application", while CanWork defaults to null.
		/// </summary>
		public Task<bool> CanWorkAsync(Pelvedor.Environment.AuthorizationLevel ra, bool attemptLaunchRegistration=true, string token="application")
		{
			return Task.Run(new Func<bool>(() =>
			{
				return this.CanWork(ra, attemptLaunchRegistration, token);
			}));
		}

		/// <summary>
		/// Hashes the password and logs in. On a successful or AlreadyAuthenticatedOnOtherDevice
		/// status it updates the session user, waits for it to synchronize and returns that status.
		/// Every unhandled status, a missing result set and any exception give Failed.
		/// </summary>
		public MJ.SessionStatus PerformLogin(string emailAddress, string password)
        {
            PDebug.Assert(emailAddress != null);
            PDebug.Assert(password != null);

            var app = this._applicationService.CurrentApplication;
            var cache = ObjectFactory.Current.GetInstance<CacheService>(app.Id);

            try {
                var ds = this._applicationData.Login(app.Id, emailAddress, this._CalculateHash(password));

				if (ds != null) {
					if (ds.Tables.Contains(MJ.RESULT_SET)) {
						DataTable t = ds.Tables[MJ.RESULT_SET];

						// The first row is read without a count check. An empty table throws, and
						// the catch turns that into Failed.
						var result = (MJ.SessionStatus) t.Rows[0][MJ.RESULT_STATUS].ToInt32();

						// 0 is the success status.
						if (result == 0 || result == MJ.SessionStatus.AlreadyAuthenticatedOnOtherDevice) {
							var accountId = t.Rows [0] [MJ.USER_ACCOUNT_ID].ToNullableGuid();

							if (accountId.HasValue) {
								// The account id is written to the session's user instance, which
								// may be a different object from the current application's
								// instance used elsewhere.
								var usr = AppHost.Session.ApplicationUserInstance;
								if (usr != null) {
									usr.AccountId = accountId.Value;

                                    usr.IsCMSUser = true;

									Task.WaitAll (usr.SynchronizeAsync ());

									return result;
								}
							}

							// A success status with no account id, or with no session user, is
							// still reported as Failed.
							return MJ.SessionStatus.Failed;
						}
						if (result == MJ.SessionStatus.AlreadyRegisteredOnOtherDevice) {
							var ownerId = t.Rows [0] [MJ.OWNER_USER_ACCOUNT_ID].ToNullableGuid ();

							if (ownerId.HasValue) {
								// Cached under BusinessKey so that UpdateRegistrationStatus can
								// later poll this owner's registration.
								cache.SetValue(MJ.OWNER_USER_ACCOUNT_ID, ownerId.Value, null, this.BusinessKey);
							}

                            return MJ.SessionStatus.AlreadyRegisteredOnOtherDevice;
						}
						if (result == MJ.SessionStatus.MissingApplicationUser) {
							return MJ.SessionStatus.MissingApplicationUser;
						}
					}
				}
			} catch (Exception x) {
				PLog.Warning (x);
			}

			return MJ.SessionStatus.Failed;
        }

        public Task<MJ.SessionStatus> PerformLoginAsync(string emailAddress, string password)
        {
			return Task.Run (() => this.PerformLogin (emailAddress, password));
		}

		/// <summary>
		/// Gets a value indicating whether the current application has configured login credentials.
		/// </summary>
		/// <returns>MJ.SessionStatus.Failed - if the current application has not been configured with login credentials, otherwise, MJ.SessionStatus.RegistrationCompleted.</returns>
		public MJ.SessionStatus IndirectLogin()
        {
            // Returns RegistrationCompleted whenever GetApplications returns any dataset, without
            // looking at its tables. Exceptions are not caught here, so IndirectLoginAsync
            // surfaces them through its task.
            var app = this._applicationService.CurrentApplication;

            if (app != null) {
                var ds = this._applicationData.GetApplications(app.Id);

                if (ds != null) {
                    return MJ.SessionStatus.RegistrationCompleted;
                }
            }

            //
            // Failure to login indirectly is an error!!
            //
            return MJ.SessionStatus.Failed;
        }

        public Task<MJ.SessionStatus> IndirectLoginAsync()
        {
			return Task.Run (new Func<MJ.SessionStatus>(this.IndirectLogin));
		}

        /// <summary>
        /// Login with emailAddress.
        /// </summary>
        /// <returns>True if request succeeded, false otherwise.</returns>
        /// <param name="emailAddress">
        /// Email address for user.
        /// </param>
        public bool QuickEmailLogin(string emailAddress)
        {
			PDebug.Assert (emailAddress != null);

			// True only when the result set reports status 0. A missing application, a missing
			// result set, any other status or an exception gives false.
			try {
	            var app = AppHost.Shell.CurrentApplication;
	            if (app == null) {
	                return false;
	            }

                var ds = AppHost.Shell.SendLoginEmail (app.Id, emailAddress);

				if (ds != null) {
					if (ds.Tables.Contains (MJ.RESULT_SET)) {
						var t = ds.Tables [MJ.RESULT_SET];
						if (t != null) {
							if (t.ValueAt(MJ.RESULT_STATUS).ToInt32() == 0) {
								return true;
							}
						}
					}
				}
			} catch (Exception x) {
				PLog.Warning (x);
			}

			return false;
        }

        public Task<bool> QuickEmailLoginAsync(string emailAddress)
        {
			return Task.Run (() => this.QuickEmailLogin (emailAddress));
        }

        /// <summary>
        /// Requests an application account by sending
        /// an email, if required, to the specified email address.
        /// Returns false if it is not possible to request an account; otherwise,
        /// returns true to indicate that this request may be honored.
        ///
        /// The account is established after the recipient clicks on the
        /// link in the mail that was sent.
        /// </summary>
        /// <returns>True if request succeeded, false otherwise.</returns>
        /// <param name="emailAddress">
        /// Email address for new account.
        /// </param>
        /// <param name="password">
        /// Unencrypted password for new account.
        /// </param>
        /// <param name="name">
        /// User's name.
        /// </param>
        /// <param name="additionalInfo">
        /// Additional account information.
        /// </param>
        /// <param name="failure">
        /// Delegate that is called if it is not possible to request the
        /// account; otherwise, this parameter is ignored.  The delegate's
        /// parameters are:
        ///     (1) Error code.
        ///     (2) Explanation for error.
        ///     (3) How to resolve error.
        /// </param>
        public bool TryRequestAccount(string emailAddress, string password, string name, string additionalInfo, Action<int, string, string> failure)
        {
			// A null or empty password switches to the passwordless _PerformLogin path, which
			// never calls the failure callback, and the assertions below are skipped.
			if (string.IsNullOrEmpty (password)) {
                PLog.Trace ("Password should not be null or empty.");
				return this._PerformLogin (emailAddress, name, failure);
			}
				
            PDebug.Assert (emailAddress != null);
            PDebug.Assert (password != null);
            PDebug.Assert (name != null);

            ApplicationInfo app = this._applicationService.CurrentApplication;
            CacheService cache = ObjectFactory.Current.GetInstance<CacheService>(app.Id);

            // Only the hash leaves this method, computed the same way as for login and password
            // change.
            password = this._CalculateHash (password);

            try {
                //
                // Keep the UI Current!!!!! With respect to other launches...
                //
                cache.SetValue (AppSettings.UserEmailAddress, emailAddress);
                // Cached before the request so the UI shows these values on later launches even if
                // the request fails.
                cache.SetValue (AppSettings.UserFullName, name);

                var ds = this._applicationData.RequestAccount (app.Id, emailAddress, password, name, additionalInfo);

				if (ds != null) {
					if (ds.Tables.Contains (MJ.RESULT_SET)) {
						// Only the first row is read. An empty table throws and is reported
						// through the callback as -1.
						var registrationResult = ds.Tables [MJ.RESULT_SET].Rows[0];
						int result = registrationResult [MJ.RESULT_STATUS].ToInt32 ();

						if (result == 0) {
							//
							// Registration was possible...
							//
							var accountId = registrationResult[MJ.USER_ACCOUNT_ID].ToGuid();
	                        var ownerId = registrationResult[MJ.OWNER_USER_ACCOUNT_ID].ToGuid();

	                        // Both ids are cached under this application's scope.
	                        // UpdateRegistrationStatus later reads the owner id to poll for
	                        // completion.
	                        cache.SetValue(MJ.USER_ACCOUNT_ID, accountId, null, this.BusinessKey);
	                        cache.SetValue(MJ.OWNER_USER_ACCOUNT_ID, ownerId, null, this.BusinessKey);
	               
							return true;
	                    }

						// A nonzero status passes to the callback unchanged, with the server's
						// details as the resolution.
						this._InformUser (failure, result, string.Empty, registrationResult[MJ.STATUS_DETAILS].ToStringValue());
						return false;
					}
				}
			} catch(Exception x) {
				PLog.Error (x);
                this._InformUser (failure, -1, string.Empty, x.Message);
                return false;
			}

            // Reached only when there is no dataset or no result set, because every branch above
            // returns.
            this._InformUser (failure, -100, AppStrings.Operation_Not_Possible, AppStrings.No_Internet_Connection);

			return false;
		}

		public Task<bool> TryRequestAccountAsync(string emailAddress, string password, string name, string additionalInfo, Action<int, string, string> failure)
		{
			return Task.Run(() => this.TryRequestAccount(emailAddress, password, name, additionalInfo, failure));
		}

		/// <summary>
		/// Polls for registration completion. If a non-empty owner account id is cached, the
		/// server's registration status for it decides the result; otherwise the method falls back
		/// to the id collected by the passwordless path.
		/// </summary>
		public bool UpdateRegistrationStatus(string deviceId, Action<int, string, string> failure)
        {
            PDebug.Assert (deviceId != null);

            ApplicationInfo app = this._applicationService.CurrentApplication;
            // These lookups are outside the try, so their exceptions reach the caller, or the
            // catch in UpdateRegistrationStatusAsync.
            CacheService cache = ObjectFactory.Current.GetInstance<CacheService>(app.Id);
            
            try {
                Guid? id = cache.GetValue (MJ.OWNER_USER_ACCOUNT_ID, null, null, this.BusinessKey).ToNullableGuid ();

                if (id.HasValue) {
                    if (id.Value != Guid.Empty) {
                        var ds = this._applicationData.GetRegistrationStatus (app.Id, deviceId, id.Value);

                        // A missing response returns false without invoking the callback.
                        if (ds == null || !ds.Tables.Contains (MJ.RESULT_SET)) {
                            return false;
                        }

                        DataRow row = ds.Tables[MJ.RESULT_SET].Rows[0];
                        int status = row[MJ.RESULT_STATUS].ToInt32 ();

                        if (status == 0) { // Registration Completed!!!!!
                            cache.SetValue (AppSettings.RegistrationStatus, true, null, this.BusinessKey);

                            // Replaces the whole user instance, building it from cached email and
                            // name plus the row's level and account id. Any holder of the old
                            // instance keeps stale data.
                            app.ApplicationUserInstance = 
                                new ApplicationUser () {
                                    Id = app.ApplicationUser.ToGuid (),
                                    Token = app.ApplicationUser,
                                    EmailAddress = cache.GetValue(AppSettings.UserEmailAddress, string.Empty).ToStringValue(),
                                    FullName = cache.GetValue(AppSettings.UserFullName, string.Empty).ToStringValue(),
                                    AuthorizationLevel = row.ValueAt(MJ.AUTHORIZATION_LEVEL).ToInt32 (),
                                    AccountId = row.ValueAt(MJ.USER_ACCOUNT_ID).ToGuid ()
                                };
                            
                            // Synchronization is started but not awaited, so true is returned
                            // before it completes.
                            var synchronization = app.ApplicationUserInstance.SynchronizeAsync ().ConfigureAwait (false);

                            return true;
                        }

                        this._InformUser (failure, status, string.Empty, row[MJ.STATUS_DETAILS].ToStringValue ());
                        return false;
                    }
                }

                // Also reached when the cached owner id is Guid.Empty.
                return this._QuickCollectAccountInformation (deviceId, failure);
            } catch (Exception x) {
                this._InformUser (failure, -1, string.Empty, x.Message);
            }

            return false;
        }

        public Task<bool> UpdateRegistrationStatusAsync(string deviceId, Action<int, string, string> failure)
        {
			// The extra catch logs exceptions that escape UpdateRegistrationStatus's own try and
			// turns them into false.
			return Task.Run(() =>
			{
				try {
					return this.UpdateRegistrationStatus(deviceId, failure);
				} catch (Exception x) {
					PLog.Error(x);
				}

				return false;
			});
        }

		/// <summary>
		/// Opens a provider's registration page modally and blocks until it ends. Completion with
		/// an account gives RegistrationCompleted, an empty account id gives Failed, and a close
		/// gives RegistrationActionCanceled. If no registration engine can be found or built,
		/// RegistrationActionCanceled is returned before anything is shown.
		/// </summary>
		public MJ.SessionStatus PerformSocialAccountRegistration(ApplicationUserAccountLoginProvider provider, Widget tokensGroup)
		{
            PDebug.Assert(provider != null);
			PDebug.Assert(tokensGroup != null);

			var result = MJ.SessionStatus.Failed;

			// The event is set from the collected callback, the pop completion or OnClose, and it
			// wakes the single WaitOne below.
			AutoResetEvent resetEvent = new AutoResetEvent (false);

			var xperts = TypeRegistry.FindType(new Guid("1DD9F53A-768F-448D-B3F4-6497CC9E1767"));

			if (xperts == null) {
				PLog.Trace ("A: {0} -> CONFIGURATION ERROR: 3D0AF874-0704-4E45-A5F3-F41AC4A0C302 was not located.");

				return MJ.SessionStatus.RegistrationActionCanceled;
			}

            // Unlike SendAccountEmail, this search also matches non-public methods and compares
            // the name case-insensitively.
            MethodInfo method = TypeRegistry.Instance.FindMethods<ExportedMethodAttribute> (xperts, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, attribute => string.Equals (attribute.MethodName, MethodNames.SocialAccountRegistration, StringComparison.OrdinalIgnoreCase)).FirstOrDefault ();

			if (method == null) {
				return MJ.SessionStatus.RegistrationActionCanceled;
			}

			// An async lambda stored as an Action, so the page cannot await it. The user is saved
			// and synchronized before the pop starts, and the result is set only in the pop's
			// completion callback.
			Action<object, Guid, Dictionary<string,string>> collected = async (page, accountId, tokens) => {
				// An empty account id ends the wait with Failed, and the page is not popped here.
				if (accountId == Guid.Empty) {
					result = MJ.SessionStatus.Failed;
					resetEvent.Set ();
					return;
				}

				var usr = AppHost.Session.ApplicationUserInstance;
				if (usr != null) {
					usr.AccountId = accountId;
					usr.Tokens = tokens;
					usr.IsCMSUser = false;
					usr.Provider = provider;
				
					usr.Save();

					await usr.SynchronizeAsync();
				}

				AppHost.Shell.PopModal (page, () => {
					result = MJ.SessionStatus.RegistrationCompleted;
					resetEvent.Set ();
				});
			};

			// The engine receives the tokens widget, the provider name and the callback above, and
			// is pushed as it is, without UiDispatcher.CreatePage.
			var engine = method.Invoke (null, new object[] {tokensGroup, provider.Name, collected}) as Widget;

			if (engine == null) {
				return MJ.SessionStatus.RegistrationActionCanceled;
			}

			ModalViewOptions modalViewOptions = new ModalViewOptions () {
				IsAnimated = true,
				IsStylingEnabled = true,
				ModalViewStyle = ModalViewStyle.CoverVertical,
				OnClose = (object sender, System.EventArgs e) => { result = MJ.SessionStatus.RegistrationActionCanceled; resetEvent.Set (); }
			};

			UiDispatcher.Invoke (() => {
				AppHost.Shell.PushModal (engine, modalViewOptions);
			});

			// Waits with no timeout, so the method returns only after one of the three paths sets
			// the event.
			var waiting = resetEvent.WaitOne ();

			return result;
		}

		public Task<MJ.SessionStatus> PerformSocialAccountRegistrationAsync(ApplicationUserAccountLoginProvider provider, Widget tokensGroup)
		{
			return Task.Run (() => this.PerformSocialAccountRegistration (provider, tokensGroup));
		}

		#endregion
	}
}
