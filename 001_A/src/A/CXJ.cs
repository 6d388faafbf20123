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
