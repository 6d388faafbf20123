using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Support.V4.App;
using Pelvedor.IoC;
using Pelvedor.Services;
using Xunit;

namespace Tests.Notifications
{
	// A local notification as the app's scripts ask for one (AppData.Services.INotificationService): the Android
	// service sets an alarm, the alarm's broadcast reaches AlarmBroadcastReceiver, which posts the notification.
	// The services are registered as their [ServiceRegistration] says: the program's own scan stops at the attribute's
	// hidden string (tests/Start).
	[Collection("Device")]
	public class LocalNotificationTests
	{
		[Fact]
		public void ANotificationDueNowIsPostedWhenItsAlarmGoesOff()
		{
			ServiceLocator.Default.RegisterType(typeof(INotificationService), typeof(NotificationService), null, RegistrationType.Singleton);
			ServiceLocator.Default.RegisterType(typeof(INotificationServiceAndroid), typeof(NotificationServiceAndroid), null, RegistrationType.Singleton);

			Guid id = ServiceLocator.Default.Resolve<INotificationService>().CreateLocalNotification("Doors open at eight", DateTime.Now, null, null);

			// The device's list of posted notifications, kept by the stand-in under the id the receiver posts with.
			var posted = (Dictionary<int, Notification>)typeof(NotificationManagerCompat).GetField("posted", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Notification notification = null;
			for (var clock = Stopwatch.StartNew(); notification == null && clock.ElapsedMilliseconds < 5000; Thread.Sleep(20))
				lock (posted)
					posted.TryGetValue(id.ToString().GetHashCode(), out notification);

			Assert.NotNull(notification);
			Assert.Equal("Doors open at eight", notification.Extras.GetString(Notification.ExtraText));
			Assert.Equal(Android.App.Application.Context.PackageName, notification.Extras.GetString(Notification.ExtraTitle));
		}
	}
}
