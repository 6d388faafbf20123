using System;
using Android.Views;

namespace Pelvedor
{
	internal static partial class AndroidExtensions
	{
		/// <summary>
		/// True when the view is gone (null or disposed) or not attached to a window, so it has no size or place yet.
		/// </summary>
		internal static bool IsDetachedFromWindow(this View self)
		{
			return self == null || MemoryUtils.IsDisposed(self) || !self.IsAttachedToWindow;
		}

		/// <summary>
		/// Runs the action on the view's (UI) thread: posted to the view's queue when post is set (after the
		/// pending layout), otherwise at once when already there.
		/// </summary>
		internal static void SwitchToViewThread(this View self, Action action, bool post = false)
		{
			if (action == null)
				return;
			if (post && self != null && !MemoryUtils.IsDisposed(self))
				self.Post(action);
			else
				MainThread.SwitchToViewThread(action);
		}
	}
}
