using System;
using System.Threading.Tasks;
using Pelvedor.DataModel;

namespace Pelvedor.Services
{
    /// <summary>
    /// Interfac for the NotificationService, which handles local and push notifications.
    /// </summary>
    internal interface INotificationService
    {

        /// <summary>
        /// Gets or sets a value indicating whether 
        /// notifications are enabled (permitted).
        /// </summary>
        /// <value>
        /// true if notifications are enabled; otherwise, false.
        /// </value>
        bool NotificationsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the notification token.
        /// </summary>
        /// <value>The notification token.</value>
        String NotificationToken { get; set; }

        /// <summary>
        /// Sets up the notification service for push notifications.
        /// </summary>
        Task SetupAsync(ApplicationInfo app = null);

        /// <summary>
        /// Create a local notification.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="fireDate">The fireDate.</param>
        /// <param name="action">The action.</param>
        /// <param name="arguments">The arguments.</param>
        /// <param name="repeatInterval">The repeatInterval. Optional.</param>
        Guid CreateLocalNotification(string message, DateTime fireDate, String action, ArgumentStore arguments, LocalNotificationRepeatInterval repeatInterval = LocalNotificationRepeatInterval.None);

        /// <summary>
        /// Create a local notification.
        /// </summary>
        /// <param name="notificationId">The notification id.</param>
        /// <param name="message">The message.</param>
        /// <param name="fireDate">The fireDate.</param>
        /// <param name="action">The action.</param>
        /// <param name="arguments">The arguments.</param>
        /// <param name="repeatInterval">The repeatInterval. Optional.</param>
        Guid CreateLocalNotification(Guid notificationId, string message, DateTime fireDate, String action, ArgumentStore arguments, LocalNotificationRepeatInterval repeatInterval = LocalNotificationRepeatInterval.None);


        /// <summary>
        /// Cancels a local notifcation.
        /// </summary>
        /// <param name="id">The notificatin id.</param>
        void CancelLocalNotification(Guid id);

        /// <summary>
        /// Receives only the action string. The ArgumentStore passed to CreateLocalNotification is
        /// not part of this call, so a handler needing more than the action has to get it some
        /// other way.
        /// </summary>
        void HandleNotificationAction(String action);
        /// <summary>
        /// Accepts any Type, so nothing at compile time checks that it implements
        /// ICommandMethodLibrary. The generic overload below enforces that through its constraint;
        /// prefer it when the type is known statically.
        /// </summary>
        void RegisterCommandLibrary(Type commandLibraryType);

        /// <summary>
        /// There is no new() constraint, so TLibrary need not have a public parameterless
        /// constructor, and an interface or abstract type also satisfies the constraint.
        /// </summary>
        void RegisterCommandLibrary<TLibrary>() where TLibrary : ICommandMethodLibrary;

        /// <summary>
        /// Subscribes to the category block for push notifications.
        /// </summary>
        /// <param name="categoryId">Block id which uniquly identify the category</param>
        /// <returns>True if success otherwise false.</returns>
        bool SubscribeToCategory(Guid categoryId);

        /// <summary>
        /// Subscribes to the category block for push notifications.
        /// </summary>
        /// <param name="categoryId">Block id which uniquly identify the category</param>
        /// <returns>True if success otherwise false.</returns>
        Task<bool> SubscribeToCategoryAsync(Guid categoryId);

        /// <summary>
        /// Unsubscribes from the category block for push notifications.
        /// </summary>
        /// <param name="categoryId">Block id which uniquly identify the category</param>
        /// <returns>True if success otherwise false.</returns>
        bool UnsubscribeFromCategory(Guid categoryId);

        /// <summary>
        /// Unsubscribes from the category block for push notifications.
        /// </summary>
        /// <param name="categoryId">Block id which uniquly identify the category</param>
        /// <returns>True if success otherwise false.</returns>
        Task<bool> UnsubscribeFromCategoryAsync(Guid categoryId);


        /// <summary>
        /// Enables pushinotifications
        /// </summary>
        /// <returns>True if the subscription was successfull, otherwise false.</returns>
        bool EnablePushNotifications();


        /// <summary>
        /// Enables pushinotifications
        /// </summary>
        /// <returns>True if the subscription was successfull, otherwise false.</returns>
        Task<bool> EnablePushNotificationsAsync();

        /// <summary>
        /// Disables push notifications
        /// </summary>
        bool DisablePushNotifications();

        /// <summary>
        /// Disables push notifications
        /// </summary>
        Task<bool> DisablePushNotificationsAsync();
    }
}
