namespace Pelvedor.Services
{
    /// <summary>
    /// The interval at which a local notification is repeated.
    /// </summary>
    internal enum LocalNotificationRepeatInterval
    {
        /// <summary>
        /// None is zero, so it is the default value and also CreateLocalNotification's default
        /// argument.
        /// </summary>
        None,
        Second,
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year
    }
}
