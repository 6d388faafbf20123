using System;
using Android.OS;

namespace Pelvedor.Services
{

    /// <summary>
    /// Only the overload without a title accepts a repeatInterval, which defaults to None, so a
    /// notification created with an explicit title cannot repeat through this contract. Ids are
    /// Guids, and CancelLocalNotification takes the same Guid to identify which notification to
    /// cancel. ProcessNotification takes a flag for calls from FinishedLaunching, because command
    /// execution differs there.
    /// </summary>
    internal interface INotificationServiceAndroid
    {

        /// <summary>
        /// Create a local notification
        /// </summary>
        /// <param name="id">Id of the notification</param>
        /// <param name="title">Message/title for the notification</param>
        /// <param name="message">Message/body for the notification</param>
        /// <param name="fireDate">The time the notification will fire</param>
        /// <param name="action">The action to perform when the notification is selected</param>
        /// <param name="arguments">The arguments for the action</param>
        void CreateLocalNotification(Guid id, string title, string message, DateTime fireDate, String action, ArgumentStore arguments);

        /// <summary>
        /// Create a local notification, with the title from the ApplicationBrand.
        /// </summary>
        /// <param name="id">Id of the notification</param>
        /// <param name="message">Message/body for the notification</param>
        /// <param name="fireDate">The time the notification will fire</param>
        /// <param name="action">The action to perform when the notification is selected</param>
        /// <param name="arguments">The arguments for the action</param>
        void CreateLocalNotification(Guid id, string message, DateTime fireDate, String action, ArgumentStore arguments, LocalNotificationRepeatInterval repeatInterval = LocalNotificationRepeatInterval.None);


        /// <summary>
        /// Cancels a local notifcation.
        /// </summary>
        /// <param name="id">The notificatin id.</param>
        void CancelLocalNotification(Guid id);



        /// <summary>
        /// Processes the notification. Notifications can come from Universallink, push or local notifications.
        /// This method handles notifications in all cases.
        /// </summary>
        /// <param name="notificationBundle">The notification bundle.</param>
        /// <param name="triggeredFromFinishedLaunching">Set to true if this is called from FinishedLaunching, as it differs how the commands are executed.</param>
        void ProcessNotification(Bundle notificationBundle, bool triggeredFromFinishedLaunching);


    }
}
