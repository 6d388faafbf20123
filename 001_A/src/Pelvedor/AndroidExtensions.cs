using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Pelvedor
{
	/// <summary>
	/// Helpers for Android objects that may already be gone: a Java object counts as disposed once
	/// its handle is released, a view also once A.AndroidExtensions.Dispose has torn it down, an
	/// activity once it is finishing or destroyed. The NotDisposed/NotDestroyed forms run an action
	/// only on an object that is still there. Sizes: Dip and its other names turn dp into pixels,
	/// Ios scales a size laid out for the 320-point wide iPhone screen.
	/// </summary>
	internal static partial class AndroidExtensions
	{
		internal static bool IsDisposed(this Java.Lang.Object self)
		{
			return self == null || self.Handle == IntPtr.Zero;
		}

		internal static bool IsNull(this Java.Lang.Object self)
		{
			return IsDisposed(self);
		}

		internal static bool IsNullOrDisposed(this Java.Lang.Object self)
		{
			return IsDisposed(self);
		}

		internal static bool IsDestroyed(this Java.Lang.Object self)
		{
			if (IsDisposed(self))
			{
				return true;
			}
			var view = self as View;
			if (view != null)
			{
				return A.AndroidExtensions.IsDisposed(view);
			}
			var activity = self as global::Android.App.Activity;
			if (activity != null)
			{
				return activity.IsFinishing || activity.IsDestroyed;
			}
			return false;
		}

		internal static void NotDisposed<T>(this T self, Action<T> action) where T : Java.Lang.Object
		{
			if (!IsDisposed(self))
			{
				action(self);
			}
		}

		/// <summary>
		/// The function's result, or fallback when the object is gone.
		/// </summary>
		internal static TResult NotDisposed<T, TResult>(this T self, Func<T, TResult> function, TResult fallback = default(TResult)) where T : Java.Lang.Object
		{
			return IsDisposed(self) ? fallback : function(self);
		}

		internal static void NotDestroyed<T>(this T self, Action<T> action) where T : Java.Lang.Object
		{
			if (!IsDestroyed(self))
			{
				action(self);
			}
		}

		/// <summary>
		/// The function's result, or fallback when the object is gone.
		/// </summary>
		internal static TResult NotDestroyed<T, TResult>(this T self, Func<T, TResult> function, TResult fallback = default(TResult)) where T : Java.Lang.Object
		{
			return IsDestroyed(self) ? fallback : function(self);
		}

		/// <summary>
		/// Tears the view down (A.AndroidExtensions.Dispose): its background and children are
		/// released and it leaves its parent.
		/// </summary>
		internal static void Destroy(this View view)
		{
			if (view != null)
			{
				A.AndroidExtensions.Dispose(view);
			}
		}

		/// <summary>
		/// Frees the bitmap's pixels (A.AndroidExtensions.Dispose).
		/// </summary>
		internal static void Destroy(this global::Android.Graphics.Bitmap bitmap)
		{
			if (bitmap != null)
			{
				A.AndroidExtensions.Dispose(bitmap);
			}
		}

		internal static void RemoveFromParent(this View view)
		{
			if (IsDisposed(view))
			{
				return;
			}
			var parent = view.Parent as ViewGroup;
			if (!IsDisposed(parent))
			{
				parent.RemoveView(view);
			}
		}

		/// <summary>
		/// Moves the view into container at index; an index past the end appends.
		/// </summary>
		internal static void AddTo(this View view, ViewGroup container, int index)
		{
			if (IsDisposed(view) || IsDisposed(container))
			{
				return;
			}
			RemoveFromParent(view);
			container.AddView(view, Math.Max(0, Math.Min(index, container.ChildCount)));
		}

		internal static void ForEachChild(this ViewGroup group, Action<View> action)
		{
			ForEachChild<View>(group, action);
		}

		/// <summary>
		/// Runs the action on each direct child of type T, last child first, so the action may
		/// remove the child.
		/// </summary>
		internal static void ForEachChild<T>(this ViewGroup group, Action<T> action) where T : View
		{
			if (IsDisposed(group))
			{
				return;
			}
			for (var i = group.ChildCount - 1; i >= 0; i--)
			{
				var child = group.GetChildAt(i) as T;
				if (child != null)
				{
					action(child);
				}
			}
		}

		/// <summary>
		/// dp in pixels on this screen, rounded; context defaults to the application's.
		/// </summary>
		internal static int Dip(this int dp, Context context = null)
		{
			var metrics = (context ?? global::Android.App.Application.Context).Resources.DisplayMetrics;
			return (int)Math.Round(TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, metrics));
		}

		internal static int DpToPx(int dp)
		{
			return Dip(dp);
		}

		internal static int ToPixels(int dp)
		{
			return Dip(dp);
		}

		internal static int DpToPixels(this int dp)
		{
			return Dip(dp);
		}

		internal static int Ios(this int points)
		{
			return Util.ConvertiPhonePixelsToThisDevicePixels(points);
		}

		/// <summary>
		/// Logs a caught exception that the app goes on from: at Debug level, or Warning when
		/// asWarning; with the stack trace unless withStackTrace is false.
		/// </summary>
		internal static void Debug(this Exception exception, string message = null, bool withStackTrace = true, bool asWarning = false)
		{
			if (exception == null)
			{
				return;
			}
			var text = withStackTrace ? exception.ToString() : exception.Message;
			if (asWarning)
			{
				System.Log.Warning("{0}{1}", string.IsNullOrEmpty(message) ? string.Empty : message + ": ", text);
			}
			else
			{
				System.Log.Debug("{0}{1}", string.IsNullOrEmpty(message) ? string.Empty : message + ": ", text);
			}
		}
	}
}
