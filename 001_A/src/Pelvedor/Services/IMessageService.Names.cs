using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// The members of <see cref="IMessageService"/> under the name that the copies give them: each Q is the
	/// ShowMessage of the same arguments.
	/// </summary>
	internal partial interface IMessageService
	{
		void Q(string title, string message) => ShowMessage(title, message);

		void Q(string title, string message, MessageType messageType) => ShowMessage(title, message, messageType);

		void Q(string title, string message, int timeout) => ShowMessage(title, message, timeout);

		void Q(string title, string message, MessageType messageType, int timeout) => ShowMessage(title, message, messageType, timeout);

		void Q(string title, string message, Action<int> callBack, params string[] buttons) => ShowMessage(title, message, callBack, buttons);
	}
}
