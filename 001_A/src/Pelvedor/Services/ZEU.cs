// ZEU is the name that A/DialogService (a copy of Pelvedor.Services.MessageService, registered for HVU) gives to the
// UI service it resolves for a message with buttons: the alias makes both names one interface, and the part below
// gives its member the name that the copy calls.
global using ZEU = Pelvedor.Services.IUIService;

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
