/*
 * Schedules, cancels and handles local notifications on Android through AlarmManager.
 * CreateLocalNotification builds a broadcast intent for AlarmBroadcastReceiver that carries the
 * message, the app label as title, the id and the string-converted arguments. It wraps that intent
 * in a PendingIntent keyed by the id's hash code and sets a one-shot or repeating RTC wakeup
 * alarm. CancelLocalNotification rebuilds a PendingIntent with the same receiver and key and
 * cancels it. ProcessNotification reads a received bundle and may navigate to an application item,
 * run a command through the injected INotificationService, or show the message as an alert.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using static Pelvedor.AppData.Services;
using Pelvedor.IoC;
using Pelvedor.Services;
using MitaDex;
using Environment = Pelvedor.Environment;

namespace Pelvedor.Services
{
	[IoC.ServiceRegistration(typeof(INotificationServiceAndroid), RegistrationType.Singleton)]
	internal class NotificationServiceAndroid : INotificationServiceAndroid
	{
		/// <summary>
		/// Receives the expanded command strings that ProcessNotification builds.
		/// </summary>
		readonly INotificationService notificationService;

		private NotificationServiceAndroid() { }

		public NotificationServiceAndroid(INotificationService notificationService)
		{
			Arg.NotNull("notificationService", notificationService);
			this.notificationService = notificationService;
		}

		#region INotificationService implementation

		public void CreateLocalNotification(Guid id, string title, string message, DateTime fireDate, string action, ArgumentStore arguments)
        {
            // Forwards with no repeat interval.
            CreateLocalNotification (id, message, fireDate, action, arguments, LocalNotificationRepeatInterval.None);
        }

        public void CreateLocalNotification(Guid id, string message, DateTime fireDate, string action, ArgumentStore arguments,
            LocalNotificationRepeatInterval repeatInterval = LocalNotificationRepeatInterval.None)
        {
			var ctx = Application.Context;

			var alarmIntent = new Intent(ctx, typeof(AlarmBroadcastReceiver));
            alarmIntent.PutExtra ("message", message);
            alarmIntent.PutExtra ("title", ctx.PackageManager.GetApplicationLabel (
						    ctx.PackageManager.GetApplicationInfo (ctx.PackageName, 0)));
            
			var alarmManager = (AlarmManager)ctx.GetSystemService(Context.AlarmService);

			// The id travels as a string so the receiving side can tell which notification fired.
			alarmIntent.PutExtra("__AMLocalNotificationId", id.ToString());

            if (arguments != null)
            {
                foreach (var kvp in arguments)
                {
                    try
                    {
                        // Each argument is converted with Global.DBString, and empty results are
                        // skipped. A conversion that throws is logged at debug level and skipped,
                        // so one bad value does not stop the others or the scheduling.
                        var stringValue = Global.DBString(kvp.Value);
                        if (!string.IsNullOrEmpty(stringValue))
                        {
                            alarmIntent.PutExtra(kvp.Key, stringValue);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(ex);
                    }
                }
            }
            // The request code is the id's hash code. With UpdateCurrent, scheduling the same id
            // again replaces the extras of the matching PendingIntent instead of creating a second
            // one.
            var alarmPendingIntent =  PendingIntent.GetBroadcast(ctx, id.GetHashCode(), alarmIntent, PendingIntentFlags.UpdateCurrent);

			// RTC alarms take milliseconds since the Unix epoch in UTC, so fireDate is converted
			// to universal time before the epoch is subtracted.
			var fireTime = (long)(fireDate.ToUniversalTime()-new DateTime(1970,1,1)).TotalMilliseconds;

			// An interval of 0 means fire once. Otherwise it holds the repeat period in
			// milliseconds; for example, Day gives 86,400,000.
			long interval = 0;

			switch (repeatInterval)
			{
				case LocalNotificationRepeatInterval.Second: interval += (long)TimeSpan.FromSeconds(1).TotalMilliseconds; break;
				case LocalNotificationRepeatInterval.Minute: interval += (long)TimeSpan.FromMinutes(1).TotalMilliseconds; break;
				case LocalNotificationRepeatInterval.Hour: interval += (long)TimeSpan.FromHours(1).TotalMilliseconds; break;
				case LocalNotificationRepeatInterval.Day: interval += (long)TimeSpan.FromDays(1).TotalMilliseconds; break;
				case LocalNotificationRepeatInterval.Week: interval += (long)TimeSpan.FromDays(7).TotalMilliseconds; break;
			}



			#pragma warning disable 612,618
			if(interval == 0)
				alarmManager.Set (AlarmType.RtcWakeup, fireTime, alarmPendingIntent);
			else
            	alarmManager.SetRepeating (AlarmType.RtcWakeup, fireTime, interval, alarmPendingIntent);
			#pragma warning restore 612,618
		}

		public void CancelLocalNotification(Guid id)
		{
			var ctx = Application.Context;
			var alarmManager = (AlarmManager)ctx.GetSystemService(Context.AlarmService);

			var alarmIntent = new Intent(ctx, typeof(AlarmBroadcastReceiver));
			
			// Extras are not part of PendingIntent matching, so a bare intent for the same
			// receiver with the same request code finds the scheduled alarm.
			var alarmPendingIntent =  PendingIntent.GetBroadcast(ctx, id.GetHashCode(), alarmIntent, PendingIntentFlags.UpdateCurrent);
			alarmManager.Cancel(alarmPendingIntent);
		}

		/// <summary>
		/// Handles the payload in a fixed order: application navigation, then the command, then the
		/// alert. A navigation or a stored start location clears showAlert, so the message is not
		/// shown on top of it.
		/// </summary>
		public void ProcessNotification(Bundle bundle, bool triggeredFromFinishedLaunching)
		{
            var showAlert = true;

			var payload = GetPayloadFromIntent(bundle);

			if (payload == null)
				return;

			if(payload.ContainsKey("ApplicationItemId"))
			{
				var appId = Global.DBString(payload["ApplicationItemId"]);
				if(appId != null)
				{
					var currentApp = ServiceLocator.Default.Resolve<IApplicationService>().CurrentApplication;
					// With no application loaded, the id is stored as the start location instead
					// of navigating now.
					if(currentApp == null || currentApp == ApplicationInfo.Empty)
					{
					    showAlert = false;
						RuntimeBase.Base.StartLocation = Global.DBGuid(appId.ToString());
					}
					else if(!currentApp.IsUserLoginRequired ||AppData.Services.IApplicationUserAccountService.HasRequiredAuthorizationLevel(Environment.AuthorizationLevel.Authorized))
					{
						showAlert = false;
						UIManager.NavigateTo(appId);
					}
				}
			}

			if(payload.ContainsKey("command"))
			{
				var commandValue = Global.DBString(payload["command"]);
				if(commandValue != null) 
				{
					var commandValueString = commandValue.ToString();
					
					// "{n:fl}" becomes the bool as text. For example, "open:{n:fl}" on a launch
					// becomes "open:True". "{n:ms}" becomes the message, but only when one is
					// present.
					if(commandValueString.Contains("{n:fl}"))
						commandValueString = commandValueString.Replace("{n:fl}", triggeredFromFinishedLaunching.ToString());

					if(commandValueString.Contains("{n:ms}") && payload.ContainsKey("message"))
					{
						var messageValue = Global.DBString(payload["message"]);
						if(messageValue != null) 
							commandValueString = commandValueString.Replace("{n:ms}", messageValue);
					}

					notificationService.HandleNotificationAction(commandValueString);
				}
			}

            if (payload.ContainsKey("message"))
            {
                var messageValue = Global.DBString(payload["message"]);
                if(!string.IsNullOrEmpty(messageValue) && showAlert)
                {   
                    var uiService = ServiceLocator.Default.Resolve<IUIService>();

                    var activity = Runtime.ApplicationInstance.CurrentActivity;

                    var title = activity.PackageManager.GetApplicationLabel (
                            activity.PackageManager.GetApplicationInfo (activity.PackageName, 0));

                    // The title is the application label, and the only button is the localized
                    // "Ok".
                    uiService.ShowAlertMessage(title, messageValue, new string[] { L.S["Ok"] }, (btn) => {}, false);
                }
            }
		}

        private Dictionary<string, Java.Lang.Object> GetPayloadFromIntent (Bundle bundle)
        {
            // Keys are matched ignoring case, so "Message" and "message" are the same key. A null
            // bundle yields an empty dictionary.
            var result = new Dictionary<string, Java.Lang.Object> (StringComparer.OrdinalIgnoreCase);
            if (bundle != null) {
                foreach (var key in bundle.KeySet()) {
                    result [key] = bundle.Get (key);
                }
            }
            return result;
        }
		#endregion
	}
}
