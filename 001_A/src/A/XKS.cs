/*
 * Signals a notification with no arguments and no return value.
 */
namespace A
{
	internal delegate void NotificationHandler();
}
