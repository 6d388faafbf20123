using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// The members of <see cref="IUIService"/> under the names that the copies give them: J shows an alert message.
	/// </summary>
	internal partial interface IUIService
	{
		void J(string title, string message, string[] buttons, Action<int> onButtonClickHandler = null, bool cancelable = false)
			=> ShowAlertMessage(title, message, buttons, onButtonClickHandler, cancelable);
	}
}
