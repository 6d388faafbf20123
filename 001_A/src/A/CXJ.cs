// CXJ is the name that copies of the framework in this folder (PlatformServices, UserProfileWidget's
// QuickReportWidget) give to the alert service, Pelvedor.Services.IUIService; the alias makes both one
// interface. Their Y is ShowAlertMessage. (XZJ.LayoutFactories's CXJ, a pager fragment, is another class.)
global using CXJ = Pelvedor.Services.IUIService;

namespace A
{
	using System;

	internal static class CXJExtensions
	{
		/// <summary>
		/// ShowAlertMessage under the name Y that the copies give it.
		/// </summary>
		internal static void Y(this Pelvedor.Services.IUIService service, string title, string message, string[] buttons, Action<int> onButtonClickHandler = null, bool cancelable = false)
		{
			service.ShowAlertMessage(title, message, buttons, onButtonClickHandler, cancelable);
		}
	}
}
