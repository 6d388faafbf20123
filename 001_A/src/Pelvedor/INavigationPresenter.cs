/*
 * Contract for going back, navigating to a target with an optional completion callback, showing
 * titled options, and presenting modal views.
 */
using System;
using Pelvedor.Services;
using ViewController = Pelvedor.WidgetBase;

namespace Pelvedor
{
	interface INavigationPresenter
	{
		void GoBack();
		void Navigate(object target);
		void NavigateWithCallback(object target, Action completed);
		void ShowOptions(string title, string message, string[] options, Action<int> selectionHandler = null, bool cancelable = false);
		void PresentModal(ViewController viewController);
		void PresentModal(ViewController viewController, ModalViewOptions options);
		void PresentModal(object target);
		void PresentModal(object target, ModalViewOptions options);
	}
}
