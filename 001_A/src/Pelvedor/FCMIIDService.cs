/*
 * Handles a refreshed Firebase instance ID token. Once MitaDex is online, it saves the token as
 * "devicetoken", then starts a background task that either registers the token for push or
 * disables push, depending on the notification service's enabled flag.
 */
using System;
using Android.App;
using Firebase.Iid;

namespace Pelvedor
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	public class FCMIIDService : FirebaseInstanceIdService
	{
		public override void OnTokenRefresh()
		{
			var refreshedToken = FirebaseInstanceId.Instance.Token;
			SendRegistrationToServer(refreshedToken);
		}

		void SendRegistrationToServer(string token)
		{
			// Before MitaDex or its DreamApp exists, the token is neither saved nor registered,
			// and the method simply returns.
			if (AppData.MitaDex?.DreamApp == null)
			{
				Log.Trace("App is not yet online. SetupAsync should pick it up.");
				return;
			}
			try
			{
				Log.Trace("Token(firebase) {0} registered for user: {1}", token, DataModel.AMUser.Current?.Id);
				SystemInfo.SaveSetting("devicetoken", token);
				if(AppData.Services.INotificationService.NotificationsEnabled)
				{
					// The token travels to the task as its state object and is cast back to a
					// string inside the delegate.
					AppData.MitaDex.StartTask(delegate (ProgressCallback progress, object state)
					{
						AppData.MitaDex.RegisterPushnotification((string)state);
					}, token);

				} else
				{

					AppData.MitaDex.StartTask(delegate (ProgressCallback progress, object state)
					{
						AppData.Services.INotificationService.DisablePushNotifications();
					});
				}

			}
			catch (Exception ex)
			{
				Log.Info(ex.Message);
			}
		}
	}
}
