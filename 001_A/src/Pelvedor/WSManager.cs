/*
 * Runs device messaging for the app. It schedules and cancels local notifications, runs named
 * commands from registered libraries, and subscribes to backend channels. It also registers or
 * updates the device and configures push. Each synchronous backend call returns true only for a
 * non-null result and turns exceptions into a debug log and false; each Async variant runs the
 * synchronous one on the thread pool. A successful RegisterDevice starts push setup. Push setup
 * applies a pending registration, asks for notification permission and, once granted, may send the
 * device location. The device token lives in LocalSettings and is shared by DeviceToken and the
 * registration step.
 */
using Pelvedor.Addins;
using A;
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Pelvedor.IoC;

namespace Pelvedor
{
    [Component(typeof(IWSManager), RegistrationType.Singleton, null)]
    internal sealed class WSManager : IWSManager
    {
        /// <summary>
        /// Resolved on the first schedule or cancel call, not when the manager is built.
        /// </summary>
        private readonly Lazy<ILocalNotificationService> localNotificationService;
        private readonly CommandMethodRegistry commandRegistry;

        private static ILocalNotificationService CreateLocalNotificationService()
        {
            return Resolver.Get<ILocalNotificationService>();
        }

        public WSManager()
        {
            // The attribute type tells the registry which methods count as commands; BaseCommands
            // is registered here so its commands exist before any other library is added.
            commandRegistry = new CommandMethodRegistry(StringPool.Get(515590), typeof(CommandMethodAttribute));
            commandRegistry.RegisterLibrary(typeof(BaseCommands));
            localNotificationService = new Lazy<ILocalNotificationService>(CreateLocalNotificationService);
        }

        public bool NotificationsEnabled
        {
            get
            {
                // When no setting is stored, the fallback argument makes notifications count as
                // enabled exactly when a non-blank device token is present.
                return DataConvert.ConvertOrDefault<bool>(AppRuntime.Backend.Current.GetSetting(StringPool.Get(514990), !string.IsNullOrWhiteSpace(DeviceToken)));
            }
            set
            {
                AppRuntime.Backend.Current.SetSetting(StringPool.Get(514990), value);
            }
        }

        public string DeviceToken
        {
            get
            {
                // Same LocalSettings key that ApplyPushRegistration reads the token from.
                return LocalSettings.GetValue(StringPool.Get(243544));
            }
            set
            {
                LocalSettings.SetValue(StringPool.Get(243544), value);
            }
        }

        public Guid ScheduleLocalNotification(string message, DateTime fireDate, string title, NotificationData data, LocalNotificationMode mode = LocalNotificationMode.Default)
        {
            // Preview mode schedules nothing and returns Guid.Empty.
            if (AppRuntime.IsPreviewMode)
            {
                return Guid.Empty;
            }

            // A new id is created and returned so the caller can later cancel this notification.
            var id = Guid.NewGuid();
            ScheduleLocalNotification(id, message, fireDate, title, data, mode);
            return id;
        }

        public Guid ScheduleLocalNotification(Guid id, string message, DateTime fireDate, string title, NotificationData data, LocalNotificationMode mode = LocalNotificationMode.Default)
        {
            // Only the message is guarded; title and data are passed on as given.
            Guard.ArgumentNotNull(StringPool.Get(91338), message);
            localNotificationService.Value.Schedule(id, message, fireDate, title, data, mode);
            return id;
        }

        public void CancelLocalNotification(Guid id)
        {
            Guard.ArgumentNotNull(StringPool.Get(515029), id);
            localNotificationService.Value.Cancel(id);
        }

        public void ExecuteCommand(string command)
        {
            // Blank commands are only logged and never reach the registry.
            if (string.IsNullOrWhiteSpace(command))
            {
                ClientLogger.Debug(StringPool.Get(515058));
                return;
            }

            try
            {
                // A false result means no registered command handled the text; it is logged and
                // not treated as an error.
                if (commandRegistry.Execute(command))
                {
                    ClientLogger.Debug(StringPool.Get(515123), command);
                }
                else
                {
                    ClientLogger.Debug(StringPool.Get(515190));
                }
            }
            catch (Exception e)
            {
                // Exceptions thrown by a command are logged and swallowed, so callers never see
                // them.
                ClientLogger.Error(e);
            }
        }

