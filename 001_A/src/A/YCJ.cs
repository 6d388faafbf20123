using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Webkit;
using Pelvedor;

namespace A
{
	internal static class YCJ
	{
		private static OCJ lruCache;
		private static int persistentMemory;

		internal const bool G = true;
		internal const bool J = true;
		internal const bool T = true;
		private static Dictionary<string, Drawable> persistentCache = new Dictionary<string, Drawable>();
		private static Dictionary<IntPtr, string> handleKeys = new Dictionary<IntPtr, string>();

		private static object persistentLock = new object();
		private static object handleLock = new object();
		private static string firstBackgroundKey;
		private static bool isReserving;
		private static object managementLock = new object();
		private static bool isReleasePending;

		static YCJ()
		{
			lruCache = new OCJ(16 * 1024 * 1024);
			// Called after the LRU cache exists, because the resize reads and writes lruCache.
			GJ(int.MaxValue);
		}

		internal static int PersistentMemory
		{
			get
			{
				return persistentMemory;
			}
			private set
			{
				persistentMemory = value;
			}
		}

		internal static OCJ ak_
		{
			get
			{
				return lruCache;
			}
		}

		#region Preset
		// Limits the LRU cache to the available memory and returns the number of bytes released.
		internal static int GJ(int maxSize = int.MaxValue)
		{
			RDJ.QDJ memory = RDJ.acy();
			int previousSize = lruCache.al_;
			// New limit is the smaller of maxSize and 70% of memory.T, minus the part of memory.U
			// not held by this cache. Example: T = 100 MB, U = 60 MB, cache size 20 MB gives 70 -
			// 40 = 30 MB. With maxSize 0 the limit becomes 0.
			lruCache.Z = Math.Min(maxSize, (int)(0.7 * memory.T) - Math.Max(0, memory.U - lruCache.al_));
			// Bytes released by the resize; zero or negative when the limit did not shrink the
			// cache.
			return previousSize - lruCache.al_;
		}

		// Prepares to acquire enough cache size asynchronously.
		internal static void ack(int maxSize = int.MaxValue)
		{
			// At most one reservation is queued at a time; the flag is cleared even when GJ
			// throws, so later calls can queue again.
			if (isReserving)
				return;
			isReserving = true;
			ThreadPool.QueueUserWorkItem(state => { try { int result = GJ(maxSize); } catch {} isReserving = false; });
		}
		#endregion

		#region Checks status
		// Tells whether the given key is stored in the persistent or the LRU cache
		internal static bool GJ(string key)
		{
			return JJ(key) || lruCache.H(key);
		}

		// Tells whether the given drawable is persistent
		internal static bool GJ(Drawable drawable)
		{
			// Only live BitmapDrawable instances can be persistent; anything else answers false
			// without a handle lookup.
			return AndroidExtensions.H((Java.Lang.Object)drawable) || !((object)drawable is BitmapDrawable) ? false : GJ(((Java.Lang.Object)drawable).Handle);
		}

		// Tells whether the given native object handle belongs to a persistent drawable
		internal static bool GJ(IntPtr handle)
		{
			string key;
			lock (handleLock)
			{
				key = DataExtensions.GetOrDefault(handleKeys, handle);
			}
			return JJ(key);
		}

		// Tells whether the given key is cached persistently in memory
		internal static bool JJ(string key)
		{
			if (Pelvedor.StringExtensions.IsNullOrEmpty(key))
				return false;
			Drawable drawable;
			lock (persistentLock)
			{
				// The key is checked again inside the lock before the dictionary lookup.
				if (Pelvedor.StringExtensions.IsNullOrEmpty(key) || !persistentCache.TryGetValue(key, out drawable))
					return false;
				// A stored drawable whose native object is gone no longer counts as cached.
				return !AndroidExtensions.H((Java.Lang.Object)drawable);
			}
		}

		// Tells whether the given drawable is cached
		internal static bool JJ(Drawable drawable)
		{
			return AndroidExtensions.H((Java.Lang.Object)drawable) || !((object)drawable is BitmapDrawable) ? false : JJ(((Java.Lang.Object)drawable).Handle);
		}

