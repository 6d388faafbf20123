/*
 * Schedules local notifications through Android's AlarmManager and handles incoming push payloads.
 * Register packs the message, the application label, the GUID and any extra data into an intent
 * for AlarmBroadcastReceiver, wraps it in a broadcast PendingIntent keyed by the GUID's hash code,
 * and sets a one-shot or repeating wake-up alarm. Unregister rebuilds a matching PendingIntent to
 * cancel that alarm. ReceivePushNotification copies the bundle into a case-insensitive dictionary,
 * then shows or stores a message, triggers a pull refresh through the injected main module, or
 * opens a confirmation dialog, depending on which keys are present.
 */
namespace Pelvedor.Services
{
    using global::Android.App;
    using global::Android.Content;
    using global::Android.OS;
    using Java.Lang;
    using System;
    using System.Collections.Generic;

    [RegisterService(typeof(IPushNotificationsHandler), Pelvedor.IoC.RegistrationType.Singleton)]
    internal sealed class AndroidPushNotificationHandler : IPushNotificationsHandler
    {
        /// <summary>The main_module.</summary>
        private readonly IMainModule _mainModule;

        private AndroidPushNotificationHandler() { }

        public AndroidPushNotificationHandler(IMainModule mainModule)
        {
            Guard.ArgumentNotNull(nameof(mainModule), mainModule);

            _mainModule = mainModule;
        }

        /// <summary>
        /// The title argument is dropped here; the scheduled notification takes its title from the
        /// application label, which the other overload adds.
        /// </summary>
        public void Register(Guid guid, string title, string message, DateTime dateTime, string body, DataMapping resultingDataMapping)
        {
            Register(guid, message, dateTime, body, resultingDataMapping);
        }

        /// <summary>Registers the given GUID.</summary>
        /// <param name="guid">The GUID.</param>
        /// <param name="message">The message.</param>
        /// <param name="dateTime">The date time.</param>
        /// <param name="body">The body.</param>
        /// <param name="resultingDataMapping">The resulting data mapping.</param>
        public void Register(System.Guid guid, string message, DateTime dateTime, string body, DataMapping resultingDataMapping,
            Enumeration.PushNotificationRepetition pushNotificationRepetition = Enumeration.PushNotificationRepetition.Once)
        {
            Context context = global::Android.App.Application.Context;

            var intent = new Intent(context, typeof(AlarmBroadcastReceiver));
            // PutExtra returns the same Intent instance, so message_intent and the other locals
            // all refer to intent itself.
            var message_intent = intent.PutExtra("message", message);

            // We are using this to display the application name
            var application_name_intent = intent.PutExtra("title", context.PackageManager.GetApplicationLabel(context.PackageManager.GetApplicationInfo(context.PackageName, 0)));

            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);

            // This extra is added before the pending intent is created, because the system copies
            // the intent and its extras at that point.
            var guid_intent = intent.PutExtra("guid", guid.ToString());

            if (resultingDataMapping != null)
            {
                // Values are converted with ValueAsString, and null or empty results are skipped.
                // PutExtra replaces an existing key, so a mapping key such as "message" or "guid"
                // would overwrite the extra set above. Each pair has its own try block, so one
                // failing conversion is logged and the remaining pairs are still added.
                foreach (KeyValuePair<string, object> pair in resultingDataMapping)
                {
                    try
                    {
                        string value_data = pair.Value.ValueAsString();
                        if (!string.IsNullOrEmpty(value_data))
                        {
                            var result = intent.PutExtra(pair.Key, value_data);
                        }
                    }
                    catch (System.Exception e)
                    {
                        e.LogException();
                    }
                }
            }

            // The request code comes from the GUID's hash code, and Unregister rebuilds it the
            // same way. UpdateCurrent means that registering the same GUID again replaces the
            // stored extras rather than creating a second PendingIntent.
            var pendingIntent = PendingIntent.GetBroadcast(context, guid.GetHashCode(), intent, PendingIntentFlags.UpdateCurrent);

            // Converts the time to milliseconds since the Unix epoch in UTC, which is the unit
            // AlarmManager expects. For example, 1970-01-01 00:00:05 UTC gives 5000.
            long remindTime = (long)(dateTime.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds;

            long repetition_interval = 0;
            // Each case adds a fixed length in milliseconds; for example, Day gives 86,400,000.
            // Month and Year add nothing, so they, like Once, leave the interval at zero and end
            // up as a single alarm.
            switch (pushNotificationRepetition)
            {
                case Enumeration.PushNotificationRepetition.Second:
                    repetition_interval += (long)TimeSpan.FromSeconds(1).TotalMilliseconds;
                    break;
                case Enumeration.PushNotificationRepetition.Minute:
                    repetition_interval += (long)TimeSpan.FromMinutes(1).TotalMilliseconds;
                    break;
                case Enumeration.PushNotificationRepetition.Hour:
                    repetition_interval += (long)TimeSpan.FromHours(1).TotalMilliseconds;
                    break;
                case Enumeration.PushNotificationRepetition.Day:
                    repetition_interval += (long)TimeSpan.FromDays(1).TotalMilliseconds;
                    break;
                case Enumeration.PushNotificationRepetition.Week:
                    repetition_interval += (long)TimeSpan.FromDays(7).TotalMilliseconds;
                    break;
                case Enumeration.PushNotificationRepetition.Month:
                    break;
                case Enumeration.PushNotificationRepetition.Year:
                    break;
            }

            // With a zero interval the alarm fires once. RtcWakeup uses wall-clock time and wakes
            // the device when the alarm fires.
            if (repetition_interval == 0)
            {
                alarmManager.Set(AlarmType.RtcWakeup, remindTime, pendingIntent);
            }
            else
            {
                alarmManager.SetRepeating(AlarmType.RtcWakeup, remindTime, repetition_interval, pendingIntent);
            }
        }

