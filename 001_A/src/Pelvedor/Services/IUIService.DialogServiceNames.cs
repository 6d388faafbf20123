using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// The members of <see cref="IUIService"/> under the names of A/DialogService: O shows an alert message.
	/// </summary>
	internal partial interface IUIService
	{
		void O(string title, string message, string[] buttons, Action<int> onButtonClickHandler = null, bool cancelable = false)
			=> ShowAlertMessage(title, message, buttons, onButtonClickHandler, cancelable);
	}
}