		// Tells whether the given native object handle belongs to a cached drawable
		internal static bool JJ(IntPtr handle)
		{
			string key;
			lock (handleLock)
			{
				key = DataExtensions.GetOrDefault(handleKeys, handle);
			}
			// A zero handle is never reported as cached, even if a key was registered for it.
			return handle != IntPtr.Zero && GJ(key);
		}

		#endregion

		#region Add
		// Caches the given drawable asynchronously, returns null if it is not to be cached.
		internal static Task<Drawable> GJ(string key, Drawable drawable, CacheMode mode = CacheMode.Lru, View view = null)
		{
			if (AndroidExtensions.H((Java.Lang.Object)drawable))
				return null;
			// Nothing is queued for mode None or for a drawable whose handle already maps to a
			// cached key.
			if (mode == CacheMode.None || JJ(drawable))
			{				
				return null;
			}
			Func<Drawable> cache = () =>
			{
				return acl(key, drawable, mode, view);
			};
			try
			{
				return Task.Run(cache);
			}
			catch (Exception ex)
			{
				// Task.Run failures are logged and reported as a null task, so callers must check
				// for null rather than await.
				PET.O(BWU.J(138412), ex);
				return null;
			}
		}

		// Caches the given drawable and returns it, returns null if it is not a bitmap drawable.
		// Synchronous call
		// The given drawable is referenced by its key in the persistent cache
		// The given drawable and its view are referenced in the LRU cache
		internal static Drawable acl(string key, Drawable drawable, CacheMode mode = CacheMode.Lru, View view = null)
		{
			if (!(drawable is BitmapDrawable) || AndroidExtensions.H((Java.Lang.Object)drawable))
				return null;
			// The handle is mapped to the key before storing, so the handle lookups and the
			// release pass can find the drawable. Mode None leaves the map untouched.
			if (mode != CacheMode.None)
			{
				lock (handleLock)
					handleKeys[((Java.Lang.Object)drawable).Handle] = key;
			}
			switch (mode)
			{
				case CacheMode.None: return drawable;
				case CacheMode.Persistent: return StorePersistent(key, drawable);
				case CacheMode.Lru: return StoreLru(key, drawable, view);
				case CacheMode.Background: return StoreBackground(key, drawable, view);
				default: return drawable;
			}
		}

		// Cache the given drawable permanently
		private static Drawable StorePersistent(string key, Drawable drawable)
		{
			lock (persistentLock)
			{
				// The first drawable stored under a key wins; later ones are returned but not
				// counted in PersistentMemory.
				if (!persistentCache.ContainsKey(key))
				{
					persistentCache[key] = drawable;
					PersistentMemory += AndroidExtensions.H(drawable);
					// Growing PersistentMemory can change the free memory, so the LRU limit is
					// recomputed.
					GJ(int.MaxValue);
				}
			}
			return drawable;
		}

		// Cache the given name and drawable and its view in the LRU cache
		private static Drawable StoreLru(string key, Drawable drawable, View view = null)
		{
			// A key already held persistently is not duplicated in the LRU cache.
			if (JJ(key))
				return drawable;
			lock (persistentLock)
			{
				if (!AndroidExtensions.H((Java.Lang.Object)drawable))
				{
					// Registers the reversed relationship in the cache
					if (!AndroidExtensions.abd(view))
						lruCache.acr(drawable, view);
				}
				bool added = lruCache.Z(key, drawable);
			}
			return drawable;
		}

		// Cache the given name and drawable and its view in the background cache
		// The first drawable cached in background is kept permanently
		private static Drawable StoreBackground(string key, Drawable drawable, View view = null)
		{
			// Only the first background drawable since the last release pass goes to the
			// persistent cache; GJ() resets firstBackgroundKey.
			if (firstBackgroundKey == null)
			{
				firstBackgroundKey = key;
				return StorePersistent(key, drawable);
			}

			return StoreLru(key, drawable, view);
		}
		#endregion

