// LXN is the name that copies of the framework in A/ (AppState.Services in UBL.ZBL, AZN, YUN, DZN,
// RegisteredUsersList, AlarmScheduler, WebserviceDataProvider, WAN) give to the UI service, the one that
// AppData.Services hands out as IUIService: the alias makes both names one interface, and the part below gives
// its member the name that the copies call.
global using LXN = Pelvedor.Services.IUIService;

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
