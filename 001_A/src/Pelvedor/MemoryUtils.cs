/*
 * Frees native memory held by Android views, drawables and bitmaps, and keeps chosen Java objects
 * referenced in a locked set until they are released or cleared. DestroyView walks a view tree,
 * releases and destroys each background, and records each view's handle in a locked map so later
 * calls skip it. Flush then disposes the recorded views that are still alive and empties the map.
 * DestroyDrawable and DestroyBitmap leave cached, persistent and resource images alone, and
 * FinalizeDrawable clears the callback before disposing. GetMemoryInfo samples the Java runtime's
 * heap figures.
 */
using System;
using System.Collections.Generic;

using Android.Graphics.Drawables;
using Android.Views;

using Pelvedor.Controls;

namespace Pelvedor
{
	internal static class MemoryUtils
	{
		#region persistent references
		private static readonly HashSet<Java.Lang.Object> _instances = new HashSet<Java.Lang.Object>();
			
		/// <summary>
		/// Returns its argument so it can be used inline; a null object or one with a zero handle
		/// is not added.
		/// </summary>
		internal static TJavaObject RegisterJavaInstance<TJavaObject>(TJavaObject obj)
			where TJavaObject : Java.Lang.Object
		{
			if (!IsDisposed(obj))
			{
				lock (_instances)
				{
					_instances.Add(obj);
				}
			}
			return obj;
		}
		
		/// <summary>
		/// An object whose handle is already zero is not removed here; only ClearJavaReferences
		/// drops it.
		/// </summary>
		internal static void ReleaseJavaInstance<TJavaObject>(this TJavaObject obj) where TJavaObject : Java.Lang.Object
		{
			if (!IsDisposed(obj))
			{
				lock (_instances)
				{
					_instances.Remove(obj);
				}
			}
		}
		
		internal static void ClearJavaReferences()
		{
			lock (_instances)
			{
				_instances.Clear();
			}
		}
		#endregion

		public class IntPtrComparer : IEqualityComparer<IntPtr>
		{
			public bool Equals(IntPtr x, IntPtr y)
			{
				return x.Equals(y);
			}

			public int GetHashCode(IntPtr obj)
			{
				// Hashes by keeping the low 32 bits of the handle, so 0x1_0000_0010 hashes to
				// 0x10; Equals still compares the full value.
				return unchecked((int) obj.ToInt64());
			}
		}

		private static readonly Dictionary<IntPtr, WeakReference<View>> _destroyedViews =
			new Dictionary<IntPtr, WeakReference<View>>(new IntPtrComparer());

		/// <summary>
		/// Null and a zero JNI handle both count as disposed.
		/// </summary>
		internal static bool IsDisposed(Java.Lang.Object obj)
		{
			return obj == null || obj.Handle.Equals(IntPtr.Zero);
		}

		internal static bool IsDestroyed(View view)
		{
			if (IsDisposed(view))
			{
				return true;
			}

			lock (_destroyedViews)
			{
				return _destroyedViews.ContainsKey(view.Handle);
			}
		}

		internal static void DestroyBitmap(global::Android.Graphics.Bitmap bitmap, global::Android.Graphics.Drawables.Drawable drawable = null)
		{
			if (IsDisposed(bitmap))
			{
				FinalizeDrawable(drawable);
				return;
			}
			
			// The disposal check is repeated under the lock because another thread may dispose the
			// bitmap between the first check and taking the lock.
			lock (bitmap)
			{
				if (!IsDisposed(bitmap))
				{
					try
					{
						// A bitmap behind a resource drawable is disposed but not recycled.
						if (!bitmap.IsRecycled && !ImageHandler.IsResource(drawable))
						{
							bitmap.Recycle();
						}
	
						bitmap.Dispose();
					}
					catch (Exception e)
					{
						Log.Debug("Cannot Destroy Bitmap: {0}\n{1}", e.Message, e.StackTrace);
					}
				}
			}

			FinalizeDrawable(drawable);
		}

		/// <summary>
		/// Returns true when the drawable was finalized or destroyed, and false when it was
		/// skipped. Multi-drawables and non-bitmap drawables are finalized without any cache
		/// checks. Bitmap drawables are skipped while they are cached, persistent or a resource,
		/// and also when unregistering them from the cache fails.
		/// </summary>
		internal static bool DestroyDrawable(Drawable drawable, bool skipCached = true, bool recycle = true)
		{			
			if (IsDisposed(drawable))
			{
				return false;
			}

			var multiDrawable = drawable as IMultiDrawable;
			if (multiDrawable != null && multiDrawable.Drawables != null)
			{
				multiDrawable.Drawables.ForEach(d => DestroyDrawable(d, skipCached, recycle));
		
				lock (drawable)
				{
					FinalizeDrawable(drawable);
				}
				return true;
			}
			
			if (!(drawable is BitmapDrawable))
			{
				lock (drawable)
				{
					FinalizeDrawable(drawable);
				}
				return true;
			}
			
			if (skipCached && DrawableCache.IsCached(drawable))
			{
				return false;
			}
			
			if (ImageHandler.IsResource(drawable) || DrawableCache.IsCachedPersistent(drawable))
			{
				return false;
			}
			
			lock (drawable)
			{
				if (IsDisposed(drawable))
				{
					return false;
				}
	
				if (!DrawableCache.UnRegisterDrawable(drawable))
				{
					return false;
				}
	
				try
				{
					// With recycle false, or for a BitmapDrawable that is not a DWBitmapDrawable,
					// only the drawable is disposed and its bitmap is left as is.
					if (recycle)
					{
						var bitmapDrawable = drawable as DWBitmapDrawable;
						if (bitmapDrawable != null)
						{
							DestroyBitmap(bitmapDrawable.Bitmap, drawable);
						}
						else
						{
							FinalizeDrawable(drawable);
						}
					}
					else
					{
						FinalizeDrawable(drawable);
					}
				}
				catch (Exception e)
				{
					Log.Debug("Cannot Destroy Drawable: {0}\n{1}", e.Message, e.StackTrace);
				}
			}

			return true;
		}

