// The window manager of the stand-in (the device's WindowManagerImpl): the root views on the screen, top last.
// A root view added here is attached to the window, measured against the display and laid out; a layout asked
// for later in its tree is done on the main looper, as the device's view root does; a root view removed is
// detached.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Util;

namespace Android.Views
{
	internal sealed partial class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		internal static readonly WindowManagerImpl Instance = new WindowManagerImpl();

		readonly List<View> windows = new List<View>();

		WindowManagerImpl()
		{
		}

		// The root views now on the screen, the top one last.
		internal IReadOnlyList<View> Windows
		{
			get { return windows; }
		}

		public Display DefaultDisplay
		{
			get { return Display.Default; }
		}

		public void AddView(View view, ViewGroup.LayoutParams @params)
		{
			if (view.Parent != null || windows.Contains(view))
				throw new Java.Lang.IllegalStateException("View " + view + " has already been added to the window manager.");
			if (@params != null)
				view.LayoutParameters = @params;
			windows.Add(view);
			view.DispatchAttached(true);
			PerformTraversal(view);
		}

		readonly HashSet<View> scheduled = new HashSet<View>();

		// Asked by a root view whose tree wants a new layout.
		internal void ScheduleTraversal(View root)
		{
			if (!windows.Contains(root) || !scheduled.Add(root))
				return;
			new Handler(Looper.MainLooper).Post(() =>
			{
				scheduled.Remove(root);
				if (windows.Contains(root))
					PerformTraversal(root);
			});
		}

		// Measures a root view against the display as its window's size asks, and lays it out at the window's place.
		internal static void PerformTraversal(View root)
		{
			DisplayMetrics display = DisplayMetrics.Device;
			ViewGroup.LayoutParams lp = root.LayoutParameters;
			int widthSpec = RootSpec(lp != null ? lp.Width : ViewGroup.LayoutParams.MatchParent, display.WidthPixels);
			int heightSpec = RootSpec(lp != null ? lp.Height : ViewGroup.LayoutParams.MatchParent, display.HeightPixels);
			root.Measure(widthSpec, heightSpec);
			WindowManagerLayoutParams window = lp as WindowManagerLayoutParams;
			int x = window != null ? window.X : 0, y = window != null ? window.Y : 0;
			if (window != null && (window.Gravity & GravityFlags.HorizontalGravityMask) == GravityFlags.CenterHorizontal)
				x += (display.WidthPixels - root.MeasuredWidth) / 2;
			if (window != null && (window.Gravity & GravityFlags.VerticalGravityMask) == GravityFlags.CenterVertical)
				y += (display.HeightPixels - root.MeasuredHeight) / 2;
			root.Layout(x, y, x + root.MeasuredWidth, y + root.MeasuredHeight);
		}

		static int RootSpec(int size, int display)
		{
			if (size == ViewGroup.LayoutParams.MatchParent)
				return View.MeasureSpec.MakeMeasureSpec(display, MeasureSpecMode.Exactly);
			if (size == ViewGroup.LayoutParams.WrapContent)
				return View.MeasureSpec.MakeMeasureSpec(display, MeasureSpecMode.AtMost);
			return View.MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly);
		}

		public void UpdateViewLayout(View view, ViewGroup.LayoutParams @params)
		{
			if (!windows.Contains(view))
				throw new ArgumentException("View=" + view + " not attached to window manager");
			view.LayoutParameters = @params;
		}

		public void RemoveView(View view)
		{
			if (!windows.Remove(view))
				throw new ArgumentException("View=" + view + " not attached to window manager");
			view.DispatchAttached(false);
		}

		public void RemoveViewImmediate(View view)
		{
			RemoveView(view);
		}
	}
}
