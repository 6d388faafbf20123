/*
 * Contract for scheduling and cancelling local notifications by Guid, and for handling a
 * notification from an Android Bundle.
 */
namespace A
{
    using Android.OS;
    using Pelvedor;
    using System;

    internal interface ILocalNotificationScheduler
    {
        void Schedule(Guid id, string title, string message, DateTime date, string sound, Pelvedor.ArgumentStore target);
        /// <summary>
        /// This overload omits the title and takes a kind, which defaults to
        /// NotificationKind.Default.
        /// </summary>
        void Schedule(Guid id, string message, DateTime date, string sound, Pelvedor.ArgumentStore target, NotificationKind kind = NotificationKind.Default);
        void Cancel(Guid id);
        void HandleNotification(Bundle extras, bool fromLaunch);
    }
}
