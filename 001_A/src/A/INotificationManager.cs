/*
 * Contract for notifications: initialization for an optional application, scheduling and
 * cancelling by Guid, command library registration, category subscriptions, and device
 * registration, mostly in sync and async pairs.
 */
using System;
using System.Threading.Tasks;

namespace A
{
    internal interface INotificationManager
    {
        bool IsEnabled { get; set; }
        string DeviceToken { get; set; }
        Task InitializeAsync(Pelvedor.ApplicationInfo application = null);
        /// <summary>
        /// Returns a Guid that CancelNotification accepts; the next overload takes a
        /// caller-supplied id instead. Repeat defaults to None.
        /// </summary>
        Guid ScheduleNotification(string message, DateTime date, string url, Pelvedor.ArgumentStore data, RepeatInterval repeat = RepeatInterval.None);
        Guid ScheduleNotification(Guid id, string message, DateTime date, string url, Pelvedor.ArgumentStore data, RepeatInterval repeat = RepeatInterval.None);
        void CancelNotification(Guid id);
        void HandleNotification(string payload);
        void RegisterCommandLibrary(Type libraryType);
        void RegisterCommandLibrary<T>() where T : Pelvedor.ICommandMethodLibrary;
        bool Subscribe(Guid categoryId);
        Task<bool> SubscribeAsync(Guid categoryId);
        bool Unsubscribe(Guid categoryId);
        Task<bool> UnsubscribeAsync(Guid categoryId);
        bool Register();
        Task<bool> RegisterAsync();
        bool Unregister();
        Task<bool> UnregisterAsync();
    }
}