		private static void FinalizeDrawable(Drawable drawable)
		{
			if (drawable.IsDisposed() || DrawableCache.IsCachedPersistent(drawable))
			{
				return;
			}

			try
			{
				// A failure while clearing the callback is logged, and disposal still goes ahead.
				drawable.SetCallback(null);
			}
			catch (Exception e)
			{
				Log.Debug("Cannot Destroy Drawable Callback: {0}\n{1}", e.Message, e.StackTrace);
			}

			drawable.Dispose();
		}

		internal static void DestroyView(View view)
		{
			if (IsDestroyed(view))
			{
				return;
			}

			// The handle is read first because it becomes zero once the view is disposed, and it
			// is the key for the destroyed map.
			var handleId = view.Handle;
			lock (_destroyedViews)
			{
				// The view is recorded before any work is done, so a repeated call returns at once
				// and its children already see their parent as destroyed.
				_destroyedViews[handleId] = new WeakReference<View>(view);
			}
			
			try
			{
				var background = view.Background;
				if (!IsDisposed(background))
				{
					DrawableCache.ReleaseDrawable(background, view);
					DestroyDrawable(background);
				}

				try
				{
					view.NotDisposed(v => { v.SetBackgroundDrawable(null); });
				}
				catch (Exception e)
				{
					Log.Debug("Cannot Destroy View Background: {0}\n{1}", e.Message, e.StackTrace);
				}

				var viewGroup = view as ViewGroup;
				if (viewGroup != null)
				{
					for (var i = viewGroup.ChildCount - 1; i >= 0; i--)
					{
						DestroyView(viewGroup.GetChildAt(i));
					}
				}

				if (!view.IsDisposed() && view.DrawingCacheEnabled)
				{
					view.DestroyDrawingCache();
				}
				
				try
				{
					var parent = view.IsDisposed() ? null : view.Parent as ViewGroup;
					// Because children see their parent as destroyed, only the view passed in from
					// outside is detached. A null parent, or one that is an AbsListView, is left
					// untouched.
					if (!IsDestroyed(parent) && parent as global::Android.Widget.AbsListView == null)
					{
						parent.RemoveView(view);
					}
				}
				catch (Exception e)
				{
					Log.Debug("[skip] Cannot Remove View from Parent: {0}", e.Message);
				}
			}
			catch (NullReferenceException)
			{
				// can happen because view is disposed between check
			}
			catch (Exception e)
			{
				Log.Debug("Cannot Destroy View: {0}\n{1}", e.Message, e.ToString());
			}
		}
		
		public static void Flush()
		{
			WeakReference<View>[] items;
			
			// The entries are copied and the map is cleared under the lock, so the disposals run
			// outside it. Views destroyed during the flush go into the emptied map.
			lock (_destroyedViews)
			{
				items = new WeakReference<View>[_destroyedViews.Count];
				_destroyedViews.Values.CopyTo(items, 0);
				_destroyedViews.Clear();
			}
			
			View view;
			foreach (var viewReference in items)
			{
				// Views that have been collected or whose handle is already zero are skipped.
				if (viewReference.TryGetTarget(out view) && view != null && view.Handle != IntPtr.Zero)
				{
					try
					{
						if (!view.IsDisposed())
						{
							view.Dispose();
						}	
					}
					catch (Exception e)
					{
						Log.Error("Error flushing memory: {0}", e.ToString());
					}
				}
				view = null;
			}
		}

		/// <summary>
		/// A byte count in megabytes, to one decimal, as the memory logs show it.
		/// </summary>
		internal static double ToMb(this int bytes)
		{
			// For example, 3,670,016 bytes / 1,048,576 gives 3.5.
			return global::System.Math.Round(bytes / (1024.0 * 1024.0), 1);
		}

		internal static MemoryInfo GetMemoryInfo()
		{
			var runtime = Java.Lang.Runtime.GetRuntime();
			var mi = new MemoryInfo
			{
				Free = (int) runtime.FreeMemory(),
				Total = (int) runtime.TotalMemory(),
				Max = (int) runtime.MaxMemory()
			};
			// For example, Total 64 MB and Free 16 MB give Used 48 MB; with Max 256 MB, Available
			// is 208 MB.
			mi.Used = mi.Total - mi.Free;
			mi.Available = mi.Max - mi.Used;
			return mi;
		}

		internal struct MemoryInfo
		{
			public int Free;
			public int Total;
			public int Max;
			public int Used;
			public int Available;

			public override string ToString()
			{
				return string.Format("Used: {0} mb | Free: {1} mb | Available: {2} mb | Max: {3} mb | Total: {4} mb",
					Used.ToMb(),
					Free.ToMb(),
					Available.ToMb(),
					Max.ToMb(),
					Total.ToMb());
			}
		}
	}
}
