/*
 * Tracks Java-backed Android objects from managed code and tears down views, drawables and bitmaps
 * in a guarded order. A shared set keeps chosen Java objects referenced until it is cleared. A
 * handle-keyed table records each view that Dispose(View) has begun tearing down, so
 * IsDisposed(View) treats such a view as gone and recursion through parents and children stops
 * there. Dispose(View) releases the background through the drawable overloads, which pass bitmaps
 * on to Dispose(Bitmap). The weakly held views are disposed later, by
 * ClearViewsWithHandleAlreadyDisposed.
 */
using Android.Runtime;
using Java.Lang;
using Log = System.Log;

namespace A
{
	internal static partial class AndroidExtensions
	{
		/// <summary>
		/// Adds the object to the shared set so it stays referenced from managed code until
		/// ClearWeakPersistentHandle or ResetWeakPersistentHandle drops it. Null or handle-less
		/// objects are skipped, and the same object is returned so calls can be chained.
		/// </summary>
		internal static TObject SetWeakPersistentHandle<TObject>(this TObject self) where TObject : Java.Lang.Object
		{
			if (!self.IsDisposedHandle())
			{
				System.Threading.Monitor.Enter(_drawableRefs); try { _drawableRefs.Add(self); } finally { System.Threading.Monitor.Exit(_drawableRefs); }
			}
			return self;
		}

		internal static void ClearWeakPersistentHandle<TObject>(this TObject self) where TObject : Java.Lang.Object
		{
			if (!self.IsDisposedHandle())
			{
				System.Threading.Monitor.Enter(_drawableRefs); try { _drawableRefs.Remove(self); } finally { System.Threading.Monitor.Exit(_drawableRefs); }
			}
		}

		/// <summary>
		/// Drops every entry at once, no matter which caller added it.
		/// </summary>
		internal static void ResetWeakPersistentHandle()
		{
			System.Threading.Monitor.Enter(_drawableRefs); try { _drawableRefs.Clear(); } finally { System.Threading.Monitor.Exit(_drawableRefs); }
		}

		static System.Collections.Generic.HashSet<Java.Lang.Object> _drawableRefs = new System.Collections.Generic.HashSet<Java.Lang.Object>();
		#region Android.Views.View

		#region ImageView
		/// <summary>
		/// A null reference and a peer whose Java handle is zero both count as disposed, so callers
		/// can pass null without a separate check.
		/// </summary>
		internal static bool IsDisposedHandle(this Java.Lang.Object self)
		{
			return self == null || self.Handle == System.IntPtr.Zero;
		}

		/// <summary>
		/// Holds the native handles of views that Dispose(View) has started on. Weak references let
		/// those views be collected while their handle still marks them as handled.
		/// </summary>
		private static System.Collections.Generic.Dictionary<nint, System.WeakReference<Android.Views.View>> _referenceToProduct = new System.Collections.Generic.Dictionary<nint, System.WeakReference<Android.Views.View>>(new SafeEqualityComparer());

		/// <summary>
		/// Returns true for a missing handle and for any view already entered in the table, even
		/// though its Java object may still be alive.
		/// </summary>
		internal static bool IsDisposed(this Android.Views.View self)
		{
			if (self.IsDisposedHandle())
				return true;
			System.Threading.Monitor.Enter(_referenceToProduct); try { return _referenceToProduct.ContainsKey(self.Handle); } finally { System.Threading.Monitor.Exit(_referenceToProduct); }
		}

		/// <summary>
		/// Recycles the bitmap unless the companion drawable is a resource, then disposes both.
		/// Locking on the bitmap and checking the handle a second time stop two threads from
		/// recycling it twice. The drawable is disposed even when the bitmap already was.
		/// </summary>
		internal static void Dispose(Android.Graphics.Bitmap self, Android.Graphics.Drawables.Drawable java = null)
		{
			if (self.IsDisposedHandle())
			{
				Dispose(java);
				return;
			}
			System.Threading.Monitor.Enter(self); try
			{
				if (!self.IsDisposedHandle())
						try { if (!self.IsRecycled) if (!Pelvedor.ImageHandler.IsResource(java)) self.Recycle(); self.Dispose(); }
						catch (System.Exception e) { System.Log.Debug("Dispose RecycleAndDispose caught: {0} with StackTrace {1}", e.Message, e.StackTrace); }
			}
			finally { System.Threading.Monitor.Exit(self); }
			Dispose(java);
		}

