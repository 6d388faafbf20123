/*
 * Shows Android alert dialogs with a title, a message and up to three buttons, or a list of
 * choices. The Show overloads hand their work to UIManager.Execute or to an activity's
 * RunOnUiThread, and each Show path builds its dialog in a local ShowMessage delegate. When no
 * context is available, that delegate subscribes to UIManager.OnActivityWired and detaches itself
 * on its first run. A queued dialog therefore appears once, using the context passed to the event.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IOPath = System.IO.Path;
using Android.Graphics;
using Android.Graphics.Drawables;
using AlertDialog = Android.App.AlertDialog;

namespace Pelvedor
{
	internal class DWAlertView
	{
		/// <summary>
		/// ShowMessage is declared null first so the lambda can refer to itself and detach from
		/// OnActivityWired before building the dialog, which keeps a queued dialog from showing
		/// more than once.
		/// </summary>
		private static void InternalShow(Context context, string title, string message, Action OnClick = null)
		{
			Action<Context> ShowMessage = null;
			ShowMessage = c =>
			{
				UIManager.OnActivityWired -= ShowMessage;
				using (var builder = new AlertDialog.Builder(c))
				{
					var alert = builder.Create();
					alert.SetTitle(title ?? string.Empty);
					alert.SetMessage(message ?? string.Empty);
					alert.SetButton(L.S["OK"], (a, b) => OnClick.Dispatch());
					alert.Show();
				}
			};

			if (context != null)
				ShowMessage(context);
			else
				UIManager.OnActivityWired += ShowMessage;
		}

		internal static void Show(string title, string message)
		{
			Show(title, message, null);
		}

		internal static void Show(string title, string message, Action OnClick)
		{
			// With no application instance the context is null, so the dialog waits for
			// OnActivityWired.
			UIManager.Execute(() => InternalShow(Runtime.ApplicationInstance == null ? null : Runtime.ApplicationInstance.BaseContext, title, message, OnClick));
		}
		internal static void Show(Context context, string title, string message)
		{
			Show(context, title, message, null);
		}

		/// <summary>
		/// Only an Activity context shows anything; any other context returns without a dialog. The
		/// activity's UI thread runs InternalShow directly, not through UIManager.Execute.
		/// </summary>
		internal static void Show(Context context, string title, string message, Action OnClick)
		{
			var activity = context as Activity;
			if (activity != null)
				activity.RunOnUiThread(() => InternalShow(context, title, message, OnClick));
		}

		/// <summary>
		/// Each button is added only when its text is non-empty, so the defaults give a dialog with
		/// no buttons.
		/// </summary>
		private static void InternalShow(Context context, string title, string message, string positiveButton = "", EventHandler<DialogClickEventArgs> positiveButtonPressed = null, string negativeButton = "", EventHandler<DialogClickEventArgs> negativeButtonPressed = null, string neutralButton = "", EventHandler<DialogClickEventArgs> neutralButtonPressed = null)
		{
			Action<Context> ShowMessage = null;
			ShowMessage = c =>
			{
				UIManager.OnActivityWired -= ShowMessage;
				using (var builder = new AlertDialog.Builder(c))
				{
					var alert = builder.Create();
					alert.SetTitle(title ?? string.Empty);
					alert.SetMessage(message ?? string.Empty);
					if (!string.IsNullOrEmpty(positiveButton))
					{
						alert.SetButton((int)DialogButtonType.Positive, positiveButton, positiveButtonPressed);
					}
					if (!string.IsNullOrEmpty(negativeButton))
					{
						alert.SetButton((int)DialogButtonType.Negative, negativeButton, negativeButtonPressed);
					}
					if (!string.IsNullOrEmpty(neutralButton))
					{
						alert.SetButton((int)DialogButtonType.Neutral, neutralButton, neutralButtonPressed);
					}
					alert.Show();
				}
			};

			if (context != null)
				ShowMessage(context);
			else
				UIManager.OnActivityWired += ShowMessage;
		}

		internal static void Show(Context context, string title, string message, string positiveButton = "", EventHandler<DialogClickEventArgs> positiveButtonPressed = null, string negativeButton = "", EventHandler<DialogClickEventArgs> negativeButtonPressed = null, string neutralButton = "", EventHandler<DialogClickEventArgs> neutralButtonPressed = null)
		{
			// Parameters pass through unchanged; InternalShow decides which of the three button
			// slots to add.
			UIManager.Execute(() => InternalShow(context, title, message, positiveButton, positiveButtonPressed, negativeButton, negativeButtonPressed, neutralButton, neutralButtonPressed));
		}

		/// <summary>
		/// Maps the preset to buttons: every Cancel goes in the neutral slot and is reported
		/// through neutralButtonPressed, No uses the negative slot, and OK, Dissmiss or any other
		/// value give a single OK button.
		/// </summary>
		private static void InternalShow(Context context, DWAlertViewButtons buttonCollection, string title, string message, EventHandler<DialogClickEventArgs> positiveButtonPressed, EventHandler<DialogClickEventArgs> negativeButtonPressed, EventHandler<DialogClickEventArgs> neutralButtonPressed)
		{
			Action<Context> ShowMessage = null;
			ShowMessage = c =>
			{
				UIManager.OnActivityWired -= ShowMessage;
				using (var builder = new AlertDialog.Builder(c))
				{
					var alert = builder.Create();
					alert.SetTitle(title ?? string.Empty);
					alert.SetMessage(message ?? string.Empty);
					switch (buttonCollection)
					{
						case DWAlertViewButtons.OKCancel:
							alert.SetButton((int)DialogButtonType.Positive, L.S["OK"], positiveButtonPressed);
							alert.SetButton((int)DialogButtonType.Neutral, L.S["Cancel"], neutralButtonPressed);
							break;
						case DWAlertViewButtons.Apply:
							alert.SetButton((int)DialogButtonType.Positive, L.S["Apply"], positiveButtonPressed);
							break;
						case DWAlertViewButtons.ApplyCancel:
							alert.SetButton((int)DialogButtonType.Positive, L.S["Apply"], positiveButtonPressed);
							alert.SetButton((int)DialogButtonType.Neutral, L.S["Cancel"], neutralButtonPressed);
							break;
						case DWAlertViewButtons.YesNo:
							alert.SetButton((int)DialogButtonType.Positive, L.S["Yes"], positiveButtonPressed);
							alert.SetButton((int)DialogButtonType.Negative, L.S["No"], negativeButtonPressed);
							break;
						case DWAlertViewButtons.YesNoCancel:
							alert.SetButton((int)DialogButtonType.Positive, L.S["Yes"], positiveButtonPressed);
							alert.SetButton((int)DialogButtonType.Negative, L.S["No"], negativeButtonPressed);
							alert.SetButton((int)DialogButtonType.Neutral, L.S["Cancel"], neutralButtonPressed);
							break;
						case DWAlertViewButtons.OK:
						case DWAlertViewButtons.Dissmiss:
						default:
							alert.SetButton((int)DialogButtonType.Positive, L.S["OK"], positiveButtonPressed);
							break;
					}
					alert.Show();
				}
			};

			if (context != null)
				ShowMessage(context);
			else
				UIManager.OnActivityWired += ShowMessage;
		}

		internal static void Show(Context context, DWAlertViewButtons buttonCollection, string title, string message, EventHandler<DialogClickEventArgs> positiveButtonPressed, EventHandler<DialogClickEventArgs> negativeButtonPressed = null, EventHandler<DialogClickEventArgs> neutralButtonPressed = null)
		{
			// positiveButtonPressed is required, while the negative and neutral handlers default
			// to null for presets that lack those buttons.
			UIManager.Execute(() => InternalShow(context, buttonCollection, title, message, positiveButtonPressed, negativeButtonPressed, neutralButtonPressed));
		}

		internal static void Show(string title, string message, Action<int> action, string[] buttons, bool cancelable = true)
		{
			Show(null, title, message, action, buttons, cancelable);
		}

		internal static void Show(Context context, string title, string message, Action<int> action, string[] buttons, bool cancelable = true)
		{
			UIManager.Execute(delegate
			{
				// A context that IsDisposed reports as disposed is swapped for the application's
				// base context when an application instance exists.
				if (context.IsDisposed() && Runtime.ApplicationInstance != null) context = Runtime.ApplicationInstance.BaseContext;

				Action<Context> ShowMessage = null;
				ShowMessage = c =>
				{
					UIManager.OnActivityWired -= ShowMessage;
					using (var builder = new AlertDialog.Builder(c))
					{
						var alert = builder.Create();
						alert.SetTitle(title ?? string.Empty);
						alert.SetMessage(message ?? string.Empty);
						// When cancelable is false the back key can no longer dismiss the dialog,
						// so a button is the way out.
						alert.SetCancelable(cancelable);
						if (buttons != null)
						{
							// Buttons use Android's which values -1, -2 and -3, and the handler
							// maps them back to indexes: -(-1)-1 = 0, -(-2)-1 = 1, -(-3)-1 = 2, so
							// action receives the button's position in buttons.
							EventHandler<DialogClickEventArgs> handler = (s, a) => action.Dispatch(-a.Which - 1);
							// At most three buttons fit, one per positive, negative and neutral
							// slot; extra entries are ignored.
							for (var i = 0; i < System.Math.Min(buttons.Length, 3); i++)
							{
								alert.SetButton(-(i + 1), buttons[i], handler);
							}
						}
						alert.Show();
					}
				};

				if (context != null)
					ShowMessage(context);
				else
					UIManager.OnActivityWired += ShowMessage;
			});
		}

		internal delegate void DWAlertViewButtonPressed(int buttonIndex);
		internal delegate void DWAlertViewCancelled();
		internal enum DWAlertViewButtons { OK, OKCancel, Dissmiss, Apply, ApplyCancel, YesNo, YesNoCancel }

		/// <summary>
		/// Shows at once on the calling thread, without UIManager.Execute or OnActivityWired, so
		/// activity must be non-null. Inside an ActivityGroup the parent builds the dialog. Tapping
		/// an item calls OnItemSelect with its index, and Cancel only cancels the dialog.
		/// </summary>
		internal static void ChooseDialog(Activity activity, string title, EventHandler<DialogClickEventArgs> OnItemSelect, params string[] buttons)
		{
			using (var builder = new AlertDialog.Builder(activity.Parent is ActivityGroup ? activity.Parent : activity))
			{
				builder.SetTitle(title);
				builder.SetNegativeButton(L.S["Cancel"], new EventHandler<DialogClickEventArgs>((a1, a2) =>
				{
					((AlertDialog)a1).Cancel();
				}));
				builder.SetItems(buttons, OnItemSelect);
				builder.Create().Show();
			}
		}

		internal static void ForceClose()
		{
		}
	}
}
