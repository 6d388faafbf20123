/*
 * Shows user messages and dialogs as the registered IMessageService singleton. Each ShowMessage
 * overload forwards to the four-argument form, filling in Information and 2000 as defaults, and
 * that form shows a notification through Notifications.Show with the title and message.
 */
using System;
using Android.Runtime;
using Pelvedor.IoC;

namespace A.MitaDex.Android
{
	[Preserve(AllMembers = true)]
	[RegisterService(typeof(IMessageService), RegistrationType.Singleton, null)]
	internal sealed class MessageService : IMessageService
	{
		public MessageService ()
		{
		}

		public void ShowMessage (string title, string message)
		{
			ShowMessage (title, message, MessageType.Information);
		}

		public void ShowMessage (string title, string message, MessageType messageType)
		{
			ShowMessage (title, message, messageType, 2000);
		}

		public void ShowMessage (string title, string message, int duration)
		{
			ShowMessage (title, message, MessageType.Information, duration);
		}

		public void ShowMessage (string title, string message, MessageType messageType, int duration)
		{
			Notifications.Show (title, message);
		}

		public void ShowDialog (string title, string message, Action<int> onButtonClicked, params string[] buttons)
		{
			// Each call creates a new dialog service from the factory and shows the given buttons,
			// passing an int to onButtonClicked.
			IDialogService dialog = UIServices.ApplicationActionFactory.CreateA<IDialogService> ();
			dialog.Show (title, message, buttons, onButtonClicked, false);
		}
	}
}