		#region GetRequest
		// Starts the request of the drawable, returns null on failure, which is reported to onError
		private static UB RequestDrawable(View view, string url, Action<Drawable> onLoaded, Action<string> onError = null, CacheMode mode = CacheMode.Lru, System.Drawing.Size size = default(System.Drawing.Size), ImageRequestSize requestSize = ImageRequestSize.Mobile, bool flag = false)
		{
			UB request = null;
			try
			{
				request = QP.IU.W.C(view, url, size == default(System.Drawing.Size) ? System.Drawing.Size.Empty : size, requestSize, mode);
				// An already loaded request calls onLoaded synchronously, before this method
				// returns.
				if (request.O) SystemExtensions.Dispatch(onLoaded, request.O);
				else
				{
					// The calling thread's looper is captured so the callbacks run on that thread;
					// without one they go through YW.LJ instead.
					Looper looper = Looper.MyLooper();
					request.G += (sender, args) =>
					{
						if (!AndroidExtensions.H((Java.Lang.Object)looper)) UIManager.RunOn(looper, () => SystemExtensions.Dispatch(onLoaded, request.O));
						else YW.LJ(() => SystemExtensions.Dispatch(onLoaded, request.O));
					};
					request.J += (sender, args) =>
					{
						if (!AndroidExtensions.H((Java.Lang.Object)looper)) UIManager.RunOn(looper, () => SystemExtensions.Dispatch(onError, BWU.J(588192)));
						else YW.LJ(() => SystemExtensions.Dispatch(onError, BWU.J(588192)));
						AndroidExtensions.H(request.O, view);
					};
					request.GJ(view);
				}
				return request;
			}
			catch (Exception ex)
			{
				PET.V(BWU.J(138467), ex.ToString());
				SystemExtensions.Dispatch(onError, BWU.J(588192));
				return null;
			}
		}

		// Loads the drawable in background and waits until it is available
		internal static Task<BitmapDrawable> GJ(View view, string url, CacheMode mode = CacheMode.Lru, Action<string> onError = null, System.Drawing.Size size = default(System.Drawing.Size))
		{
			Func<BitmapDrawable> load = () =>
			{
				ManualResetEventSlim done = new ManualResetEventSlim(false);
				Drawable result = null;
				UB request = GJ(view, url, drawable =>
				{
					result = drawable;
					if (drawable != null)
						acl(url, drawable, mode, view);
					done.Set();
				}, error =>
				{
					done.Set();
					SystemExtensions.Dispatch(onError, error);
				}, mode, size);
				// Blocks the pool thread until one of the callbacks runs; a request that never
				// calls either one keeps this task waiting.
				done.Wait();
				// Null when the request could not start or the drawable came from the cache.
				if (request != null)
					request.CJ();
				return result as BitmapDrawable;
			};
			try
			{
				return Task.Run(load);
			}
			catch (Exception ex)
			{
				PET.TJ(BWU.J(138556), ex);
				return null;
			}
		}

		// Best method to use to get a drawable, null if not yet available
		internal static UB GJ(View view, string url, Action<Drawable> onLoaded, Action<string> onError = null, CacheMode mode = CacheMode.Lru, System.Drawing.Size size = default(System.Drawing.Size))
		{
			if (Pelvedor.StringExtensions.IsNullOrEmpty(url))
			{
				SystemExtensions.Dispatch(onError, BWU.J(138611));
				return null;
			}
			// Cache hits call onLoaded synchronously and return null, so a null result is not
			// always a failure.
			Drawable cache = GJ(view, url, mode);
			if (cache != null)
			{
				SystemExtensions.Dispatch(onLoaded, cache);
				return null;
			}

			return RequestDrawable(view, url, onLoaded, onError, mode, size, ImageRequestSize.Mobile);
		}