        public void RegisterCommandLibrary(Type libraryType)
        {
            Guard.ArgumentNotNull(StringPool.Get(485947), libraryType);
            commandRegistry.RegisterLibrary(libraryType);
        }

        public void RegisterCommandLibrary<TLibrary>() where TLibrary : ICommandMethodLibrary
        {
            RegisterCommandLibrary(typeof(TLibrary));
        }

        public bool SubscribeChannel(Guid channelId)
        {
            Guard.ArgumentNotNull(StringPool.Get(221598), channelId);
            try
            {
                // Success means only that the backend returned a non-null result; exceptions end
                // up as false after a debug log.
                var result = AppRuntime.Backend.Current.SubscribeChannel(channelId);
                if (result != null)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                ClientLogger.Debug(e);
            }
            return false;
        }

        public Task<bool> SubscribeChannelAsync(Guid channelId)
        {
            Guard.ArgumentNotNull(StringPool.Get(221598), channelId);
            // The guard runs on the calling thread before the work moves to the thread pool.
            return Task.Run(() => SubscribeChannel(channelId));
        }

        public bool UnsubscribeChannel(Guid channelId)
        {
            Guard.ArgumentNotNull(StringPool.Get(221598), channelId);
            try
            {
                var result = AppRuntime.Backend.Current.UnsubscribeChannel(channelId);
                if (result != null)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                ClientLogger.Debug(e);
            }
            return false;
        }

        public Task<bool> UnsubscribeChannelAsync(Guid channelId)
        {
            Guard.ArgumentNotNull(StringPool.Get(221598), channelId);
            return Task.Run(() => UnsubscribeChannel(channelId));
        }

        public Task ConfigurePushNotificationsAsync(ApplicationInfo applicationInfo = null)
        {
            // All steps run inside one thread-pool task, so callers may await the whole sequence
            // or ignore it.
            return Task.Run(async () =>
            {
                // A null argument means the current backend application is used.
                applicationInfo = applicationInfo ?? AppRuntime.Backend.Current.ApplicationInfo;
                if (applicationInfo.PushNotificationWidget == null)
                {
                    return;
                }

                // The sender id comes from the push widget's custom properties; an empty one stops
                // setup before any registration work.
                var senderId = applicationInfo.PushNotificationWidget.CustomProperties[StringPool.Get(597468)];
                ClientLogger.Verbose(StringPool.Get(597499), senderId);
                if (string.IsNullOrEmpty(senderId))
                {
                    return;
                }

                ApplyPushRegistration(senderId);

                // A null activity is passed for the permission check; without every permission
                // granted, the location step is skipped.
                var permissions = await PermissionsManager.CheckPermissionAsync(Permissions.Notifications, (BaseActivity)null);
                if (!permissions.AllGranted)
                {
                    return;
                }

                await SendLocationAsync();
            });
        }

        /// <summary>
        /// Acts only when a pending registration matches this sender id. An empty registration id
        /// or a stored sender id that differs clears the pending entry and stops. Otherwise, if a
        /// token is stored, it queues either a token send for a registered device or a full device
        /// update.
        /// </summary>
        private void ApplyPushRegistration(string senderId)
        {
            if (PendingRegistration.Matches(StoredKeys.PushRegistration, senderId))
            {
                var registrationId = PendingRegistration.GetValue(StoredKeys.PushRegistration);
                if (string.IsNullOrEmpty(registrationId))
                {
                    PendingRegistration.Clear(StoredKeys.PushRegistration);
                    return;
                }

                var storedSenderId = LocalSettings.GetValue(StringPool.Get(515320));
                if (!string.Equals(senderId, storedSenderId))
                {
                    ClientLogger.Info(StringPool.Get(515357), storedSenderId, senderId);
                    PendingRegistration.Clear(StoredKeys.PushRegistration);
                    return;
                }

                var token = LocalSettings.GetValue(StringPool.Get(243544));
                if (!string.IsNullOrEmpty(token))
                {
                    if (AppRuntime.Backend.Current.IsDeviceRegistered)
                    {
                        // The token goes in as the work item's state and SendDeviceToken casts it
                        // back to a string.
                        AppRuntime.MitaDex.Enqueue(SendDeviceToken, token, null, 1, 0);
                    }
                    else
                    {
                        AppRuntime.MitaDex.Enqueue(UpdateDeviceInBackground, null, null, 1, 0);
                    }
                }

                ClientLogger.Info(StringPool.Get(515511), senderId, registrationId);
            }
        }

