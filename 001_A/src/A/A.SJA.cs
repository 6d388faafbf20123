namespace A
{
	/// <summary>
	/// Type of notification to present.
	/// </summary>
	internal enum NotificationType : int
	{
		/// <summary>
		/// Severity levels for user notifications.
		/// </summary>
		Info,
		Warning,
		Error
	};
}