		internal static Task<Drawable> GJ(View view, string key, Func<Drawable> loader, CacheMode mode = CacheMode.Lru)
		{
			Func<Drawable> load = () =>
			{
				return Get(view, key, loader, mode);
			};
			try
			{
				return Task.Run(load);
			}
			catch (Exception ex)
			{
				PET.O(BWU.J(138656), ex);
				return null;
			}
		}
		#endregion

		#region Get from cache
		internal static Drawable GJ(string key, CacheMode mode = CacheMode.Lru)
		{
			return Get((View)null, key, null, mode);
		}

		internal static Drawable GJ(View view, string key, CacheMode mode = CacheMode.Lru)
		{
			return Get(view, key, null, mode);
		}

		private static Drawable Get(View view, string key, Func<Drawable> loader, CacheMode mode = CacheMode.Lru)
		{
			switch (mode)
			{
				case CacheMode.None: return SystemExtensions.Dispatch(loader);
				case CacheMode.Persistent: return GetPersistent(view, key, loader);
				case CacheMode.Lru: return GetLru(view, key, loader);
				case CacheMode.Background: return GetLru(view, key, loader);
				default: return null;
			}
		}

		// Looks up a drawable meant to be kept permanently, loads it if missing
		private static Drawable GetPersistent(View view, string key, Func<Drawable> loader = null)
		{
			// Locks on the key string itself; only callers passing the same string instance, such
			// as interned strings, share the lock.
			lock (key)
			{
				if (JJ(key))
				{
					lock (persistentLock)
						return persistentCache[key];
				}
				else if (lruCache.H(key))
				{
					// Returned from the LRU cache without promoting it into the persistent one.
					return lruCache.Z(key, view);
				}
				else
				{
					// The view is not passed here, so a persistent load registers no view.
					return Load((View)null, key, loader, CacheMode.Persistent);
				}
			}
		}

		private static Drawable GetLru(View view, string key, Func<Drawable> loader = null)
		{
			lock (key)
			{
				if (lruCache.H(key))
				{
					Drawable cached = lruCache.Z(key, view);
					// A cached drawable whose native object is gone falls through to a reload.
					if (!AndroidExtensions.H((Java.Lang.Object)cached))
						return cached;
				}
				if (JJ(key))
					return GetPersistent(view, key, null);
				return Load(view, key, loader, CacheMode.Lru);
			}
		}

		private static Drawable Load(View view, string key, Func<Drawable> loader, CacheMode mode)
		{
			LST.G(BWU.J(138735), key);
			Drawable loaded = SystemExtensions.Dispatch(loader);
			if (loaded != null)
				return acl(key, loaded, CUJ.G(loaded) ? CacheMode.Persistent : mode, null);
			return null;
		}
		#endregion

		#region Releasing
		// Forgets handles of released native objects and releases persistent drawables whose handles are no longer registered
		internal static void GJ()
		{
			try
			{
				lock (handleLock)
				{
					// Handle mappings are dropped first, so the following persistent pass releases
					// drawables whose handles no longer exist.
					Pelvedor.CollectionExtensions.RemoveAll(handleKeys, pair => !HCJ.C(pair.Key));
				}

				lock (persistentLock)
				{
					firstBackgroundKey = null;
					lruCache.Z();
					Pelvedor.CollectionExtensions.RemoveAll(persistentCache, pair =>
					{
						// Reads handleKeys without handleLock.
						if (!handleKeys.ContainsKey(((Java.Lang.Object)pair.Value).Handle))
						{
							AndroidExtensions.H(pair.Value, false);
							return true;
						}
						return false;
					});
				}
				// The limit is recomputed after persistent drawables are released, and
				// PersistentMemory is then summed again from what remains.
				GJ(int.MaxValue);
				lock (persistentLock)
				{
					PersistentMemory = persistentCache.Sum(pair => AndroidExtensions.H(pair.Value));
				}
			}
			catch (Exception ex)
			{
				PET.V(BWU.J(138742), ex.ToString());
			}
			finally
			{
				// Runs even when the release pass throws.
				GC.Collect();
			}
		}