        /// <summary>
        /// Skipped in preview mode, and in single-app mode unless geo-based push is enabled.
        /// Otherwise the location is sent only when the service is available and location
        /// permission is held. Errors are logged, never thrown.
        /// </summary>
        private async Task SendLocationAsync()
        {
            if (AppRuntime.IsPreviewMode)
            {
                ClientLogger.Debug(StringPool.Get(597526), AppRuntime.Backend.Current.LocationServiceIsAvailable);
                return;
            }

            if (AppConfig.Current.SingleAppMode)
            {
                var applicationInfo = AppRuntime.Backend.Current.ApplicationInfo;
                if (applicationInfo == null || !applicationInfo.IsGeoBasedPushNotificationEnabled)
                {
                    return;
                }
            }

            try
            {
                var locationManager = Resolver.Get<ILocationManager>();
                if (locationManager.LocationServiceIsAvailable && PermissionsManager.HasPermission(Permissions.Location))
                {
                    await locationManager.GetLocationAsync();
                    // Reads MyLocation only after GetLocationAsync has completed.
                    AppRuntime.Backend.Current.SendLocation(locationManager.MyLocation.Latitude, locationManager.MyLocation.Longitude);
                }
            }
            catch (Exception e)
            {
                ClientLogger.Debug(e.ToString());
            }
        }

        public bool RegisterDevice()
        {
            try
            {
                var result = AppRuntime.Backend.Current.RegisterDevice();
                if (result != null)
                {
                    // Push setup is started without waiting, so true is returned before that setup
                    // finishes.
                    ConfigurePushNotificationsAsync(null);
                    return true;
                }
            }
            catch (Exception e)
            {
                ClientLogger.Debug(e);
            }
            return false;
        }

        public Task<bool> RegisterDeviceAsync()
        {
            return Task.Run(() => RegisterDevice());
        }

        public bool UpdateDevice()
        {
            try
            {
                var result = AppRuntime.Backend.Current.UpdateDevice();
                if (result != null)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                ClientLogger.Debug(e);
            }
            return false;
        }

        public Task<bool> UpdateDeviceAsync()
        {
            return Task.Run(() => UpdateDevice());
        }

        /// <summary>
        /// State is the token string queued in ApplyPushRegistration.
        /// </summary>
        private static void SendDeviceToken(ProgressCallback progress, object state)
        {
            AppRuntime.MitaDex.UpdateDeviceToken((string)state);
        }

        private void UpdateDeviceInBackground(ProgressCallback progress, object state)
        {
            // The update's true or false result is discarded on this queued path.
            UpdateDevice();
        }

        /// <summary>
        /// Built-in command library registered by the manager's constructor; its command methods
        /// are private and marked with the command attribute.
        /// </summary>
        internal sealed class BaseCommands : ICommandMethodLibrary
        {
            public BaseCommands()
            {
            }

            public ExposureLevel LevelOfExposure { get { return ExposureLevel.NonPublic; } }

            public string Name { get { return StringPool.Get(515643); } }

            public void Initialize()
            {

            }

            /// <summary>
            /// When no real application is loaded yet, a handler waits for one, saves its user
            /// once, and then unsubscribes itself. Otherwise the user is saved at once. Saves are
            /// not awaited.
            /// </summary>
            [CommandMethod]
            private void UpdateAppUser()
            {
                var app = Resolver.Get<IApplicationManager>();
                
                if(app.ApplicationInfo == null || app.ApplicationInfo == ApplicationInfo.Empty)
                {
                    // wait until we have something.
                    EventHandler<ApplicationInfoEventArgs> handler = null;
                    handler = (a, e) => {
                        if(e.NewApplication != null && e.NewApplication != ApplicationInfo.Empty)
                        {
                            var user = e.NewApplication.ApplicationUserInstance;
                            if (user != null)
                            {
                                user.SaveAsync().ConfigureAwait(false);
                            }
                            app.ApplicationInfoLoaded -= handler;
                        }
                    };
                    app.ApplicationInfoLoaded += handler;
                    return;
                }
                var aui = app.ApplicationInfo.ApplicationUserInstance;
                if (aui != null)
                {
                    aui.SaveAsync().ConfigureAwait(false);
                }
            }

