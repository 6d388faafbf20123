using System;
using Android.Content;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The name that copies (the content locks FZN, JZN, TZN; YUN, WebPageView, ZKL, QRHistoryPage, MessagesPage)
	/// give the alert dialogs, Pelvedor.DWAlertView: N is Show on a context with one button and its handler.
	/// </summary>
	internal static class NS
	{
		internal static void N(Context context, string title, string message, string positiveButton, EventHandler<DialogClickEventArgs> positiveButtonPressed)
		{
			DWAlertView.Show(context, title, message, positiveButton, positiveButtonPressed);
		}
	}
}
