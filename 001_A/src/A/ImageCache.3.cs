/*
 * Holds drawables by string key under a byte budget and tracks which views use each drawable, so
 * eviction skips drawables still attached to a live view. Get and AddToDrawable record weak
 * references to views under the drawable's native handle, and RemoveFromDrawable drops them. Add
 * charges the drawable's size and then trims oldest first, refusing to remove entries still in use
 * and the entry just added. BaseRemove prunes tracking entries whose views were all collected,
 * which lets blocked evictions proceed. Cache entries are guarded by _lock, while the view table
 * is locked on itself.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Java.IO;
using Java.Lang;
using static Pelvedor.AndroidExtensions;
using static System.Linq.Enumerable;

namespace A
{
	internal sealed class ImageCache
	{
		#region Constructors / Finalizers
		/// <summary>
		/// Maps a drawable's native handle to the views using it. An entry exists only while at
		/// least one view is registered, so the presence of a key means the drawable is in use.
		/// </summary>
		private System.Collections.Generic.Dictionary<nint, System.Collections.Generic.HashSet<System.GenericWeakReference<Android.Views.View>>> _viewsUsingDrawables = new System.Collections.Generic.Dictionary<nint, System.Collections.Generic.HashSet<System.GenericWeakReference<Android.Views.View>>>();
		private object _lock = new object();
		private const int _c_defaultMaxSizeBytes = 16 * 1024 * 1024; // 16 MiB
		private LinkedCache<string, Android.Graphics.Drawables.Drawable> _cache;
		/// <summary>
		/// When true, Remove evicts even protected or in-use drawables. Clear resets it to false.
		/// </summary>
		private bool _forceRemoval;

		internal ImageCache(int maxSizeBytes = _c_defaultMaxSizeBytes)
		{
			if (maxSizeBytes <= 0)
				throw new System.ArgumentException("Cannot create cache with size 0 or less");

			_maxSizeBytes = maxSizeBytes;
			_currentCacheSize = 0;
			// The linked cache is given no practical count limit, so eviction is driven only by
			// byte size in TrimToMemoryLimit.
			_cache = new LinkedCache<string, Android.Graphics.Drawables.Drawable>(int.MaxValue);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Negative values are clamped to 0, and lowering the limit trims the cache at once.
		/// </summary>
		internal int MaxSizeBytes { get { return _maxSizeBytes; } set { var v = System.Math.Max(0, value); _maxSizeBytes = v; TrimToMemoryLimit (v); } }
		private int _maxSizeBytes;

		// The current size of the cache in bytes
		internal int CurrentCacheSize { get { return _currentCacheSize; } }
		private int _currentCacheSize;

		internal int CachedViewCount { get { return _viewsUsingDrawables.Count; } }

		public System.Collections.Generic.ICollection<string> Keys
		{
			get
			{
				lock (_lock)
				{
					// The keys are copied to an array under the lock, so callers get a snapshot
					// that later adds and removes leave unchanged.
					return _cache.Keys.ToArray();
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Returns the cached drawable and registers usingView as one of its users, which shields
		/// the drawable from eviction until RemoveFromDrawable is called. Returns null when nothing
		/// usable is cached.
		/// </summary>
		public Android.Graphics.Drawables.Drawable Get(string key, Android.Views.View usingView)
		{
			if (key == null)
				throw new System.NullReferenceException("key");
			lock (_lock)
			{
				Android.Graphics.Drawables.Drawable d = _cache.TryGetValue(key);
				if (!d.IsDisposed())
				{
					AddToDrawable(d, usingView);
					return d;
				}
				return null;
			}
		}

		public bool Add(string key, Android.Graphics.Drawables.Drawable value)
		{
			if (key == null || value == null)
				throw new System.NullReferenceException("key or value");
			if (value.IsDisposed())
				return false;

			var size = value.Size();

			// A drawable larger than a quarter of the budget is not cached. For example, with a 16
			// MiB budget, a 5 MiB drawable (20 MiB after multiplying by four) is rejected, while a
			// 4 MiB one is accepted.
			if (size * 4 > _maxSizeBytes)
				return false;

			Android.Graphics.Drawables.Drawable current;
			lock (_lock)
			{
				current = _cache.TryGetValue(key);
			}
			// A different drawable under the same key is evicted first. If Remove refuses because
			// that drawable is in use, the key stays occupied and the check below leaves the old
			// entry in place.
			if (current != null && current != value)
				Remove(key, current);

			var added = false;
			lock (_lock)
			{
				if (!_cache.ContainsKey(key))
				{
					_cache[key] = value;
					_currentCacheSize += size;
					added = true;
				}
			}
			// The new drawable is passed as protected, so this trim cannot evict what was just
			// added.
			if (added)
				TrimToMemoryLimit(_maxSizeBytes, value);

			return true;
		}

		// Either use value or the drawable cached under key; protectedDrawable is never removed.
		public bool Remove(string key, Android.Graphics.Drawables.Drawable value = null, Android.Graphics.Drawables.Drawable protectedDrawable = null)
		{
			key.ThrowIfNull(nameof(key));
			lock (_lock)
			{
				var drawable = value != null ? value : _cache.TryGetValue(key);

				// Evicts unless the drawable is the protected one or is still registered to a
				// view. Because && binds tighter than ||, _forceRemoval overrides both conditions.
				if (drawable != protectedDrawable && !IsInUse(drawable) || _forceRemoval)
				{
					_cache.Remove(key, false);
					SafeResetDrawable(drawable);
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Drops the drawable's view tracking, subtracts its size from the total and resets it. A
		/// drawable that already counts as disposed is skipped entirely.
		/// </summary>
		private void SafeResetDrawable(Android.Graphics.Drawables.Drawable value)
		{
			if (value.IsDisposed())
				return;
			lock (_viewsUsingDrawables)
			{
				_viewsUsingDrawables.Remove(value.Handle);
			}
			_currentCacheSize -= value.Size();
			value.ResetAndSetCallback(false);
		}

		public void Clear()
		{
			// A limit of -1 makes every entry a candidate, so each entry not in use is removed and
			// reset. Any entries left are then dropped from the cache without a reset, and the
			// size is zeroed.
			TrimToMemoryLimit(-1);
			_currentCacheSize = 0;
			lock (_lock)
			{
				_cache.Clear(false);
			}
			lock (_viewsUsingDrawables)
			{
				_viewsUsingDrawables.Clear();
			}
			_forceRemoval = false;
		}

		private void TrimToMemoryLimit(int maxSize, Android.Graphics.Drawables.Drawable enteredValues = null)
		{
			int remainingEntries = _cache.Count;
			// Checks the size bookkeeping: a negative total, or a nonzero total with no entries,
			// throws.
			if (_currentCacheSize < 0 || remainingEntries == 0 && _currentCacheSize != 0)
			{
				throw new System.Exception("Size should never be negative, if there are no entries size should be zero. Seems there has been an unaccounted add or remove");
			}

			// When every entry is registered to some view, no Remove can succeed. Registrations
			// left by collected views are therefore pruned first, except the one for the entered
			// drawable.
			if (remainingEntries > 0 && remainingEntries == _viewsUsingDrawables.Count)
				if (_currentCacheSize > maxSize)
					BaseRemove(enteredValues != null ? enteredValues.Handle : default(nint));

			// The loop makes at most one attempt per entry present at the start, so it ends even
			// when every entry is refused. For example, with 3 entries all in use there are three
			// refusals and three SkipOldest calls, then the loop exits.
			while (remainingEntries-- > 0 && _currentCacheSize > maxSize)
			{
				if (!Remove(_cache.OldestKey, null, enteredValues))
					_cache.SkipOldest();
			}
		}

		// Removes the drawables whose views are all collected, except the one with the given handle
		internal string BaseRemove(nint nativeHandleKey = default(nint))
		{
			lock (_viewsUsingDrawables)
			{
				var countBefore = _viewsUsingDrawables.Count;
				// An entry survives if it belongs to the excepted handle or if any of its weak
				// references is still alive.
				_viewsUsingDrawables.RemoveWhere(entry => entry.Key != nativeHandleKey && !entry.Value.Any(reference => reference.IsAlive));
				var summary = "Removed {0} drawables no longer used by a view, {1} remaining".FormatWith(countBefore - _viewsUsingDrawables.Count, _viewsUsingDrawables.Count);
				Log.Write(summary);
				return summary;
			}
		}

		public override string ToString()
		{
			return "_maxSizeBytes {0}".FormatWith(_maxSizeBytes);
		}
		#endregion
		#region Methods
		internal bool ContainsKey(string key)
		{
			if (key.IsValueNullOrEmpty())
				return false;
			return _cache.ContainsKey(key);
		}

		// Returns true when no view uses the drawable anymore
		internal bool RemoveFromDrawable(Android.Graphics.Drawables.Drawable javaDrawable, Android.Views.View view)
		{
			// A drawable with no handle is reported as not in use.
			var handle = javaDrawable.Handle;
			if (handle == System.IntPtr.Zero)
				return true;
			lock (_viewsUsingDrawables)
			{
				System.Collections.Generic.HashSet<System.GenericWeakReference<Android.Views.View>> views;
				if (_viewsUsingDrawables.TryGetValue(handle, out views))
				{
					views.RemoveWhere(u => u.Target == view);
					if (views.Count != 0)
						return false;
					// Once the last view is removed, the handle entry goes too, which makes the
					// drawable evictable.
					_viewsUsingDrawables.Remove(handle);
				}
			}
			return true;
		}

		internal void AddToDrawable(Android.Graphics.Drawables.Drawable javaDrawable, Android.Views.View view)
		{
			var handle = javaDrawable.Handle;
			if (handle == System.IntPtr.Zero)
				return;
			// A view that has already been torn down is unregistered instead of added.
			if (Pelvedor.AndroidExtensions.IsDisposed((Java.Lang.Object)view))
			{
				RemoveFromDrawable(javaDrawable, view);
				return;
			}
			lock (_viewsUsingDrawables)
			{
				if (_viewsUsingDrawables.ContainsKey(handle))
				{
					// The view is added only if no reference already points to it, so repeated Get
					// calls from one view keep a single entry.
					if (!_viewsUsingDrawables[handle].Any(u => u.Target == view))
						_viewsUsingDrawables[handle].Add(new System.GenericWeakReference<Android.Views.View>(view));
				}
				else
					_viewsUsingDrawables[handle] = new System.Collections.Generic.HashSet<System.GenericWeakReference<Android.Views.View>>()
						{
							new System.GenericWeakReference<Android.Views.View>(view)
						};
			}
		}

		internal bool IsInUse(Android.Graphics.Drawables.Drawable c)
		{
			return !c.IsDisposed() && _viewsUsingDrawables.ContainsKey(c.Handle);
		}

		internal void Purge()
		{
			// Trims to 0 first so that every entry not in use is evicted, then applies the normal
			// limit.
			TrimToMemoryLimit(0);
			TrimToMemoryLimit(_maxSizeBytes);
		}
		#endregion
	}
}
