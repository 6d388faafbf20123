using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// The members of <see cref="IUIService"/> under the names of A/ModalViewService: H closes all alert messages,
	/// R shows a modal view (of an item or a controller, with or without options), X shows an alert message,
	/// N dismisses a modal view and Q dismisses one with a callback.
	/// </summary>
	internal partial interface IUIService
	{
		void H() => CloseAllAlertMessages();

		void R(ApplicationItem applicationItem) => ShowModalView(applicationItem);

		void R(ApplicationItem applicationItem, ModalViewOptions options) => ShowModalView(applicationItem, options);

		void R(object controllerInstance) => ShowModalView(controllerInstance);

		void R(object controllerInstance, ModalViewOptions options) => ShowModalView(controllerInstance, options);

		void X(string title, string message, string[] buttons, Action<int> onButtonClickHandler = null, bool cancelable = false)
			=> ShowAlertMessage(title, message, buttons, onButtonClickHandler, cancelable);

		void N(object controllerInstance) => DismissModalView(controllerInstance);

		void Q(object controllerInstance, Action callback) => DismissModalViewWithCallback(controllerInstance, callback);
	}
}
