/*
 * Static helpers that manage the lifetime of Java-backed objects. Objects can be pinned in a set
 * until released. Each view given to RecycleChildrenOf is recorded by handle and its tree is
 * walked depth-first: backgrounds are recycled and cleared, and views are detached from their
 * parents. ClearAllCaches later disposes the recorded views that are still alive. Bitmaps and
 * drawables are recycled only after cache and tag checks. Both shared collections are locked on
 * every access.
 */
using System;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Runtime;
using System.Collections.Generic;
using Pelvedor.Controls;
using Android.Graphics;
using Android.Webkit;
using Android.Database;
using Android.Graphics.Drawables.Shapes;
using Android.Widget;
using A;

namespace Pelvedor.Static
{
	static class MemoryManager
	{
		/// <summary>
		/// Holding an object here keeps its managed wrapper reachable until ReleaseHandleAlive or
		/// FreeHandleAlive removes it.
		/// </summary>
		static HashSet<Java.Lang.Object> _KeepRefHandles = new HashSet<Java.Lang.Object>();
		/// <summary>
		/// Views already passed to RecycleChildrenOf, keyed by JNI handle and held weakly; emptied
		/// by ClearAllCaches.
		/// </summary>
		static Dictionary<IntPtr, WeakReference<global::Android.Views.View>> _AllViews =
			new Dictionary<IntPtr, WeakReference<global::Android.Views.View>>(new HandleEqualityComparer());

		internal static T KeepHandleAlive<T>(this T self) where T : Java.Lang.Object
		{
			if (!IsTrulyInvalid(self))
				lock (_KeepRefHandles)
					_KeepRefHandles.Add(self);
			return self;
		}
		internal static void ReleaseHandleAlive<T>(this T self) where T : Java.Lang.Object
		{
			if (!IsTrulyInvalid(self))
				lock (_KeepRefHandles)
					_KeepRefHandles.Remove(self);
		}
		internal static void FreeHandleAlive()
		{
			lock (_KeepRefHandles)
				_KeepRefHandles.Clear();
		}

		internal static bool IsTrulyInvalid(Java.Lang.Object java)
		{
			return (java == null || java.Handle == IntPtr.Zero);
		}

		/// <summary>
		/// A view also counts as invalid once RecycleChildrenOf has recorded it, so a second call
		/// on the same view returns at once.
		/// </summary>
		internal static bool IsTrulyInvalid(global::Android.Views.View view)
		{
			if (IsTrulyInvalid((Java.Lang.Object)view))
				return true;

			lock (_AllViews)
				return _AllViews.ContainsKey(view.Handle);
		}

		internal static void Recycle(this global::Android.Graphics.Bitmap bmp, Drawable drawable = null)
		{
			if (IsTrulyInvalid(bmp))
			{
				Recycle(drawable);
				return;
			}

			// The lock and second handle check keep two threads from recycling and disposing the
			// same bitmap.
			lock (bmp)
			{
				if (!IsTrulyInvalid((Java.Lang.Object)bmp))
				{
					try
					{
						if (bmp.IsRecycled == false)
						{
							if (!drawable.IsCachedRecentlyHiddenViewOrDrawable())
								bmp.Recycle();
						}
						bmp.Dispose();
					}
					catch (Exception ex)
					{
						Logger.Debug("exception in recycle bitmap: ", ex.Message, ex.StackTrace);
					}
				}
			}
			Recycle(drawable);
		}
		/// <summary>
		/// Returns false when it leaves the drawable alone. A PressedStateDrawable recurses into
		/// its parts, and other non-bitmap drawables are released at once. Bitmap drawables must
		/// pass the never-recycled, cache and recycling-tag checks first.
		/// </summary>
		internal static bool Recycle(this Drawable drawable, bool recyleBitmap = true, bool autoDisposeBitmaps = true)
		{
			if (IsTrulyInvalid(drawable))
				return false;

			var pressed = drawable as PressedStateDrawable;
			if (pressed != null && pressed.Drawables != null)
			{
				pressed.Drawables.ForEach(pd => pd.Recycle(recyleBitmap, autoDisposeBitmaps));
				lock (drawable)
					Recycle(drawable);
				return true;
			}

			if (!(drawable is BitmapDrawable))
			{
				lock (drawable)
					Recycle(drawable);
				return true;
			}

			if (recyleBitmap)
			{
				// recyleBitmap only decides whether this check applies; it does not stop the
				// bitmap from being recycled below.
				if (drawable.IsNeverRecycled())
					return false;
			}

			if (drawable.IsCachedRecentlyHiddenViewOrDrawable() || drawable.IsCachedBitmapDrawable())
				return false;

			lock (drawable)
			{
				// Checked again under the lock because the handle may have gone since the first
				// check.
				if (IsTrulyInvalid(drawable))
					return false;

				if (!drawable.IsTaggedForRecyclage())
					return false;

				try
				{
					if (autoDisposeBitmaps)
					{
						// A DWBitmapDrawable goes through the bitmap overload, which recycles its
						// bitmap and then releases the drawable; other drawables are only
						// released.
						var pressed2 = drawable as DWBitmapDrawable;
						if (pressed2 != null)
							pressed2.Bitmap.Recycle(drawable);
						else
							Recycle(drawable);
					}
					else
						Recycle(drawable);
				}
				catch (Exception ex)
				{
					Logger.Debug("exception in recycle drawable: ", ex.Message, ex.StackTrace);
				}
				return true;
			}
		}
		/// <summary>
		/// Clears the callback so the drawable no longer points back at its view, then disposes the
		/// wrapper; disposed and cached bitmap drawables are skipped.
		/// </summary>
		static void Recycle(Drawable drawable)
		{
			if (Pelvedor.AndroidExtensions.IsDisposed(drawable) || drawable.IsCachedBitmapDrawable())
				return;
			try
			{
				drawable.SetCallback(null);
			}
			catch (Exception ex)
			{
				Logger.Debug("Error", ex.Message, ex.StackTrace);
			}
			drawable.Dispose();
		}

