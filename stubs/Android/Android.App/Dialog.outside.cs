// Members of the Android stand-in that the outside-library stand-ins (stubs/Support, NineOldAndroids, ZXing.Mobile,
// PhotoView, MaterialRangeBar, UniversalImageLoader) call. The Android stand-in owns this type; this part only names
// what they need and folds into the owner's file.
using System;
using Android.Content;
using Android.Views;

namespace Android.App
{
	public partial class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog(Context context, int themeResId)
		{
			Context = context;
		}

		public Context Context { get; private set; }

		public View ContentView { get; private set; }

		public bool IsShowing { get; private set; }

		public bool Cancelable { get; private set; } = true;

		public event EventHandler CancelEvent;

		public event EventHandler DismissEvent;

		public virtual void SetContentView(View view)
		{
			ContentView = view;
		}

		public virtual void SetCancelable(bool flag)
		{
			Cancelable = flag;
		}

		public virtual void Show()
		{
			IsShowing = true;
		}

		public virtual void Hide()
		{
			IsShowing = false;
		}

		public virtual void Cancel()
		{
			CancelEvent?.Invoke(this, EventArgs.Empty);
			Dismiss();
		}

		public virtual void Dismiss()
		{
			if (!IsShowing && ContentView == null)
				return;
			IsShowing = false;
			ContentView = null;
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}
	}
}
