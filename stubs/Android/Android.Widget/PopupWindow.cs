// Stand-in for Mono.Android's Android.Widget.PopupWindow: a view shown in a window of its own over the screen; it is
// added to and removed from the window manager as on the device.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
	public partial class PopupWindow : Java.Lang.Object
	{
		FrameLayout decor;

		public PopupWindow(Context context)
		{
			Context = context;
		}

		public PopupWindow(View contentView, int width, int height) : this(contentView != null ? contentView.Context : null)
		{
			ContentView = contentView;
			Width = width;
			Height = height;
		}

		public PopupWindow(Context context, int width, int height) : this(context)
		{
			Width = width;
			Height = height;
		}

		protected PopupWindow(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Context Context { get; private set; }

		public View ContentView { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		public bool Focusable { get; set; }

		public bool IsShowing
		{
			get { return decor != null; }
		}

		public event EventHandler DismissEvent;

		public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y)
		{
			if (IsShowing || ContentView == null)
				return;
			decor = new FrameLayout(Context ?? parent.Context);
			decor.AddView(ContentView, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			WindowManagerLayoutParams p = new WindowManagerLayoutParams(Width, Height, WindowManagerTypes.ApplicationPanel, Focusable ? 0 : WindowManagerFlags.NotFocusable, Android.Graphics.Format.Translucent);
			p.Gravity = gravity;
			p.X = x;
			p.Y = y;
			WindowManagerImpl.Instance.AddView(decor, p);
		}

		public void Dismiss()
		{
			if (!IsShowing)
				return;
			WindowManagerImpl.Instance.RemoveView(decor);
			decor.RemoveView(ContentView);
			decor = null;
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}
	}
}