		internal static void RecycleChildrenOf(this View view)
		{
			if (IsTrulyInvalid(view))
				return;

			// Recorded before the walk, so re-entering for this view during the walk stops at the
			// invalid check.
			var key = view.Handle;
			lock (_AllViews)
				_AllViews[key] = new WeakReference<global::Android.Views.View>(view);

			try
			{
				var b = view.Background;
				if (!IsTrulyInvalid(b))
				{
					b.TagForRecyclage(view);
					b.Recycle();
				}

				try { view.NotDisposed(DecoupleBackgroundUsing); }catch(Exception ex)
				{
					Logger.Debug("Error", ex.Message, ex.StackTrace);
				}

				var viewGroup = view as ViewGroup;
				// Walked from last to first because each child removes itself from this group;
				// e.g. with 3 children, removing index 2 leaves indexes 1 and 0 valid.
				if (viewGroup != null)
					for (int i = viewGroup.ChildCount - 1; i >= 0; i--)
						viewGroup.GetChildAt(i).RecycleChildrenOf();

				if (!view.IsDisposed())
					if (view.DrawingCacheEnabled == true)
						view.DestroyDrawingCache();

				try
				{
					var parent = view.IsDisposed() ? null : view.Parent as ViewGroup;
					// AbsListView is an AdapterView, which rejects RemoveView, so its children
					// stay attached.
					if (!IsTrulyInvalid(parent) && !(parent is AbsListView))
					{
						var viewGroup2 = parent;
						viewGroup2.RemoveView(view);
					}
				}
				catch (Exception ex)
				{
					Logger.Debug("error", ex.Message);
				}
			}
			catch (System.NullReferenceException)
			{
			}
			catch (Exception ex)
			{
				Logger.Debug("Grave error", ex.Message, ex);
			}
		}

		/// <summary>
		/// Snapshots and clears the map under the lock, then disposes outside it; views already
		/// collected or with a zero handle are skipped.
		/// </summary>
		public static void ClearAllCaches()
		{
			WeakReference<global::Android.Views.View>[] refs;
			lock (_AllViews)
			{
				refs = new WeakReference<global::Android.Views.View>[_AllViews.Count];
				_AllViews.Values.CopyTo(refs, 0);
				_AllViews.Clear();
			}
			foreach (var cr in refs)
			{
				global::Android.Views.View view;
				if (cr.TryGetTarget(out view) && view != null)
				{
					if (view.Handle != IntPtr.Zero)
					{
						try
						{
							view.Dispose();
						}
						catch (Exception ex)
						{
							Logger.Error("MemoryManager.ClearAllCaches", ex.ToString());
						}
					}
				}
				view = null;
			}
		}

		internal static MemoryInfo GetMemoryInfo()
		{
			var rt = Java.Lang.Runtime.GetRuntime();
			var result = new MemoryInfo
			{
				Free = (int)rt.FreeMemory(),
				Total = (int)rt.TotalMemory(),
				Max = (int)rt.MaxMemory()
			};
			// Used is heap in use and Extra is what can still grow; e.g. Max 256 MB, Total 64 MB,
			// Free 16 MB give Used 48 MB and Extra 208 MB.
			result.Used = result.Total - result.Free;
			result.Extra = result.Max - result.Used;
			return result;
		}

		static void DecoupleBackgroundUsing(View view)
		{
			view.SetBackgroundDrawable(null);
		}

		public sealed class HandleEqualityComparer : IEqualityComparer<IntPtr>
		{
			public bool Equals(IntPtr x, IntPtr y)
			{
				return object.Equals(x, y);
			}

			/// <summary>
			/// The unchecked cast keeps only the low 32 bits of the handle, so it never throws.
			/// </summary>
			public int GetHashCode(IntPtr obj)
			{
				return unchecked((int)obj.ToInt64());
			}
		}

		public struct MemoryInfo
		{
			public int Free; // en bytes
			public int Total; //en bytes
			public int Max; //en bytes
			public int Used; //en bytes
			public int Extra; //en bytes
			public string ToString()
			{
				// Sizes are passed in the order Used, Free, Extra, Max, Total, each as byte-size
				// text.
				string s = string.Format(BWU.J(142712), Used.ToByteSizeText(), Free.ToByteSizeText(), Extra.ToByteSizeText(), Max.ToByteSizeText(), Total.ToByteSizeText());
				return s;
			}
		}
	}

}