		/// <summary>
		/// Returns true when the drawable was handed to disposal and false when it is kept. It is
		/// kept when it is already gone, cached while skipTransitions is set, a resource,
		/// persistently cached, or not unregistered from DrawableCache. A multi-drawable disposes
		/// each child with the same flags first, and any drawable that is not a BitmapDrawable is
		/// disposed at once without the cache checks.
		/// </summary>
		internal static bool Dispose(Android.Graphics.Drawables.Drawable self, bool skipTransitions = true, bool recycleBitmaps = true)
		{
			if (self.IsDisposedHandle())
				return false;
			var layer = self as Pelvedor.IMultiDrawable;
			if (layer != null)
			{
				if (layer.Drawables != null)
				{
					System.Array.ForEach(layer.Drawables, drawable => Dispose(drawable, skipTransitions, recycleBitmaps));
					lock (self) Dispose(self);
					return true;
				}
			}

			if (!(self is Android.Graphics.Drawables.BitmapDrawable))
			{
				lock (self) Dispose(self);
				return true;
			}

			if (skipTransitions)
				if (Pelvedor.DrawableCache.IsCached(self))
					return false;

			if (Pelvedor.ImageHandler.IsResource(self) || Pelvedor.DrawableCache.IsCachedPersistent(self))
				return false;

			// The checks are repeated under the lock because another thread may have disposed or
			// unregistered the drawable between the early checks and this point.
			System.Threading.Monitor.Enter(self); try
			{
				if (self.IsDisposedHandle())
					return false;
				if (!Pelvedor.DrawableCache.UnRegisterDrawable(self))
					return false;
				try
				{
					// A DWBitmapDrawable goes through Dispose(Bitmap), so its bitmap is recycled
					// before the drawable is released. For any other drawable, only the drawable
					// itself is released.
					if (recycleBitmaps)
						if (self is Pelvedor.Controls.DWBitmapDrawable dwbd)
							Dispose(dwbd.Bitmap, self);
						else
							Dispose(self);
					else
						Dispose(self);
				}
				catch (System.Exception e) { System.Log.Debug("Dispose to drawable caught: {0} with StackTrace {1}", e.Message, e.StackTrace); }
			}
			finally { System.Threading.Monitor.Exit(self); }
			return true;
		}

		/// <summary>
		/// The callback is detached first so the drawable no longer calls back into a view. If
		/// detaching fails, the error is logged and disposal continues.
		/// </summary>
		static void Dispose(Android.Graphics.Drawables.Drawable self)
		{
			if (Pelvedor.AndroidExtensions.IsDisposed(self) || Pelvedor.DrawableCache.IsCachedPersistent(self))
				return;
			try { self.SetCallback(null); }
			catch (System.Exception e) { System.Log.Debug("Dispose SetCallback caught: {0} with StackTrace {1}", e.Message, e.StackTrace); }
			self.Dispose();
		}

