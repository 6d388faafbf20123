/*
 * Schedules and cancels notifications by Guid and handles an Android Bundle of extras. The second
 * Schedule has no title but a repeat interval defaulting to None.
 */
using System;
using Android.OS;

namespace A
{
    internal interface INotificationScheduler
    {
        void Schedule(Guid id, string title, string message, DateTime date, string url, Pelvedor.ArgumentStore options);
        void Schedule(Guid id, string message, DateTime date, string url, Pelvedor.ArgumentStore options, NotificationRepeatInterval repeat = NotificationRepeatInterval.None);
        void Cancel(Guid id);
        void Handle(Bundle extras, bool fromLaunch);
    }
}
