/*
 * Schedules, cancels and reacts to Android wake-up alarms for events, and is registered as the
 * singleton implementation of RAN. N packs the event ID, the app label, the alert ID and extra
 * parameters into an intent aimed at Pelvedor.AlarmBroadcastReceiver, then registers it with
 * AlarmManager as a one-shot or repeating alarm. T cancels an alarm by rebuilding a pending intent
 * with the same request code and target. J reads a bundle of extras and, depending on which keys
 * are present, handles a base URL, navigates to a URL with placeholders filled in, or shows a
 * dialog for the event.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Pelvedor.IoC;

namespace A
{
    [JNN(typeof(RAN), RegistrationType.Singleton)]
    internal sealed class AlarmScheduler : RAN
    {
        private readonly HMN navigator;

        private AlarmScheduler()
        {
        }

        public AlarmScheduler(HMN navigator)
        {
            PEL.Q(@"q", navigator);
            this.navigator = navigator;
        }

        public void N(Guid alertId, string title, string eventId, DateTime startTime, string message, VBL parameters)
        {
            // Forwards with UMN.Q as the repeat interval, a value with no case in the switch
            // below, so the alarm fires once.
            this.N(alertId, eventId, startTime, message, parameters, UMN.Q);
        }

        public void N(Guid alertId, string eventId, DateTime startTime, string message, VBL parameters, UMN repeatInterval = UMN.Q)
        {
            var context = global::Android.App.Application.Context;
            var intent = new Intent(context, typeof(Pelvedor.AlarmBroadcastReceiver));
            // The "Event ID" and "URL" names written here are the keys J looks for; J matches keys
            // without regard to case.
            var withEventId = intent.PutExtra("Event ID", eventId);
            var withDisplayName = intent.PutExtra("Application Display Name", context.PackageManager.GetApplicationLabel(context.PackageManager.GetApplicationInfo(context.PackageName, 0)));
            var alarmManager = (AlarmManager) context.GetSystemService(Context.AlarmService);
            var withAlertId = intent.PutExtra("Alert ID", alertId.ToString());
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    try
                    {
                        // Each parameter is converted on its own: null or empty text is skipped,
                        // and an exception goes to YK.H while the loop moves on to the next
                        // parameter.
                        var text = BN.aeo(parameter.Value);
                        if (!string.IsNullOrEmpty(text))
                        {
                            var withParameter = intent.PutExtra(parameter.Key, text);
                        }
                    }
                    catch (Exception e)
                    {
                        YK.H(e);
                    }
                }
            }

            // The request code comes from the alert ID's hash, so T can rebuild an equal pending
            // intent from the ID alone. UpdateCurrent replaces the extras of an existing match
            // instead of keeping the old ones.
            var pendingIntent = PendingIntent.GetBroadcast(context, alertId.GetHashCode(), intent,
               PendingIntentFlags.UpdateCurrent);

            // Milliseconds since the Unix epoch, as AlarmManager expects for RTC types; for
            // example, 1970-01-01 00:00:01 UTC gives 1000. A start time that is not UTC is
            // converted first.
            var triggerAt = (long) (startTime.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds;
            // Stays zero for UMN.Y, UMN.D and any value with no case, which selects a one-shot
            // alarm. For example, UMN.I gives 86,400,000 ms and UMN.X gives 604,800,000 ms.
            var interval = 0L;
            switch (repeatInterval)
            {
                case UMN.N:
                    interval += (long) TimeSpan.FromSeconds(1).TotalMilliseconds;
                    break;
                case UMN.T:
                    interval += (long) TimeSpan.FromMinutes(1).TotalMilliseconds;
                    break;
                case UMN.J:
                    interval += (long) TimeSpan.FromHours(1).TotalMilliseconds;
                    break;
                case UMN.I:
                    interval += (long) TimeSpan.FromDays(1).TotalMilliseconds;
                    break;
                case UMN.X:
                    interval += (long) TimeSpan.FromDays(7).TotalMilliseconds;
                    break;
                case UMN.Y:
                    break;
                case UMN.D:
                    break;
            }

            // RtcWakeup wakes the device at wall-clock time; a nonzero interval repeats the alarm
            // from triggerAt onward.
            if (interval == 0)
            {
                alarmManager.Set(AlarmType.RtcWakeup, triggerAt, pendingIntent);
            }
            else
            {
                alarmManager.SetRepeating(AlarmType.RtcWakeup, triggerAt, interval, pendingIntent);
            }
        }

        public void T(Guid alertId)
        {
            PEL.Q(@"eventId", alertId);
            var context = global::Android.App.Application.Context;
            var alarmManager = (AlarmManager) context.GetSystemService(Context.AlarmService);
            var intent = new Intent(context, typeof (Pelvedor.AlarmBroadcastReceiver));
            // Android compares pending intents by request code and target, not by extras, so this
            // matches the intent N registered for the same alert ID.
            var pendingIntent = PendingIntent.GetBroadcast(context, alertId.GetHashCode(), intent, PendingIntentFlags.UpdateCurrent);
            alarmManager.Cancel(pendingIntent);
        }

        public void J(Bundle bundle, bool flag)
        {
            PEL.Q(@"q", bundle);
            // Cleared when the base URL is handled, which suppresses the event dialog further
            // down.
            var showAlert = true;
            var extras = this.ToDictionary(bundle, true);
            if (extras == null)
            {
                YK.U("Invalid Bundle received.");
                return;
            }

            if (extras.ContainsKey(@"Base URL"))
            {
                var baseUrl = BN.aeo(extras[@"Base URL"]);
                if (baseUrl != null)
                {
                    var applicationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
                    var application = applicationService.G;
                    // With no application loaded, the base URL is stored in KXL.EN.EN. With one
                    // loaded, BX.ahc is called only when login isn't required or the user is
                    // authorized; otherwise showAlert stays true.
                    if (application == null || application == Pelvedor.ApplicationInfo.Empty)
                    {
                        showAlert = false;
                        KXL.EN.EN = BN.ael(baseUrl.ToString());
                    }
                    else if (!application.IsUserLoginRequired || Pelvedor.AppData.Services.IApplicationUserAccountService.HasRequiredAuthorizationLevel(Pelvedor.Environment.AuthorizationLevel.Authorized))
                    {
                        showAlert = false;
                        BX.ahc(baseUrl);
                    }
                }
            }

            if (extras.ContainsKey(@"URL"))
            {
                var urlValue = BN.aeo(extras[@"URL"]);
                if (urlValue != null)
                {
                    var url = urlValue.ToString();

                    if (url.Contains("[App Name]"))
                    {
                        var appContext = global::Android.App.Application.Context;
                        url = url.Replace("[App Name]", appContext.PackageManager.GetApplicationLabel(appContext.PackageManager.GetApplicationInfo(appContext.PackageName, 0)));
                    }

                    // "[Event ID]" is left in the URL as is when the bundle has no usable event
                    // ID.
                    if (url.Contains("[Event ID]"))
                    {
                        if (extras.ContainsKey(@"Event ID"))
                        {
                            var eventId = BN.aeo(extras[@"Event ID"]);
                            if (eventId != null)
                            {
                                url = url.Replace("[Event ID]", eventId.ToString());
                            }
                        }
                    }

                    this.navigator.D(url);
                }
            }
            else if (extras.ContainsKey(@"Event ID"))
            {
                var eventId = BN.aeo(extras[@"Event ID"]);
                if (eventId != null && showAlert)
                {
                    var dialogService = Pelvedor.IoC.ServiceLocator.Default.Resolve<LXN>();
                    var activity = JM.EN.Y;
                    var appLabel = activity.PackageManager.GetApplicationLabel(activity.PackageManager.GetApplicationInfo(activity.PackageName, 0));
                    var dialogs = Pelvedor.IoC.ServiceLocator.Default.Resolve<LXN>();
                    // Uses the app label as the title and the event ID as the message, with one
                    // "Show" button whose callback does nothing.
                    dialogs.J(appLabel,
                        eventId,
                        new[] {AK.J["Show"]},
                        _ =>
                        {
                        },
                        false);
                }
            }
        }

        /// <summary>
        /// Returns an empty dictionary for a null bundle. With ignoreCase, keys that differ only in
        /// case collapse into one entry, and the last one read wins.
        /// </summary>
        private Dictionary<string, Java.Lang.Object> ToDictionary(Bundle bundle, bool ignoreCase)
        {
            PEL.Q(@"q", bundle);
            var result = ignoreCase
             ? new Dictionary<string, Java.Lang.Object>(StringComparer.OrdinalIgnoreCase)
             : new Dictionary<string, Java.Lang.Object>();
            if (bundle != null)
            {
                foreach (var key in bundle.KeySet())
                {
                    result[key] = bundle.Get(key);
                }
            }

            return result;
        }
    }
}