		// Releases the given drawable from the given view
		internal static void GJ(Drawable drawable, View view)
		{
			if (AndroidExtensions.H((Java.Lang.Object)drawable))
				return;
			if (drawable is PR)
				(drawable as PR).Release(view);
			else if (drawable is BitmapDrawable)
			{
				bool released = lruCache.Z(drawable, view);
			}
		}

		// Registers the given drawable for the given view
		internal static void JJ(Drawable drawable, View view)
		{
			if (AndroidExtensions.H((Java.Lang.Object)drawable) || AndroidExtensions.H((Java.Lang.Object)view))
				return;
			if (drawable is PR)
				(drawable as PR).Register(view);
			else if (drawable is BitmapDrawable)
			{
				string key = DataExtensions.GetOrDefault(handleKeys, ((Java.Lang.Object)drawable).Handle);
				if (lruCache.H(key))
					lruCache.acr(drawable, view);
			}
		}

		// Unregisters the native handle of the given drawable, returns false if the drawable is persistent
		internal static bool TJ(Drawable drawable)
		{
			if (!AndroidExtensions.H((Java.Lang.Object)drawable))
			{
				lock (handleLock)
				{
					string key;
					if (handleKeys.TryGetValue(((Java.Lang.Object)drawable).Handle, out key))
					{
						if (JJ(key))
						{
							PET.GJ(BWU.J(138809));
							return false;
						}
						else
						{
							// Only non-persistent keys lose their handle mapping; persistent ones
							// stay so they survive the release pass.
							bool removed = handleKeys.Remove(((Java.Lang.Object)drawable).Handle);
						}
					}
				}
			}
			return true;
		}

		public static void JJ()
		{
			lruCache.N();
			GC.Collect();
			PET.JJ(BWU.J(138943));
		}
		#endregion

		#region Management
		internal struct NCJ
		{
			internal int G;
			internal int J;
			internal int T;
			internal int U;
			internal int C;
			internal int D;

			internal string W()
			{
				string text = string.Format(BWU.J(139222),
					MemoryUtils.ToMb(G),
					J,
					MemoryUtils.ToMb(T),
					MemoryUtils.ToMb(U),
					D,
					C);
				return text;
			}
		}

		// Returns true if cached memory was released
		internal static bool acn()
		{
			PET.GJ(BWU.J(138960), MemoryUtils.ToMb(PersistentMemory), MemoryUtils.ToMb(lruCache.al_));
			lock (managementLock)
			{
				// Shrinks the LRU limit to zero to free everything it can, then restores the limit
				// after collection.
				int delta = GJ(0);

				GC.Collect();
				PET.JJ(BWU.J(138943));
				GJ(int.MaxValue);

				if (!isReleasePending)
				{
					isReleasePending = true;

					// A second resize one second later picks up memory freed after the collection;
					// at most one is pending.
					ThreadPool.QueueUserWorkItem(async state =>
					{
						try
						{
							await Task.Delay(1000);
							GJ(int.MaxValue);
						}
						catch { }
						isReleasePending = false;
					});
				}

				PET.GJ(BWU.J(139090), MemoryUtils.ToMb(PersistentMemory), MemoryUtils.ToMb(lruCache.al_));

				// True only when the zero limit actually evicted bytes.
				return delta > 0;
			}
		}

		// Returns the current cache statistics
		internal static NCJ aco()
		{
			return new NCJ
			{
				G = PersistentMemory,
				J = persistentCache.Count,
				T = lruCache.al_,
				U = lruCache.Z,
				C = lruCache.Z.Count(),
				D = lruCache.am_
			};
		}
		#endregion
	}

	internal static class UDJ
	{
		internal static Intent G(this Intent intent, string name, Guid value)
		{
			return intent.PutExtra(name, value.ToString());
		}

		internal static Guid acv(this Intent intent, string name, Guid defaultValue)
		{
			string text = intent.GetStringExtra(name);
			if (string.IsNullOrEmpty(text))
				return defaultValue;
			Guid result;
			if (!Guid.TryParse(text, out result))
				return defaultValue;
			return result;
		}
	}
}