		/// <summary>
		/// Tears a view down depth first. It records the handle, releases and clears the
		/// background, disposes the children, drops the drawing cache, then detaches the view from
		/// its parent. The view's own managed peer is left for ClearViewsWithHandleAlreadyDisposed.
		/// </summary>
		internal static void Dispose(Android.Views.View self)
		{
			if (self.IsDisposed())
				return;
			nint h = self.Handle;
			// The view is registered before any other step, so recursive calls reached through its
			// children or parent see it as disposed and return at once.
			System.Threading.Monitor.Enter(_referenceToProduct); try { _referenceToProduct[h] = new System.WeakReference<Android.Views.View>(self); } finally { System.Threading.Monitor.Exit(_referenceToProduct); }
			try
			{
				var b = self.Background;
				if (!b.IsDisposedHandle())
				{
					Pelvedor.DrawableCache.ReleaseDrawable(b, self);
					Dispose(b, true, true);
				}
				try
				{
					Pelvedor.AndroidExtensions.NotDisposed<Android.Views.View>(self, view => view.SetBackgroundDrawable(null));
				}
				catch (System.Exception e) { System.Log.Debug("DisposeView caught: {0} with StackTrace {1}", e.Message, e.StackTrace); }
				if (self is Android.Views.ViewGroup viewGroup)
					for (var i = viewGroup.ChildCount - 1; i >= 0; i--)
					{
						var childView = viewGroup.GetChildAt(i);
						Dispose(childView);
					}
				if (!Pelvedor.AndroidExtensions.IsDisposed(self))
					if (self.DrawingCacheEnabled)
						self.DestroyDrawingCache();
				try
				{
					var parent = Pelvedor.AndroidExtensions.IsDisposed(self) ? null : self.Parent as Android.Views.ViewGroup;
					// AdapterView-based lists such as AbsListView reject RemoveView, so the view
					// is left attached to them.
					if (!parent.IsDisposed() && !(parent is Android.Widget.AbsListView))
						parent.RemoveView(self);
				}
				catch (System.Exception e) { System.Log.Debug("DisposeView Parent.RemoveView threw exception:  {0}", e.Message); }
			}
			catch (System.NullReferenceException) { }
			catch (System.Exception e) { System.Log.Debug("DisposeView caught: {0}", e.Message, e); }
		}

		/// <summary>
		/// Copies the table and empties it under the lock, then disposes each recorded view that is
		/// still reachable and still has a handle. Disposal runs outside the lock, and a failure is
		/// logged per view so the remaining views are still processed.
		/// </summary>
		public static void ClearViewsWithHandleAlreadyDisposed()
		{
			System.WeakReference<Android.Views.View>[] preDisposedViews;
			System.Threading.Monitor.Enter(_referenceToProduct); 
			try
			{
				preDisposedViews = new System.WeakReference<Android.Views.View>[_referenceToProduct.Count];
				_referenceToProduct.Values.CopyTo(preDisposedViews, 0);
				_referenceToProduct.Clear();
			}
			finally { System.Threading.Monitor.Exit(_referenceToProduct); }
			foreach (var cyclable in preDisposedViews)
			{
				Android.Views.View v;
				if (cyclable.TryGetTarget(out v) && v != null)
				{
					if (v.Handle != System.IntPtr.Zero)
						try { v.Dispose(); }
						catch (System.Exception ob) { System.Log.Error("Dispose cyclable.Dispose, {0}", ob.ToString()); }
				}
			}
		}
		#endregion
		#endregion
		#region Memory
		/// <summary>
		/// All figures are in bytes. For example, total 64 MB with 16 MB free gives 48 MB used, and
		/// with a 256 MB max, 208 MB is available for the heap to grow into.
		/// </summary>
		internal static MemoryInfo GetMemoryInfo()
		{
			var runtime = Java.Lang.Runtime.GetRuntime();
			var info = default(MemoryInfo);
			info.FreeMemory = (int)runtime.FreeMemory();
			info.TotalMemory = (int)runtime.TotalMemory();
			info.MaxMemory = (int)runtime.MaxMemory();
			info.UsedMemory = info.TotalMemory - info.FreeMemory;
			info.AvailableMemory = info.MaxMemory - info.UsedMemory;
			return info;
		}

		internal struct MemoryInfo
		{
			public int FreeMemory;
			public int TotalMemory;
			public int MaxMemory;
			public int UsedMemory;
			public int AvailableMemory;

			public string Describe()
			{
				return string.Format("Used {0}, free {1}, available {2}, max {3}, total {4}", Pelvedor.MemoryUtils.ToMb(UsedMemory), Pelvedor.MemoryUtils.ToMb(FreeMemory), Pelvedor.MemoryUtils.ToMb(AvailableMemory), Pelvedor.MemoryUtils.ToMb(MaxMemory), Pelvedor.MemoryUtils.ToMb(TotalMemory));
			}
		}
		#endregion

		/// <summary>
		/// Compares native handles by value. The hash is the handle cast to int.
		/// </summary>
		public sealed class SafeEqualityComparer : System.Collections.Generic.IEqualityComparer<nint>
		{
			#region IEqualityComparer implementation
			public bool Equals(nint x, nint y)
			{
				return System.Object.Equals(x, y);
			}

			public int GetHashCode(nint obj)
			{
				return (int)obj;
			}
			#endregion
		}
	}
}