            /// <summary>
            /// With the item found by id, the first matching widget in its parent chain is
            /// returned; if the id matches no item, the first matching widget among all items is
            /// used, and null when there is none.
            /// </summary>
            private static ApplicationItem GetCurrentWidget(System.Guid attendeesApplicationItemId)
            {
                var app = Resolver.Get<IApplicationManager>();

                ApplicationItem result = null;
                ApplicationItem test = app.ApplicationInfo.Items.FirstOrDefault(i => i.Id == attendeesApplicationItemId);

                if (test != null)
                {
                    var res = ApplicationItemTree.GetParentChain(test, false);

                    result = res.FirstOrDefault(IsTargetWidget);
                }
                else
                {
                    result = app.ApplicationInfo.Items.FirstOrDefault(IsTargetWidget);
                }
                return result;
            }

            private static bool IsTargetWidget(ApplicationItem item)
            {
                return string.Equals(item.WidgetId, StringPool.Get(25335), StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// The guard rejects an empty target id. Launch flow: the widget is shown directly
            /// unless the launch parameter already names this user. Otherwise, unless that
            /// parameter names the user, a confirm dialog is shown and the first option opens the
            /// widget.
            /// </summary>
            [CommandMethod]
            private void ShowLIC(System.Guid attendeesApplicationItemId, string targetLinkedInUserId, bool fromFinishedLaunching, string message)
            {
                Guard.ArgumentNotNullOrEmpty(StringPool.Get(515708), targetLinkedInUserId);

                ClientLogger.Debug(StringPool.Get(515749), fromFinishedLaunching);

                var app = Resolver.Get<IApplicationManager>();

                Action yes = () => {
                    var widget = GetCurrentWidget(attendeesApplicationItemId);
                    if (widget == null)
                    {
                        ClientLogger.Warn(StringPool.Get(597607));
                        return;
                    }

                    // The widget is cloned for the target user and navigation is given the clone,
                    // not the shared item.
                    var control = WidgetCloner.CloneForUser(widget, targetLinkedInUserId);

                    try
                    {
                        // When the caption equals the localized text and the message contains the
                        // pooled marker, the caption becomes the text before the first colon, so
                        // "Ann: hi" gives "Ann". Split always returns at least one part.
                        if (control.Caption.Equals(Localization.Strings[StringPool.Get(165857)]) && message.Contains(StringPool.Get(136304)))
                        {
                            var parts = message.Split(':');
                            if (parts.Length > 0)
                            {
                                control.Caption = parts[0];
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    NavigationService.Show(control, true, true);
                };

                Action prompt = () => {
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
                    {
                        if (fromFinishedLaunching)
                        {
                            yes();
                            return;
                        }
                    }

                    // Option order matters: index 0 is the one that opens the widget in the
                    // callback below.
                    var opt = new string[] { Localization.Strings[StringPool.Get(597834)], Localization.Strings[StringPool.Get(285739)] };
                    DialogHelper.ShowConfirmPrompt(Localization.Strings[StringPool.Get(597801)], message,
                        (i) => { if (i == 0) { yes(); } }, opt, true);
                };

                Action action = () => {
                    var launchParameters = AppRuntime.LaunchParameters;
                    if (fromFinishedLaunching)
                    {
                        if (launchParameters != null)
                        {
                            var fromnotify = launchParameters[StringPool.Get(163352)];
                            // A launch parameter equal to the target id, ignoring case, means this
                            // user was already handled through the launch, so nothing is shown.
                            if (!string.IsNullOrEmpty(fromnotify) && fromnotify.Equals(targetLinkedInUserId, StringComparison.OrdinalIgnoreCase))
                            {
                                return;
                            }
                        }
                        yes();
                        return;
                    }

                    var dismissed = launchParameters != null ? launchParameters[StringPool.Get(163352)] : null;
                    if (!string.IsNullOrEmpty(dismissed) && dismissed.Equals(targetLinkedInUserId, StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }
                    prompt();
                };

                // Without application info, nothing runs, since GetCurrentWidget reads its items.
                if (app.ApplicationInfo == null)
                {
                    ClientLogger.Debug(StringPool.Get(515808));
                    return;
                }

                action();
            }
        }
    }
}
