/*
 * Declares navigation: going back, showing views, and closing views with a callback. It also shows
 * option dialogs, which report an int through onSelected, and modal views with or without options.
 */
using System;
using Pelvedor.Services;

namespace A
{
	internal interface INavigationService
	{
		void GoBack();

		void Show(object view);

		void Close(object view, Action onClosed);

		void ShowOptions(string title, string message, string[] options, Action<int> onSelected = null, bool cancelable = false);

		void ShowModal(XGT view);

		void ShowModal(XGT view, ModalViewOptions options);

		void ShowModal(object view);

		void ShowModal(object view, ModalViewOptions options);
	}
}
