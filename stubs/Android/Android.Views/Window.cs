// Stand-in for Mono.Android's Android.Views.Window: the window of an activity. Its decor view is the root of the
// activity's view tree; the content set by SetContentView goes into the content frame (android.R.id.content).
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;

namespace Android.Views
{
	public abstract partial class Window : Java.Lang.Object
	{
		public const int IdAndroidContent = 0x01020002;

		protected Window(Context context)
		{
			Context = context;
			Attributes = new WindowManagerLayoutParams();
		}

		public Context Context { get; private set; }

		public WindowManagerLayoutParams Attributes { get; set; }

		public abstract View DecorView { get; }

		public abstract View CurrentFocus { get; }

		public abstract void SetContentView(View view);

		public abstract void SetContentView(int layoutResID);

		public abstract void SetContentView(View view, ViewGroup.LayoutParams @params);

		public abstract void AddContentView(View view, ViewGroup.LayoutParams @params);

		public virtual View FindViewById(int id)
		{
			return DecorView.FindViewById(id);
		}

		public virtual void AddFlags(WindowManagerFlags flags)
		{
			SetFlags(flags, flags);
		}

		public virtual void ClearFlags(WindowManagerFlags flags)
		{
			SetFlags(0, flags);
		}

		public virtual void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
		{
			Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);
		}

		public virtual void SetSoftInputMode(SoftInput mode)
		{
			Attributes.SoftInputMode = mode;
		}

		public virtual void SetGravity(GravityFlags gravity)
		{
			Attributes.Gravity = gravity;
		}

		public virtual void SetTitle(Java.Lang.ICharSequence title)
		{
			Attributes.Title = title != null ? title.ToString() : null;
		}

		public bool HasFeature(WindowFeatures feature)
		{
			return (Features & (1 << (int)feature)) != 0;
		}

		protected int Features { get; private set; }

		public virtual void SetBackgroundDrawable(Drawable drawable)
		{
			DecorView.Background = drawable;
		}

		public virtual Color NavigationBarColor { get; set; }

		public IWindowManager WindowManager
		{
			get { return WindowManagerImpl.Instance; }
		}
	}
}
