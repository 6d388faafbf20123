/*
 * Declares a notifier that shows titled messages, optionally typed and timed, or with buttons and
 * a callback taking an int.
 */
namespace A
{
	internal interface INotifier
	{
		void Notify(string title, string message);
		void Notify(string title, string message, NotificationType type);
		void Notify(string title, string message, int duration);

		void Notify(string title, string message, NotificationType type, int duration);
		void Notify(string title, string message, System.Action<int> callback, params string[] buttons);
	}
}
