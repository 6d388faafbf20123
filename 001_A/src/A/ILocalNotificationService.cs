using Android.OS;
using System;

namespace A {
    /// <summary>
    ///     Interface for adding, removing, and updating local notifications
    /// </summary>
    internal interface ILocalNotificationService {
        /// <summary>
        /// Schedules the notification under the caller's id, so Cancel can remove it later.
        /// </summary>
        void Schedule(Guid id, string title, string message, DateTime date, string url, Pelvedor.ArgumentStore data);
        /// <summary>
        /// This overload has no title and can repeat at a RepeatInterval.
        /// </summary>
        void Schedule(Guid id, string message, DateTime date, string url, Pelvedor.ArgumentStore data, RepeatInterval repeat = RepeatInterval.None);
        void Cancel(Guid id);
        /// <summary>
        ///     Called from static MainActivity
        /// </summary>
        void HandleNotification(Bundle extras, bool fromLaunch);
    }
}