        /// <summary>Unregisters the given GUID.</summary>
        /// <param name="guid">The GUID.</param>
        public void Unregister(System.Guid guid)
        {
            Guard.ArgumentNotNull(nameof(guid), guid);
            Context context = global::Android.App.Application.Context;

            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            var intent = new Intent(context, typeof(AlarmBroadcastReceiver));
            // This intent carries no extras, but PendingIntent matching ignores extras. The same
            // receiver class and the same GUID-derived request code are enough to find the alarm
            // that Register created.
            var pendingIntent = PendingIntent.GetBroadcast(context, guid.GetHashCode(), intent, PendingIntentFlags.UpdateCurrent);

            alarmManager.Cancel(pendingIntent);
        }

        /// <summary>Receives a push notification.</summary>
        /// <param name="extras">The extras.</param>
        /// <param name="isBackground">if set to <c>true</c> [is background].</param>
        public void ReceivePushNotification(Bundle extras, bool isBackground)
        {
            Guard.ArgumentNotNull(nameof(extras), extras);

            // Lookups on the result ignore case, so "Message" and "message" below refer to the
            // same entry.
            var parsed_extras = ParseExtras(extras, true);
            if (parsed_extras == null)
            {
                Log.Warning("Push notification list is null!");
                return;
            }

            if (parsed_extras.ContainsKey("Message"))
            {
                var message = parsed_extras["Message"].ValueAsString();
                if (message != null)
                {
                    var applicationInfoManager = ServiceContainer.Current.GetByApplicationKey<IApplicationInformationManager>();

                    Console.WriteLine("We should display a bubble message in the client.");

                    // Do we have an application info?
                    var applicationInformation = applicationInfoManager.ApplicationInformation;
                    // If the application information has not loaded yet, the message is stored on
                    // the session so it can be shown later instead of being lost.
                    if (applicationInformation == null || applicationInformation == Pelvedor.ApplicationInfo.Empty)
                    {
                        // We were unable to display the work, but we still want to display the notification;
                        Console.WriteLine("Unable to display message because application info was not loaded");
                        SessionManager.Singleton.NotificationMessage = message.ToString().ToNotificationMessage();
                    }
                    else
                    {
                        Console.WriteLine("We are able to display message because application info was loaded");
                        // The bubble is shown only when the app does not require login or the
                        // current user is authorized; otherwise the message is silently dropped.
                        if (!applicationInformation.IsUserLoginRequired || FrameworkApi.Singleton.UserAuthorization.IsAuthorized(UserRights.AuthorizationLevel.Authorized))
                        {
                            Console.WriteLine("Message is being displayed in the bubble");
                            message.DisplayMessage();
                        }
                    }
                }
            }

            if (parsed_extras.ContainsKey("RefreshData"))
            {
                var refreshDomain = parsed_extras["RefreshData"].ValueAsString();
                if (refreshDomain != null)
                {
                    var refreshDomainString = refreshDomain.ToString();
                    // Placeholders are substituted before the refresh is invoked. For example,
                    // "Orders?bg=[IsBackground]" with isBackground true becomes "Orders?bg=True",
                    // because bool.ToString capitalizes.
                    if (refreshDomainString.Contains("[IsBackground]"))
                    {
                        refreshDomainString = refreshDomainString.Replace("[IsBackground]", isBackground.ToString());
                    }
                    if (refreshDomainString.Contains("[Guid]") && parsed_extras.ContainsKey("message"))
                    {
                        // Because lookups ignore case, this reads the same extra as "Message"
                        // above; without a message extra "[Guid]" stays in place.
                        var guid = parsed_extras["message"].ValueAsString();
                        if (guid != null)
                        {
                            refreshDomainString = refreshDomainString.Replace("[Guid]", guid.ToString());
                        }
                    }

                    _mainModule.InvokePullRefresh(refreshDomainString);
                }
            }
            else if (parsed_extras.ContainsKey("message"))
            {
                var guid = parsed_extras["message"].ValueAsString();
                if (guid != null)
                {
                    Console.WriteLine("Received: Raw Push Notification");

                    var confirmationManager = ServiceContainer.Current.GetByApplicationKey<IConfirmationManager>();
                    var activity = MainActivity.Instance;
                    var appName = activity.PackageManager.GetApplicationLabel(activity.PackageManager.GetApplicationInfo(activity.PackageName, 0));

                    // The dialog is titled with the app label and shows the message text with a
                    // single localized button. Its callback is empty, so pressing the button only
                    // closes the dialog.
                    ServiceContainer.Current.GetByApplicationKey<IConfirmationManager>().DisplayMessage(appName, guid, new string[] { Language.Constants["Text_Display"] }, (int i) =>
                    {

                    }, false);
                }
            }
        }

        /// <summary>
        /// Copies every bundle entry into a dictionary, optionally keyed without regard to case.
        /// With ignoreKeyCase set, keys that differ only by case collapse into one entry, and the
        /// value kept is the one seen last in key-set order.
        /// </summary>
        private Dictionary<string, Java.Lang.Object> ParseExtras(Bundle extras, bool ignoreKeyCase)
        {
            Guard.ArgumentNotNull(nameof(extras), extras);

            var parsed_extras = ignoreKeyCase
                ? new Dictionary<string, Java.Lang.Object>(StringComparer.OrdinalIgnoreCase)
                : new Dictionary<string, Java.Lang.Object>();

            if (extras != null)
            {
                var key_set = extras.KeySet();

                foreach (var key in key_set)
                {
                    parsed_extras[key] = extras.Get(key);
                }
            }

            return parsed_extras;
        }
    }
}
