// Stand-in for Mono.Android's Android.App.AlertDialog: a dialog with a title, a message or a list of items, and
// up to three buttons. A click on a button or item runs its handler and dismisses the dialog, as on a device.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.App
{
	public partial class AlertDialog : Dialog
	{
		readonly Dictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> buttons = new Dictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();
		EventHandler<DialogClickEventArgs> itemHandler;

		protected AlertDialog(Context context) : base(context)
		{
		}

		public string Message { get; private set; }

		public IList<string> Items { get; private set; }

		public void SetMessage(string message)
		{
			Message = message;
		}

		public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
		{
			buttons[whichButton] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
		}

		/// <summary>The older form that sets the positive button.</summary>
		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
		{
			SetButton((int)DialogButtonType.Positive, text, handler);
		}

		/// <summary>The text of a button (DialogButtonType), or null when there is no such button.</summary>
		public string GetButtonText(int whichButton)
		{
			return buttons.TryGetValue(whichButton, out var button) ? button.Key : null;
		}

		/// <summary>Clicks a button (DialogButtonType); false when there is no such button.</summary>
		public bool PerformButtonClick(int whichButton)
		{
			if (!buttons.TryGetValue(whichButton, out var button))
				return false;
			button.Value?.Invoke(this, new DialogClickEventArgs(whichButton));
			Dismiss();
			return true;
		}

		/// <summary>Clicks the item at a position of the list.</summary>
		public void PerformItemClick(int position)
		{
			if (Items == null || position < 0 || position >= Items.Count)
				throw new ArgumentOutOfRangeException(nameof(position));
			itemHandler?.Invoke(this, new DialogClickEventArgs(position));
			Dismiss();
		}

		public partial class Builder : Java.Lang.Object
		{
			readonly Context context;
			string title, message;
			bool cancelable = true;
			View view;
			string[] items;
			EventHandler<DialogClickEventArgs> itemHandler;
			readonly List<KeyValuePair<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>> buttons = new List<KeyValuePair<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>>();

			public Builder(Context context)
			{
				this.context = context;
			}

			public Builder SetTitle(string title)
			{
				this.title = title;
				return this;
			}

			public Builder SetMessage(string message)
			{
				this.message = message;
				return this;
			}

			public Builder SetCancelable(bool cancelable)
			{
				this.cancelable = cancelable;
				return this;
			}

			public Builder SetView(View view)
			{
				this.view = view;
				return this;
			}

			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
			{
				this.items = items;
				itemHandler = handler;
				return this;
			}

			Builder Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
			{
				buttons.Add(new KeyValuePair<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>((int)which, new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler)));
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				return Button(DialogButtonType.Positive, text, handler);
			}

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				return Button(DialogButtonType.Negative, text, handler);
			}

			public AlertDialog Create()
			{
				var dialog = new AlertDialog(context);
				dialog.SetTitle(title);
				dialog.SetMessage(message);
				dialog.SetCancelable(cancelable);
				if (view != null)
					dialog.SetContentView(view);
				if (items != null)
				{
					dialog.Items = items;
					dialog.itemHandler = itemHandler;
				}
				foreach (var button in buttons)
					dialog.SetButton(button.Key, button.Value.Key, button.Value.Value);
				return dialog;
			}

			public AlertDialog Show()
			{
				var dialog = Create();
				dialog.Show();
				return dialog;
			}
		}
	}
}
