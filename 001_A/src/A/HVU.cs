using System;

namespace A
{
	/// <summary>
	/// The dialog service as copies of the framework in this folder resolve it (ReferenceController, gazzo_): the
	/// framework's IDialogService with Show named N and the message kind ENB; A.DialogService registers for it.
	/// </summary>
	internal interface HVU
	{
		void N(string title, string message);

		void N(string title, string message, ENB kind);

		void N(string title, string message, int duration);

		void N(string title, string message, ENB kind, int duration);

		/// <summary>
		/// callback receives the index of the pressed button within buttons.
		/// </summary>
		void N(string title, string message, Action<int> callback, params string[] buttons);
	}
}
