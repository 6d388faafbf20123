// Stand-in for Mono.Android's Android.Widget.Toast: a short message over the screen for 2 or 3.5 seconds. The toasts
// on the screen, and every toast shown, are kept, the latest last, for the host to show.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
	public partial class Toast : Java.Lang.Object
	{
		static readonly List<Toast> shown = new List<Toast>();
		static readonly List<Toast> history = new List<Toast>();

		public Toast(Context context)
		{
			Context = context;
		}

		protected Toast(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		// The toasts shown and not cancelled, the latest last.
		internal static IReadOnlyList<Toast> Shown
		{
			get { return shown; }
		}

		// Every toast shown, in order.
		internal static IReadOnlyList<Toast> History
		{
			get { lock (history) return history.ToArray(); }
		}

		public Context Context { get; private set; }

		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			return MakeText(context, new Java.Lang.String(text), duration);
		}

		public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration)
		{
			Toast toast = new Toast(context);
			TextView view = new TextView(context);
			view.TextFormatted = text;
			toast.View = view;
			toast.Duration = duration;
			return toast;
		}

		public View View { get; set; }

		public virtual ToastLength Duration { get; set; }

		public GravityFlags Gravity { get; private set; }

		public int XOffset { get; private set; }

		public int YOffset { get; private set; }

		public void SetGravity(GravityFlags gravity, int xOffset, int yOffset)
		{
			Gravity = gravity;
			XOffset = xOffset;
			YOffset = yOffset;
		}

		public void SetText(string s)
		{
			TextView text = View as TextView;
			if (text == null)
				throw new Java.Lang.RuntimeException("This Toast was not created with Toast.makeText()");
			text.Text = s;
		}

		public virtual void Show()
		{
			if (View == null)
				throw new Java.Lang.RuntimeException("setView must have been called");
			shown.Remove(this);
			shown.Add(this);
			lock (history)
				history.Add(this);
			new Handler(Looper.MainLooper).PostDelayed(Cancel, Duration == ToastLength.Long ? 3500 : 2000);
		}

		public virtual void Cancel()
		{
			shown.Remove(this);
		}

		public override string ToString()
		{
			TextView text = View as TextView;
			return text != null ? text.Text : base.ToString();
		}
	}
}
