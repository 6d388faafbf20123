/*
 * Declares an alert presenter whose overloads add a message type, an integer duration, or a
 * callback with button captions.
 */
namespace A {
	using System;

	internal interface IAlertPresenter {

		void Show(string title, string message);
		void Show(string title, string message, Pelvedor.Services.MessageType style);
		void Show(string title, string message, int duration);
		void Show(string title, string message, Pelvedor.Services.MessageType style, int duration);
		/// <summary>
		/// The buttons parameter is a params array, so captions may be listed inline or left out.
		/// </summary>
		void Show(string title, string message, Action<int> callback, params string[] buttons);
	}
}
