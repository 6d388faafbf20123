// The window manager of the stand-in (the device's WindowManagerImpl): the root views on the screen, top last.
// A root view added here is attached to the window and one removed is detached, as on the device.
using System;
using System.Collections.Generic;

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
