/*
 * Declares scheduling and cancelling reminders by Guid id, and handling an Android Bundle along
 * with a flag saying whether it came at launch. The second Schedule overload takes no message.
 */
using System;
using Android.OS;

namespace A
{
	internal interface IReminderScheduler
	{
		void Schedule(Guid id, string title, string message, DateTime date, string data, Pelvedor.ArgumentStore repeat);

		/// <summary>
		/// kind defaults to None (no repeat), as INotificationServiceAndroid's repeatInterval.
		/// </summary>
		void Schedule(Guid id, string title, DateTime date, string data, Pelvedor.ArgumentStore repeat, Pelvedor.Services.LocalNotificationRepeatInterval kind = Pelvedor.Services.LocalNotificationRepeatInterval.None);

		void Cancel(Guid id);

		void Handle(Bundle extras, bool fromLaunch);
	}
}
