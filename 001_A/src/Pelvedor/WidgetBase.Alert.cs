using System;
using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor
{
	partial class WidgetBase
	{
		/// <summary>
		/// Shows an alert with the given title, message and buttons; the handler gets the index of the
		/// button pressed. Screens of an older framework version call this for the UI service's alert
		/// message.
		/// </summary>
		protected void ShowAlert(string title, string message, string[] buttons = null, Action<int> onButtonClickHandler = null)
		{
			ServiceLocator.Default.Resolve<IUIService>().ShowAlertMessage(title, message, buttons, onButtonClickHandler);
		}
	}
}
