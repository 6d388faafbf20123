// HWJ is the name that other copies of the framework in A/ (AppState.Services in AppState.2, HBJ, LOT,
// LijstDetail_Fragment, QRScan, and A/ModalViewService, a repeat of UIService) give to the UI service that
// AppData.Services hands out as IUIService: the alias makes both names one interface, and the part below gives its
// members the names that those copies call.
global using HWJ = Pelvedor.Services.IUIService;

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
