// Stand-in for Mono.Android's Android.App.Dialog: a window over an activity. It keeps its title and content
// view; while shown it is in ActivityThread.Dialogs, where a host finds it.
using System;
using Android.Content;
using Android.Views;

namespace Android.App
{
	public partial class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog(Context context)
		{
			Context = context;
		}

		public Dialog(Context context, int themeResId) : this(context)
		{
		}

		public bool Cancelable { get; private set; } = true;

		public event EventHandler CancelEvent;

		public Context Context { get; }

		public string Title { get; private set; }

		/// <summary>The view set by SetContentView, or null.</summary>
		public View ContentView { get; private set; }

		public bool IsShowing { get; private set; }

		public event EventHandler DismissEvent;

		public void SetTitle(string title)
		{
			Title = title;
		}

		public void SetCancelable(bool flag)
		{
			Cancelable = flag;
		}

		/// <summary>The dialog draws no title bar or other feature here, so a request is always granted.</summary>
		public bool RequestWindowFeature(int featureId)
		{
			return true;
		}

		public void SetContentView(View view)
		{
			ContentView = view;
		}

		// Shown and not yet dismissed, hidden or not (a device's mShowing): Dismiss closes a hidden dialog too.
		bool shown;

		public virtual void Show()
		{
			IsShowing = true;
			if (shown)
				return;
			shown = true;
			ActivityThread.AddDialog(this);
		}

		public virtual void Dismiss()
		{
			if (!shown)
				return;
			shown = IsShowing = false;
			ActivityThread.RemoveDialog(this);
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Cancels the dialog, as the back key does when it is cancelable.</summary>
		public virtual void Cancel()
		{
			CancelEvent?.Invoke(this, EventArgs.Empty);
			Dismiss();
		}

		/// <summary>Hides the dialog without dismissing it.</summary>
		public virtual void Hide()
		{
			IsShowing = false;
		}

		/// <summary>The back key while the dialog shows.</summary>
		public void OnBackPressed()
		{
			if (Cancelable)
				Cancel();
		}
	}
}
