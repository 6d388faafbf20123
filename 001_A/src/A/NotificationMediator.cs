/*
 * Coordinates push-notification registration for the app and exposes a small command library to a
 * method lookup. Device registration and unregistration go through a service client resolved
 * lazily on first use. The Update, Send and Register wrappers only check whether the host manager
 * has a matching session, application or current application, and their Async versions run them on
 * the thread pool. RegisterForPushNotificationsAsync chooses between a Firebase-token path and a
 * device-token path from the push widget's custom properties; each path may queue token work on
 * AppHost.MitaDex and then reports location when notification permission is granted. The
 * LocalStore entry behind DeviceIdentifier is shared by both token paths and the Enabled getter.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Firebase.Iid;

namespace A
{
    [Implements(typeof(INotificationMediator), RegistrationType.Singleton, null)]
    internal sealed class NotificationMediator : INotificationMediator
    {
        /// <summary>
        /// Resolved from the service locator only when Value is first read by RegisterApplication
        /// or UnRegisterApplication, so constructing the mediator does not need the client to be
        /// registered yet.
        /// </summary>
        private readonly System.Lazy<IPelveDorServiceClient> serviceClient;

        /// <summary>
        /// Built in the constructor with a string-table name and CommandMethodAttribute as the
        /// marker type. The nested NotificationCommandLibrary is registered straight away,
        /// RegisterCommandLibrary adds more types, and UnRegisterSession searches it by id.
        /// </summary>
        private MethodLibraryLookup methodLibraryLookup;

        public NotificationMediator()
        {
            this.methodLibraryLookup = new MethodLibraryLookup(StringTable.Get(225144), typeof (CommandMethodAttribute));

            this.methodLibraryLookup.RegisterLibrary(typeof (NotificationCommandLibrary));

            this.serviceClient = new System.Lazy<IPelveDorServiceClient>(() => ServiceLocator.Current.Resolve<IPelveDorServiceClient>());
        }

        #region Public Methods

        public bool Enabled
        {
            get
            {
                // The second argument to GetSetting is whether a non-blank DeviceIdentifier is
                // stored, and the result is converted with ValueConverter.ToBoolean; the setter
                // writes the same setting key.
                return ValueConverter.ToBoolean(AppHost.Current.Manager.GetSetting(StringTable.Get(224507), !System.String.IsNullOrWhiteSpace(this.DeviceIdentifier)));
            }
            set
            {
                AppHost.Current.Manager.SetSetting(StringTable.Get(224507), (object)value);
            }
        }

        public string DeviceIdentifier
        {
            get
            {
                // The same LocalStore key is read by RefreshFirebaseToken, which compares it with
                // the current Firebase token, and by UpdateApplicationUserWithNewDeviceToken,
                // which uses it to decide whether to queue an update.
                return LocalStore.Get(StringTable.Get(60002));
            }
            set
            {
                LocalStore.Set(StringTable.Get(60002), value);
            }
        }

        public System.Guid RegisterApplication(string pushToken, System.DateTime expires, string deviceOwnerId, PushClientType clientType, PushNotificationType pushNotificationType = PushNotificationType.Push)
        {
            // In preview nothing is registered and Guid.Empty is returned. Otherwise a new session
            // id is generated, and because the other overload returns the id it was given, the
            // caller gets that same generated id.
            if (AppHost.IsPreview) return System.Guid.Empty;

            System.Guid sessionId = System.Guid.NewGuid();
            System.Guid ret = RegisterApplication(sessionId, pushToken, expires, deviceOwnerId, clientType, pushNotificationType);

            return sessionId;
        }

        public System.Guid RegisterApplication(System.Guid sessionId, string pushToken, System.DateTime expires, string deviceOwnerId, PushClientType clientType, PushNotificationType pushNotificationType = PushNotificationType.Push)
        {
            // The token is checked before the lazy service client is first resolved.
            Guard.ArgumentNotNull(StringTable.Get(54468), pushToken);

            this.serviceClient.Value.RegisterDevice(sessionId, pushToken, expires, deviceOwnerId, clientType, pushNotificationType);

            return sessionId;
        }

        public void UnRegisterApplication(System.Guid sessionId)
        {
            Guard.ArgumentNotNull(StringTable.Get(155074), sessionId);

            this.serviceClient.Value.UnRegisterApplication(sessionId);
        }

        public void UnRegisterSession(string pushkToken)
        {
            // Null, empty or whitespace tokens are only logged.
            if (System.String.IsNullOrWhiteSpace(pushkToken))
            {
                Log.Write(StringTable.Get(224546));
                return;
            }

            try
            {
                // The token is looked up as a descriptor id in the command method lookup, and the
                // outcome is only logged; no call goes to the service client. Exceptions go to
                // Log.HandleException and are not rethrown.
                if (methodLibraryLookup.TryFindDescriptorById(pushkToken))
                {
                    Log.Write(StringTable.Get(224611), pushkToken);
                }
                else
                {
                    Log.Write(StringTable.Get(224678));
                }
            }
            catch (System.Exception ex)
            {
                Log.HandleException(ex);
            }
        }

        public void RegisterCommandLibrary(Type libraryType)
        {
            // Registers the type with the same lookup the constructor seeded; the generic overload
            // below forwards here with typeof(T).
            Guard.ArgumentNotNull(StringTable.Get(117906), (object)libraryType);

            this.methodLibraryLookup.RegisterLibrary(libraryType);
        }

        public void RegisterCommandLibrary<T>() where T : ICommandMethodLibrary
        {
            this.RegisterCommandLibrary(typeof (T));
        }

        public bool UpdateApplicationUser(System.Guid sessionId)
        {
            Guard.ArgumentNotNull(StringTable.Get(83200), sessionId);

            try
            {
                // Returns true only when the host manager finds a session with this id; a missing
                // session gives false, and so does any exception, which is logged.
                if (AppHost.Current.Manager.FindSession(sessionId) != null)
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                Log.Write(ex);
            }

            return false;
        }

        public System.Threading.Tasks.Task<bool> UpdateApplicationUserAsync(System.Guid sessionId)
        {
            Guard.ArgumentNotNull(StringTable.Get(83200), sessionId);

            // The id is checked on the calling thread, then the synchronous lookup runs on the
            // thread pool.
            return System.Threading.Tasks.Task.Run<bool>(() => this.UpdateApplicationUser(sessionId));
        }

        public bool UpdateApplicationUserByTargetApplicationId(System.Guid internalTargetApplicationId)
        {
            Guard.ArgumentNotNull(StringTable.Get(83200), internalTargetApplicationId);

            try
            {
                // Same pattern as UpdateApplicationUser, but the id is looked up as an
                // application.
                if (AppHost.Current.Manager.FindApplication(internalTargetApplicationId) != null)
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                Log.Write(ex);
            }

            return false;
        }

        public System.Threading.Tasks.Task<bool> UpdateApplicationUserByTargetApplicationIdAsync(System.Guid internalTargetApplicationId)
        {
            Guard.ArgumentNotNull(StringTable.Get(83200), internalTargetApplicationId);

            return System.Threading.Tasks.Task.Run<bool>(() => this.UpdateApplicationUserByTargetApplicationId(internalTargetApplicationId));
        }

        /// <summary>
        /// Sends the push notification registration requests.
        /// </summary>
        /// <param name="applicationInfo">The application info from which to retrieve the push notification widget.</param>
        /// <returns>A Task.</returns>
        public System.Threading.Tasks.Task RegisterForPushNotificationsAsync(ApplicationInfo applicationInfo = null)
        {
            // Task.Run with an async lambda returns a task that completes when the lambda's
            // awaited work completes, so callers awaiting it also wait for the permission check
            // and the location update.
            System.Threading.Tasks.Task task = System.Threading.Tasks.Task.Run(
                async () =>
                {
                    // Falls back to the manager's current ApplicationInfo when no argument is
                    // given.
                    ApplicationInfo appInfo = applicationInfo ?? AppHost.Current.Manager.ApplicationInfo;

                    // A non-empty value under the first custom-property key selects the
                    // Firebase-token path. Otherwise, if the widget exists, the device-token path
                    // is tried; with no widget nothing is done.
                    if (appInfo.PushNotificationWidget != null && !System.String.IsNullOrEmpty(appInfo.PushNotificationWidget.CustomProperties[StringTable.Get(598038)]))
                    {
                        bool tokenChanged = this.RefreshFirebaseToken();

                        PermissionsResult perm = await PermissionsManager.CheckPermissionAsync(Permissions.Notifications);
                        if (perm.AllGranted)
                        {
                            // Location is reported only when notification permission is fully
                            // granted; UpdateLocationAsync then makes its own location-permission
                            // check.
                            await this.UpdateLocationAsync();
                        }
                    }
                    else if (appInfo.PushNotificationWidget != null)
                    {
                        var deviceToken = appInfo.PushNotificationWidget.CustomProperties[StringTable.Get(598073)];
                        Log.Verbose(StringTable.Get(598104), deviceToken);

                        // An empty device token skips both the token update and the location
                        // report.
                        if (!string.IsNullOrEmpty(deviceToken))
                        {
                            this.UpdateApplicationUserWithNewDeviceToken(deviceToken);

                            PermissionsResult perm = await PermissionsManager.CheckPermissionAsync(Permissions.Notifications);
                            if (perm.AllGranted)
                            {
                                await this.UpdateLocationAsync();
                            }
                        }
                    }
                });

            return task;
        }

        /// <summary>
        /// Register for push notifications.
        /// </summary>
        public bool RegisterForPushNotifications()
        {
            try
            {
                // Registration is started only when a current application exists.
                if (AppHost.Current.Manager.GetCurrentApplication() != null)
                {
                    // Passing null explicitly binds to the ApplicationInfo overload; a call with
                    // no argument would bind to the parameterless Task<bool> overload below, which
                    // calls this method again. The task is not awaited, so true means only that
                    // registration started, and exceptions inside it are not caught by this try
                    // block.
                    var t = this.RegisterForPushNotificationsAsync(null);
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                Log.Write(ex);
            }

            return false;
        }

        public System.Threading.Tasks.Task<bool> RegisterForPushNotificationsAsync()
        {
            // Wraps RegisterForPushNotifications, so the returned bool reflects only whether
            // registration was started.
            return System.Threading.Tasks.Task.Run<bool>(() => this.RegisterForPushNotifications());
        }

        public bool SendApplicationSessionInfo()
        {
            try
            {
                // True only when the manager has a current session; exceptions are logged and give
                // false.
                if (AppHost.Current.Manager.GetCurrentSession() != null)
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                Log.Write(ex);
            }

            return false;
        }

        public System.Threading.Tasks.Task<bool> SendApplicationSessionInfoAsync()
        {
            return System.Threading.Tasks.Task.Run<bool>(() => this.SendApplicationSessionInfo());
        }

        #endregion

        #region Private Helper methods

        private bool RefreshFirebaseToken()
        {
            string storedToken = LocalStore.Get(StringTable.Get(60002));

            // Compares the live Firebase token with the value stored under the DeviceIdentifier
            // key; when they match, nothing is queued and false is returned.
            if (FirebaseInstanceId.Instance.Token != storedToken)
            {
                Log.Verbose(StringTable.Get(224808), storedToken, FirebaseInstanceId.Instance.Token);

                // A signed-in user, or a device with no stored token, gets the new token sent
                // through UpdatePushToken; the token travels as the work item's state and is cast
                // back in the lambda. Otherwise only the session info check is queued. The stored
                // value is not changed by this method.
                if (AppHost.Current.Manager.IsSignedIn || string.IsNullOrEmpty(storedToken))
                {
                    AppHost.MitaDex.Enqueue((progress, state) => AppHost.MitaDex.UpdatePushToken((string)state), FirebaseInstanceId.Instance.Token, null, 1, 0);
                }
                else
                {
                    AppHost.MitaDex.Enqueue((progress, state) => this.SendApplicationSessionInfo(), null, null, 1, 0);
                }

                return true;
            }

            return false;
        }

        private void UpdateApplicationUserWithNewDeviceToken(string deviceToken)
        {
            // Nothing happens unless TokenStore.Update returns true. The token is then read back,
            // and an empty read clears the entry and stops.
            if (TokenStore.Update(StoreKey.PushToken, deviceToken))
            {
                string tokenId = TokenStore.Read(StoreKey.PushToken);
                if (string.IsNullOrEmpty(tokenId))
                {
                    TokenStore.Clear(StoreKey.PushToken);
                    return;
                }

                // The incoming token must equal, ordinally and case-sensitively, the token stored
                // under a second LocalStore key; on a mismatch both values are logged and the
                // TokenStore entry is cleared.
                string appToken = LocalStore.Get(StringTable.Get(189525));

                if (!System.String.Equals(deviceToken, appToken))
                {
                    Log.Warning(StringTable.Get(224911), appToken, deviceToken);
                    TokenStore.Clear(StoreKey.PushToken);
                    return;
                }

                string registeredToken = LocalStore.Get(StringTable.Get(60002));

                // An update is queued only when a token is already stored under the
                // DeviceIdentifier key: UpdatePushToken for signed-in users, otherwise the session
                // info check, as in RefreshFirebaseToken.
                if (!System.String.IsNullOrEmpty(registeredToken))
                {
                    if (AppHost.Current.Manager.IsSignedIn)
                    {
                        AppHost.MitaDex.Enqueue((progress, state) => AppHost.MitaDex.UpdatePushToken((string)state), deviceToken, null, 1, 0);
                    }
                    else
                    {
                        AppHost.MitaDex.Enqueue((progress, state) => this.SendApplicationSessionInfo(), null, null, 1, 0);
                    }
                }

                // Reached whenever the checks above pass, whether or not an update was queued.
                Log.Warning(StringTable.Get(225065), deviceToken, tokenId);
            }
        }

        /// <summary>
        /// Reports the device location for geo-based push notifications.
        /// </summary>
        private async Task UpdateLocationAsync()
        {
            // Preview mode logs location-service availability and reports nothing.
            if (AppHost.IsPreview)
            {
                Log.Write(StringTable.Get(572054), AppHost.Current.Manager.LocationServiceIsAvailable);
                return;
            }

            // In single-app mode the current app must exist and have geo-based push enabled;
            // outside that mode no app check is made.
            if (AppConfiguration.Current.SingleAppMode)
            {
                ApplicationInfo app = AppHost.Current.Manager.ApplicationInfo;
                if (app == null || !app.IsGeoBasedPushNotificationEnabled)
                {
                    return;
                }
            }

            try
            {
                var locationProvider = ServiceLocator.Current.Resolve<ILocationProvider>();

                // Both the location service and the Location permission are required; otherwise
                // the location is reported as 0, 0.
                if (locationProvider.LocationServiceIsAvailable && PermissionsManager.HasPermission(Permissions.Location))
                {
                    var location = await locationProvider.GetLocationAsync();

                    // Coordinates are taken from MyLocation after GetLocationAsync completes, not
                    // from its returned value.
                    AppHost.Current.Manager.SetLocation(locationProvider.MyLocation.Latitude, locationProvider.MyLocation.Longitude);
                }
                else
                {
                    AppHost.Current.Manager.SetLocation(0d, 0d);
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including resolving the provider, is logged as text and swallowed,
                // so the caller's task still completes normally.
                Log.Write(ex.ToString());
            }
        }

        #endregion

        /// <summary>
        /// Its command methods are private and marked with CommandMethodAttribute, the marker type
        /// the lookup was built with, so they are reached through the lookup. It reports NonPublic
        /// exposure, and Initialize does nothing.
        /// </summary>
        internal sealed class NotificationCommandLibrary : ICommandMethodLibrary
        {
            public ExposureLevel LevelOfExposure
            {
                get
                {
                    return ExposureLevel.NonPublic;
                }
            }

            public string Name
            {
                get
                {
                    return StringTable.Get(571834);
                }
            }

            public void Initialize()
            {
            }

            [CommandMethod]
            private void UpdateAppUser()
            {
                IApplicationState applicationState = ServiceLocator.Current.Resolve<IApplicationState>();

                // With no real current application yet (null or ApplicationInfo.Empty), the
                // refresh is deferred until the first change to a real application.
                if (applicationState.CurrentApplication == null || applicationState.CurrentApplication == ApplicationInfo.Empty)
                {
                    // The handler is declared before it is assigned so the lambda can refer to
                    // itself and unsubscribe. Changes to null or Empty leave it attached.
                    System.EventHandler<ApplicationChangedEventArgs> handler = null;
                    handler = (sender, e) =>
                    {
                        if (e.NewApplication != null && e.NewApplication != ApplicationInfo.Empty)
                        {
                            ApplicationUser newUser = e.NewApplication.ApplicationUserInstance;
                            if (newUser != null)
                            {
                                // The refresh is started but not awaited, so its result and errors
                                // are not observed here.
                                var refresh = newUser.RefreshAsync().ConfigureAwait(false);
                            }

                            applicationState.ApplicationChanged -= handler;
                        }
                    };
                    applicationState.ApplicationChanged += handler;
                    return;
                }

                ApplicationUser appUser = applicationState.CurrentApplication.ApplicationUserInstance;
                if (appUser != null)
                {
                    var refresh = appUser.RefreshAsync().ConfigureAwait(false);
                }
            }

            private AppContentItem GetAttendeesApplicationItemById(System.Guid attendeesApplicationItemId)
            {
                IApplicationState applicationState = ServiceLocator.Current.Resolve<IApplicationState>();

                AppContentItem result = null;
                // Looks for the given id among the current app's top-level items. If found, the
                // result is its first child whose WidgetId matches a string-table key ignoring
                // case; otherwise it is the first top-level item with that WidgetId. Returns null
                // when nothing matches, and needs CurrentApplication to be set.
                AppContentItem parentItem = applicationState.CurrentApplication.Items.FirstOrDefault(x => x.Id == attendeesApplicationItemId);
                if (parentItem != null)
                {
                    result = ApplicationItemHelper.GetChildren(parentItem, false).FirstOrDefault(x => String.Equals(x.WidgetId, StringTable.Get(518088), StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    result = applicationState.CurrentApplication.Items.FirstOrDefault(x => String.Equals(x.WidgetId, StringTable.Get(518088), StringComparison.OrdinalIgnoreCase));
                }

                return result;
            }

            /// <summary>
            /// Links the attendees application item to the given LinkedIn user, asking the user first when needed.
            /// </summary>
            /// <param name="attendeesApplicationItemId">The attendees application item identifier.</param>
            /// <param name="targetLinkedInUserId">The target linked in user identifier.</param>
            /// <param name="fromFinishedLaunching">if set to <c>true</c> the item is updated without asking.</param>
            /// <param name="message">The message.</param>
            [CommandMethod]
            private void ShowLIC(System.Guid attendeesApplicationItemId, string targetLinkedInUserId, bool fromFinishedLaunching, string message)
            {
                // The LinkedIn user id must not be empty before any work is set up.
                Guard.ArgumentNotEmpty(StringTable.Get(571899), targetLinkedInUserId);

                Log.Write(StringTable.Get(571940), fromFinishedLaunching);

                IApplicationState applicationState = ServiceLocator.Current.Resolve<IApplicationState>();

                // Finds the attendees item, links it to the target user, may adjust its caption
                // and saves it; a missing item is only logged.
                System.Action func = () =>
                {
                    AppContentItem attendeesItem = this.GetAttendeesApplicationItemById(attendeesApplicationItemId);
                    if (attendeesItem == null)
                    {
                        Log.Debug(StringTable.Get(597802));

                        return;
                    }

                    var latestAttendeesItem = LinkedInHelper.UpdateAttendee(attendeesItem, targetLinkedInUserId);

                    #region caption

                    try
                    {
                        // When the caption equals a localized default text and the message
                        // contains a given string-table text, the caption becomes the message text
                        // before the first colon; for a message "Team A: joined" it becomes "Team
                        // A". Exceptions here are swallowed so the save below still runs.
                        if (latestAttendeesItem.Caption.Equals(Texts.Current[StringTable.Get(234654)]))
                        {
                            if (message.Contains(StringTable.Get(4164)))
                            {
                                string[] items = message.Split(':');
                                if (items.Length > 0)
                                {
                                    latestAttendeesItem.Caption = items[0];
                                }
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }

                    #endregion

                    // Save the attendees app item.
                    ItemStore.Save(latestAttendeesItem, true, true);
                };

                System.Action askUser = () =>
                {
                    // On JellyBean or later, with fromFinishedLaunching true, the item is updated
                    // without a dialog.
                    if ((Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean) && fromFinishedLaunching == true)
                    {
                        func();
                        return;
                    }

                    var title = Texts.Current[StringTable.Get(597996)];

                    // Shows a two-button dialog; only index 0, the first button, runs the update.
                    Dialogs.Show(title,
                        message, (index) =>
                        {
                            if (index == 0)
                            {
                                func();
                            }
                        }, new string[]
                        {
                            Texts.Current[StringTable.Get(598029)],
                            Texts.Current[StringTable.Get(316227)]
                        },
                        true);
                };

                System.Action showPrompt = () =>
                {
                    // From launch, the update runs without asking unless the stored linked user id
                    // already equals the target, ignoring case; a null UserValues collection skips
                    // that comparison.
                    if (fromFinishedLaunching)
                    {
                        if (AppHost.UserValues != null)
                        {
                            string linkedUserId = AppHost.UserValues[StringTable.Get(234596)];
                            if (!string.IsNullOrEmpty(linkedUserId) && linkedUserId.Equals(targetLinkedInUserId, StringComparison.OrdinalIgnoreCase))
                            {
                                return;
                            }
                        }

                        func();
                        return;
                    }

                    // Otherwise the user is asked only when the stored linked id differs from the
                    // target.
                    string currentUserId = AppHost.UserValues[StringTable.Get(234596)];
                    if (!string.IsNullOrEmpty(currentUserId) && currentUserId.Equals(targetLinkedInUserId, StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }

                    askUser();
                };

                // With no current application the command logs and does nothing, so the prompt
                // paths start only while an application is loaded.
                if (applicationState.CurrentApplication == null)
                {
                    Log.Write(StringTable.Get(571999));
                    return;
                }

                showPrompt();
            }
        }
    }
}
