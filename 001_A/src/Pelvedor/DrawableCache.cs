/*
 * Caches Android drawables in two tiers: a dictionary of persistent entries that stay until Clear,
 * and a size-limited LRU cache whose limit is recomputed from process memory figures. A second map
 * from native drawable handles to cache keys lets callers check, register or release a drawable
 * they hold without knowing its key. GetDrawable picks a lookup path by cache mode and falls back
 * to a creation callback, whose result CacheDrawable stores under the same mode. LoadDrawable adds
 * a path that fetches URLs through the app image cache and reports through callbacks. Low-memory
 * handling shrinks the LRU limit to zero, forces a collection and then restores the limit.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using static Android.OS.Build;
using Android.Graphics;
using Size = System.Drawing.Size;
using Android.App;

using System.Drawing;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;
using Pelvedor.Helpers.Images.MemoryCache;

namespace Pelvedor
{
    static class DrawableCache
    {
        internal const bool PERSISTENT = true;
        internal const bool LRU = true;
        internal const bool PERSISTANT_BACKGROUND = true;


		static LruDrawableCache _lruCache = new LruDrawableCache(16777216);
        /// <summary>
        /// Persistent entries by key; an entry stays until Clear removes it, and Clear keeps
        /// entries whose handle is still mapped in _handles.
        /// </summary>
        static Dictionary<string, Drawable> _cache = new Dictionary<string, Drawable>();
		/// <summary>
		/// Maps a drawable's native handle to the key it was cached under, so handle-based checks
		/// and registration can find the cache entry.
		/// </summary>
		static Dictionary<IntPtr, string> _handles = new Dictionary<IntPtr, string>();
        /// <summary>
        /// Guards _cache, PersistentMemory and writes to the LRU cache.
        /// </summary>
        static object _syncLock = new object();
		static object _handlesLock = new object();
		internal static int PersistentMemory { get; private set; }
        /// <summary>
        /// Key of the one drawable cached in Background mode as persistent; Clear resets it to
        /// null.
        /// </summary>
        static string _background = null;
        /// <summary>
        /// Set while a queued UpdateCacheSizeAsync run is pending, so repeated calls queue only one
        /// worker.
        /// </summary>
        static bool _updateScheduled = false;
        static object _lowMemoryLock = new object();
        /// <summary>
        /// True while a delayed limit recompute queued by LowMemory has not yet run.
        /// </summary>
        static bool _waitingForUpdate;

        static DrawableCache()
        {
            // Sets the LRU limit from current memory figures as soon as the class is first used.
            UpdateCacheSize(int.MaxValue);
        }

        internal static LruDrawableCache LruCache => _lruCache;

        /// <summary>
        /// Returns how far _lruCache.Memory dropped across the resize, measured before and after
        /// assigning MaxSize, so a positive result means the new limit released cached memory.
        /// </summary>
        internal static int UpdateCacheSize(int max = int.MaxValue)
        {
			int removed = _lruCache.Memory;
            var info = MemoryUtils.GetMemoryInfo();
            // The limit is 70% of max memory minus memory used outside the LRU cache, floored at
            // zero, then capped by max; e.g. Max 100, Used 60, LRU 20 gives 70 - 40 = 30, and max
            // = 0 gives 0.
            _lruCache.MaxSize = Math.Min(max, (int) (0.7 * info.Max) -Math.Max(0, info.Used - _lruCache.Memory));
			removed -= _lruCache.Memory;
            return removed;
        }

        /// <summary>
        /// Runs UpdateCacheSize on the thread pool; calls made while one run is pending return at
        /// once, and the pending run uses its own max.
        /// </summary>
        internal static void UpdateCacheSizeAsync(int max = int.MaxValue)
        {
            if (_updateScheduled)
                return;
            _updateScheduled = true;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    UpdateCacheSize(max);
                }
                catch { }
                _updateScheduled = false;
            });

        }

		internal static bool IsCached(string key) => IsCachedPersistent(key) || _lruCache.IsCached(key);

		/// <summary>
		/// Only BitmapDrawables are recorded by handle, so any other drawable type reports false.
		/// </summary>
		internal static bool IsCachedPersistent(Drawable drawable) => drawable.IsDisposed() == false && drawable is BitmapDrawable && IsCachedPersistent(drawable.Handle);

        internal static bool IsCachedPersistent(IntPtr drawableHandle)
        {
            string key;
	        lock (_handlesLock)
            {
				key = _handles.GetOrDefault(drawableHandle);
            }
			return IsCachedPersistent(key);
        }

		internal static bool IsCachedPersistent(string key)
		{
			if (key.IsNullOrEmpty())
				return false;
			lock (_syncLock)
				return !key.IsNullOrEmpty() && _cache.TryGetValue(key, out var drawable) && drawable.IsDisposed() == false;
		}

        internal static bool IsCached(Drawable drawable)
        {
            return drawable.IsDisposed() == false && drawable is BitmapDrawable && IsCached(drawable.Handle);
        }

        internal static bool IsCached(IntPtr drawableHandle)
        {
            string key;

            lock (_handlesLock)
            {
				key = _handles.GetOrDefault(drawableHandle);
            }
            // A zero handle counts as uncached even if the handle map held a key for it.
            return drawableHandle != IntPtr.Zero && IsCached(key);
        }

        /// <summary>
        /// Returns a null Task, not a completed one, when the drawable is disposed, the mode is
        /// None or the drawable is already cached; callers awaiting the result must check for null.
        /// </summary>
        internal static Task<Drawable> CacheDrawableAsync(string key, Drawable drawable, CacheMode cacheMode = CacheMode.Lru, View view = null)
        {
            if (drawable.IsDisposed() || cacheMode == CacheMode.None || IsCached(drawable))
                return null;
            try
            {
                return Task.Run(() => CacheDrawable(key, drawable, cacheMode, view));
            }

            catch (Exception ex)
            {
                Log.Warning("Error caching Drawable:\n{0}", ex);
                return null;
            }

            
        }

        /// <summary>
        /// Stores a BitmapDrawable under the given mode and returns it; non-bitmap or disposed
        /// drawables are not cached and yield null.
        /// </summary>
        internal static Drawable CacheDrawable(string key, Drawable drawable, CacheMode cacheMode = CacheMode.Lru, View view = null)
        {
			if (!(drawable is BitmapDrawable))
				return null;
            
			if (drawable.IsDisposed())
			{
				return null;
			}
            // The handle-to-key mapping is recorded before the mode switch so the handle-based
            // checks and RegisterDrawable can find the entry afterwards.
            if (cacheMode != CacheMode.None)
			{
				lock (_handlesLock)
				_handles[drawable.Handle] = key;
            }
			switch(cacheMode)
			{
				case CacheMode.None:
					return drawable;
                case CacheMode.Persistent:
                    return CachePersistant(key, drawable);
				case CacheMode.Lru:
					return CacheLru(key, drawable, view);
				case CacheMode.Background:
					return CacheBackground(key, drawable, view);
				default:
					return drawable;
			}
        }

        /// <summary>
        /// Only the first drawable stored under a key is kept; a later one with the same key is
        /// returned but neither stored nor counted.
        /// </summary>
        private static Drawable CachePersistant(string key, Drawable drawable)
        {
			lock (_syncLock)
			{
              if (_cache.ContainsKey(key) == false)
              {
                      _cache[key] = drawable;
                      PersistentMemory = PersistentMemory + drawable.Memory();
                      // Persistent growth is followed by a recompute so the LRU limit reflects the
                      // new memory use.
                      UpdateCacheSize();
               }
            }
            return drawable;
        }

        private static Drawable CacheLru(string key, Drawable drawable, View view = null)
        {
            // A key already held persistently is not duplicated in the LRU cache.
            if (IsCachedPersistent(key))
                return drawable; // already cached
			lock (_syncLock)
			{
				// The drawable is registered as in use by the view before the put, only when both
				// are still alive.
				if (drawable.IsDisposed() == false && view.IsDestroyed() == false)
					_lruCache.RegisterDrawable(drawable, view);
				_lruCache.Put(key, drawable);
			}
            return drawable;
        }

        /// <summary>
        /// The first drawable cached in Background mode becomes persistent; any later one goes to
        /// the LRU cache until Clear resets _background.
        /// </summary>
        private static Drawable CacheBackground(string key, Drawable drawable, View view = null)
        {
            if (_background == null)
            {
                _background = key;
                return CachePersistant(key, drawable);
            }
			return CacheLru(key, drawable, view);
        }

        /// <summary>
        /// Load drawable via the app image cache
        /// </summary>
        static DWImageProxy LoadDrawableFromAppImageCache(View view, 
            string name, 
            Action<Drawable> OnComplete, 
            Action<string> OnError = null,
            CacheMode cacheMode = CacheMode.Lru,
            Size dimensions = default,
            ImageRequestSize size = ImageRequestSize.Mobile,
            bool canScaleUp = false)
        {
            
            try
            {
				// A default Size is passed as Size.Empty so the image cache receives an explicit
				// empty size.
				var proxy = Runtime.ApplicationInstance.AppImageCache.GetImage(view, name, dimensions == default(Size) ? Size.Empty : dimensions, size, cacheMode);
                #region Placeholder drawable, proxy is not loaded yet
                if (proxy.IsLoaded == false)
                {
                    Action act = null;
                    Action act1 = null;
                    Action errorAct = null;
                    Action errorAct1 = null;
                    // Captures the calling thread's looper so completion and error callbacks run
                    // back on the thread that started the load.
                    var looper = global::Android.OS.Looper.MyLooper();
                    proxy.OnLoaded += (s, e) =>
                    {
                        if( looper.IsDisposed() == false )
                                UIManager.RunOn(looper,act ?? ( act = () => OnComplete.Dispatch(proxy.Image)));
                        else
                                UIManager.Execute(act1 ?? ( act1 = () => OnComplete.Dispatch(proxy.Image)));
                    };
                    proxy.OnError += (s, e) =>
                    {
                        if( looper.IsDisposed() == false )
                            UIManager.RunOn(looper, errorAct ?? ( errorAct = () => OnError.Dispatch("Error loading drawable")));
                        else
                            UIManager.Execute(errorAct1 ?? ( errorAct1 = () => OnError.Dispatch("Error loading drawable")));
                        
                        // On failure the proxy's image is released for this view.
                        proxy.Image.Release(view);
                    };
                    proxy.Load(view);
                       
                    return proxy;
                }
                #endregion
                #region Drawable is loaded
                // An already loaded proxy calls OnComplete synchronously before returning.
                OnComplete.Dispatch(proxy.Image);
                #endregion
                return proxy;
                
            }
            catch (Exception ex)
            {
                
                Log.Error("Error loading image from drawable cache: {0}", ex.ToString());
                OnError.Dispatch("Error loading drawable");
                return null;
            }

        }

        /// <summary>
        /// Runs LoadDrawable on a pool thread and blocks that thread until a completion or error
        /// callback fires; a loaded drawable is cached under the URL, and a drawable that is not a
        /// BitmapDrawable yields null.
        /// </summary>
        internal static Task<BitmapDrawable> LoadDrawableAsync(View view, 
            string imageUrl, 
            CacheMode cacheMode = CacheMode.Lru, 
            Action<string> OnError = null,
            Size dimensions = default)
            
        {
            try
            {
                return Task.Run(() =>
                {
                    var handle = new ManualResetEventSlim(false);
                    Drawable drawable = null;
                    var proxy = DrawableCache.LoadDrawable(view, imageUrl, 
                        d => {
                            drawable = d;
                            if(d != null)
                                CacheDrawable(imageUrl, d, cacheMode, view);
                            // Caching happens before the event is set, so the Task's result is
                            // already in the cache when it completes.
                            handle.Set();
                        }, 
                        error => {
                            // The wait is released before the error callback runs, so a slow
                            // OnError does not delay the Task.
                            handle.Set();
                            OnError.Dispatch(error);
                        }, cacheMode, dimensions);
                    handle.Wait();
                    // The proxy is disposed only after a callback has fired.
                    proxy?.Dispose();
                    return drawable as BitmapDrawable;
                });
            }

            catch (Exception ex)
            {
                Log.Info("Error loading Drawable:\n{0}", ex);
                return null;
            }

           
        }

     

        /// <summary>
        /// Returns null whenever the drawable came from this cache or the URL is empty; only a
        /// fetch through the app image cache returns a proxy.
        /// </summary>
        internal static DWImageProxy LoadDrawable(View view, string imageUrl, Action<Drawable> OnComplete, Action<string> OnError = null, CacheMode cacheMode = CacheMode.Lru, Size dimensions = default)
        {
            if (imageUrl.IsNullOrEmpty())
            {
                OnError.Dispatch("Image Url not provided");
                return null;
            }
            var drawable = GetDrawable(view, imageUrl, cacheMode);
            if( drawable != null )
            {
                OnComplete.Dispatch(drawable);
                // A cache hit calls OnComplete synchronously.
                return null;
            }
            return LoadDrawableFromAppImageCache(view, imageUrl, OnComplete, OnError, cacheMode, dimensions);
        }


        internal static Task<Drawable> GetDrawableAsync(View view, string key, Func<Drawable> createDrawableFunc, CacheMode cacheMode = CacheMode.Lru)
        {
            try
            {
                return Task.Run(() => GetDrawable(view, key, createDrawableFunc, cacheMode));
            }
            catch (Exception ex)
            {
                Log.Debug("Error fetching Drawable from ImageCache", ex);
                return null;
            }
           
        }

        internal static Drawable GetCachedDrawable(string key, CacheMode cacheMode = CacheMode.Lru) => GetDrawable(null, key, null, cacheMode);
      
        internal static Drawable GetDrawable(View view, string key, CacheMode cacheMode = CacheMode.Lru) => GetDrawable(view, key, null, cacheMode);
        /// <summary>
        /// Background mode reads through the LRU path, which itself falls back to the persistent
        /// dictionary.
        /// </summary>
        private static Drawable GetDrawable(View view, string key, Func<Drawable> createDrawableFunc, CacheMode cacheMode = CacheMode.Lru)
        {
            switch (cacheMode)
            {
                case CacheMode.None:
                    // With None nothing is looked up or stored; the creation callback's result is
                    // returned directly.
                    return createDrawableFunc.Dispatch();
                case CacheMode.Persistent:
                    return GetPersistentDrawable(view, key, createDrawableFunc);
                case CacheMode.Lru:
                    return GetLruDrawable(view, key, createDrawableFunc);
                case CacheMode.Background:
                    return GetLruDrawable(view, key, createDrawableFunc);
                default:
                    return null;
            }
        }
        static Drawable GetPersistentDrawable(View view, string key, Func<Drawable> createDrawableFunc = null)
        {
            lock(key)
            {
				if (IsCachedPersistent(key))
                    lock(_syncLock)
					    return _cache[key];
				// An LRU hit is returned without being moved into the persistent dictionary.
				if (_lruCache.IsCached(key))
					return _lruCache.Get(key, view);
				// A miss creates and stores the drawable persistently; no view is passed, so it is
				// not registered with one.
				return CreateCachedDrawable(null, key, createDrawableFunc, CacheMode.Persistent);
            }
        }

        static Drawable GetLruDrawable(View view, string key, Func<Drawable> createDrawableFunc = null)
        {
            lock (key)
            {
                if (_lruCache.IsCached(key))
                {
                    var drawable = _lruCache.Get(key, view);
                    // A disposed LRU entry is skipped and the lookup falls through to the
                    // persistent check and re-creation.
                    if (drawable.IsDisposed() == false)
                        return drawable;
                }
                if( IsCachedPersistent( key ) )
                    return GetPersistentDrawable(view, key);
                return CreateCachedDrawable(view, key, createDrawableFunc, CacheMode.Lru);
            }
        }

        static Drawable CreateCachedDrawable(View view, string key, Func<Drawable> createDrawableFunc, CacheMode cacheMode)
        {
            Arg.NotNullOrEmpty("key", key);
            var drawable = createDrawableFunc.Dispatch();
            if (drawable != null)
                return CacheDrawable(key, drawable, drawable.IsResource() ? CacheMode.Persistent : cacheMode);
            return null;
        }

		/// <summary>
		/// Clears the drawables that are loaded on asynchronously after setting key in <see cref="ImageHandler"></see>.
		/// In case of Persistent: ImageResource setting using CacheMode.Persistent or Image url's.
		/// In case of Lru: Image url's, ImageResource setting uses CacheMode.Lru by default.
		/// Will not clear explicit drawable caching.
		/// </summary>
		internal static void Clear()
		{
			try
			{
				lock (_handlesLock)
				{
					// Non-resource handle mappings are dropped first, so the persistent pass below
					// removes exactly the entries left without a mapping.
					_handles.RemoveAll(kv => ImageHandler.IsResource(kv.Key) == false);
				}
				lock (_syncLock)
				{
					_background = null;
					_lruCache.Clear();
					_cache.RemoveAll((kv) =>
					{
						if (_handles.ContainsKey(kv.Value.Handle) == false)
						{
							// Removed persistent entries are destroyed as well as dropped from the
							// dictionary.
							kv.Value.Destroy(false);
							return true;
						}
						return false;
					});
				}
				UpdateCacheSize();
				lock (_syncLock)
				{
					// PersistentMemory is recomputed from the remaining entries rather than
					// decremented.
					PersistentMemory = _cache.Sum(kv => kv.Value.Memory());
				}
			}
			catch (Exception e)
			{
				Log.Debug("Error clearing DrawableCache: {0}", e.ToString());
			}
			finally
			{
				// A full collection runs even when clearing failed.
				GC.Collect();
			}
		}

		internal static void ReleaseDrawable(Drawable drawable, View view)
		{
			if (drawable.IsDisposed())
				return;
			// A multi-drawable handles its own release; a plain bitmap is released through the LRU
			// cache's per-view tracking.
			if (drawable is IMultiDrawable)
			{
				(drawable as IMultiDrawable).Release(view);
			}
			else if (drawable is BitmapDrawable)
				_lruCache.ReleaseDrawable(drawable, view);
		}


		internal static void RegisterDrawable(Drawable drawable, View view)
		{
			if (drawable.IsDisposed() || view.IsDisposed())
				return;
			if (drawable is IMultiDrawable)
			{
				(drawable as IMultiDrawable).Register(view);
			}
			else if (drawable is BitmapDrawable)
			{
				// Registration needs the bitmap's key to still be in the LRU cache;
				// persistent-only or unmapped bitmaps are not registered.
				var key = _handles.GetOrDefault(drawable.Handle);
					if (_lruCache.IsCached(key))
						_lruCache.RegisterDrawable(drawable, view);
			}
		}

		/// <summary>
		/// Returns false and keeps the mapping for a persistently cached drawable; otherwise
		/// removes any handle mapping and returns true, also when the drawable is disposed or
		/// unmapped.
		/// </summary>
		internal static bool UnRegisterDrawable(Drawable drawable)
		{
			if (!drawable.IsDisposed())
			{
				lock (_handlesLock)
				{
					if (_handles.TryGetValue(drawable.Handle, out string key))
					{
						if (IsCachedPersistent(key))
						{
							Log.Debug("UnRegisterDrawable invalid: Destroying persistent cached drawable?");
							return false;
						}
						_handles.Remove(drawable.Handle);
					}
				}
			}
			return true;
		}


        /// <summary>
        /// Flushes the LRU cache and forces a full garbage collection.
        /// </summary>
        public static void Flush()
        {
            _lruCache.Flush();
            GC.Collect();
            Log.Trace("Force GC");
        }

        internal static bool LowMemory()
        {
            Log.Debug("DrawableCache low memory. [PRE] persistent: {0} mb | Lru: {1} mb", PersistentMemory.ToMb(), _lruCache.Memory.ToMb());
            lock (_lowMemoryLock)
            {

                // A zero cap makes the limit zero or below, releasing what the LRU cache holds;
                // the amount released decides the return value.
                var flush = UpdateCacheSize(0);
                GC.Collect();
                Log.Trace("Force GC");
                // The limit is restored at once from the post-collection memory figures.
                UpdateCacheSize(int.MaxValue);
                // many devices raise memory warning even if there's plenty of memory
                if (_waitingForUpdate == false)
                {
                    _waitingForUpdate = true;
                    // A second recompute one second later, queued at most once at a time, picks up
                    // memory freed after the first pass.
                    System.Threading.ThreadPool.QueueUserWorkItem(async _ =>
                    {


                        try {
                            await Task.Delay(1000);
                            UpdateCacheSize(int.MaxValue);
                        }
                        catch { }

                        _waitingForUpdate = false;
                    });
                }
                Log.Debug("DrawableCache low memory. [POST] persistent: {0} mb | Lru: {1} mb", PersistentMemory.ToMb(), _lruCache.Memory.ToMb());
                // Returns true only when shrinking the limit released LRU memory.
                return flush > 0;
            }
        }

		/// <summary>
		/// Snapshot of both tiers' sizes and counts for logging.
		/// </summary>
		internal static CacheInfo Info()
		{
			return new CacheInfo()
			{
				PersistentSize = PersistentMemory,
				PersistentCount = _cache.Count,
				LruSize = _lruCache.Memory,
				LruMaxSize = _lruCache.MaxSize,
				LruCount = _lruCache.Keys.Count(),
				LruRegistered = _lruCache.RegisteredCount
			};
		}
		internal struct CacheInfo
        {
            internal int PersistentSize;
            internal int PersistentCount;
            internal int LruSize;
            internal int LruMaxSize;
            internal int LruCount;
            internal int LruRegistered;


            /// <summary>
            /// Sizes are shown in megabytes, with LRU entries registered with a view shown against
            /// all LRU entries.
            /// </summary>
            internal new string ToString()
            {
                return $"persistent: {PersistentSize.ToMb()} mb ({PersistentCount} drawables) | " + $"Lru: {LruSize.ToMb()} / {LruMaxSize.ToMb()} mb (displayed: {LruRegistered} / {LruCount} drawables)";
            }
        }

    }
}
