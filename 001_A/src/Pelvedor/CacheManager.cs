using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Android.Graphics.Drawables;
using Android.Views;

namespace Pelvedor
{
	internal static partial class CacheManager
	{
		internal const bool ShowMemoryStats = true;
		internal const bool ShowCacheMisses = true;
		internal const bool ShowCacheTime = true;

		static MemoryAwareLruCache cache = new MemoryAwareLruCache(16777216);
		static Dictionary<string, Drawable> persistent = new Dictionary<string, Drawable>();
		static Dictionary<IntPtr, string> handleToKeyMap = new Dictionary<IntPtr, string>();
		static object persistentLock = new object();
		static object handleToKeyLock = new object();
		static string rootFeedKeyInCache = null;
		
		static bool optimizeQueued;
		static object resizeRunningLock = new object();
		static bool resizeRunning;

		static CacheManager ()
		{
			OptimizeLruSize ();
		}

		/// <summary>
		/// Amount of memory held by the images in the persistent cache
		/// </summary>
		internal static int PersistentMemory { get; private set; } = 0;
		internal static MemoryAwareLruCache GetLru => cache;
		
		/// <summary>
		/// Adjusts the LRU cache capacity to the free heap space, minus the
		/// memory held permanently outside of the LRU cache.
		/// <param name="suggestedLruSize">upper limit for the LRU capacity</param>
		/// </summary>
		/// <returns>Number of bytes the LRU cache shrank by</returns>
		internal static int OptimizeLruSize (int suggestedLruSize = int.MaxValue)
		{
			var heap = MemoryUtil.GetHeapInfo ();
			int currentLruSize = cache.Size;
			// Capacity is the smaller of the caller's limit and 70% of free heap, less whatever
			// permanent memory lies outside the LRU (Permanent minus the LRU's own Size, floored
			// at 0). Example: 100 MB free, 40 MB permanent of which 10 MB is LRU gives 70 - 30 =
			// 40 MB.
			cache.Capacity = Math.Min (suggestedLruSize,
				(int)(0.7 * heap.Free) - Math.Max (0, heap.Permanent - cache.Size));

			// Positive only when setting Capacity made the cache evict entries; callers read a
			// positive value as "memory was freed".
			return currentLruSize - cache.Size;
		}
		
		/// <summary>
		/// Dispatches OptimizeLruSize onto a background thread, unless one is already queued
		/// </summary>
		internal static void OptimizeLruSizeAsync (int suggestedLruSize = int.MaxValue)
		{
			// The flag is read and set without a lock, so two callers racing here can both queue a
			// resize; that only costs an extra resize.
			if (optimizeQueued)
				return;
			optimizeQueued = true;
			ThreadPool.QueueUserWorkItem (state =>
			{
				try { OptimizeLruSize (suggestedLruSize); }
				catch {}
				// Reset after the try so a throwing resize does not block every later request.
				optimizeQueued = false;
			});
		}
		
		/// <summary>
		/// Determines if an image exists in memory cache for a given key
		/// </summary>
		/// <param name="feedKey">Key.</param>
		internal static bool ContainsOnCache (string feedKey)
		{
			return (PersistentContainsOnCache (feedKey) || cache.ContainsKey (feedKey));
		}
		
		/// <summary>
		/// Determines if an image exists in memory cache for a given image
		/// </summary>
		internal static bool ContainsOnCache (Drawable drawable)
		{
			if (!drawable.IsNull () && drawable is BitmapDrawable)
				return ContainsOnCache (drawable.Handle);
			return false;
		}
		
		/// <summary>
		/// Determines if an image exists in memory cache for a given image
		/// </summary>
		internal static bool ContainsOnCache (IntPtr handle)
		{
			string key;
			lock (handleToKeyLock)
				key = handleToKeyMap.GetOrDefault (handle);
			return ContainsOnCache (key);
		}
		
		/// <summary>
		/// Determines if an image exists in persistent cache for a given key
		/// </summary>
		internal static bool PersistentContainsOnCache (string key)
		{
			if (key.IsNullOrEmpty ())
				return false;
			Drawable drawable;
			lock (persistentLock) {
				// The null check repeats the one above; the drawable is also tested, so a key
				// mapped to a null or disposed image counts as absent.
				return !key.IsNullOrEmpty () && persistent.TryGetValue (key, out drawable)
					&& !drawable.IsNull ();
			}
		}

		/// <summary>
		/// Determines if an image exists in persistent cache for a given drawable
		/// </summary>
		internal static bool PersistentContainsOnCache (Drawable drawable)
		{
			if (!drawable.IsNull () && drawable is BitmapDrawable)
				return PersistentContainsOnCache (drawable.Handle);
			return false;
		}

		/// <summary>
		/// Determines if an image exists in persistent cache for a given handle
		/// </summary>
		internal static bool PersistentContainsOnCache (IntPtr handle)
		{
			string key;
			lock (handleToKeyLock)
				key = handleToKeyMap.GetOrDefault (handle);
			// The handle's key is looked up even for a zero handle; the zero test only decides the
			// result.
			return handle != IntPtr.Zero && PersistentContainsOnCache (key);
		}

		/// <summary>
		/// Stores an image into the memory cache asynchronously, unless it is already persistent
		/// </summary>
		internal static Task<Drawable> GetImageFromCacheOrExecuteAsync (
			string feedKey, Drawable fallbackImage, CacheMode cacheType = CacheMode.Lru, View view = null)
		{
			// Returns a null Task, not a completed one, so callers must check for null before
			// awaiting.
			if (fallbackImage.IsNull () || cacheType == CacheMode.None
				|| PersistentContainsOnCache (fallbackImage))
				return null;
			try {
				return Task.Run (() => GetImageFromCacheOrDefault (feedKey, fallbackImage, cacheType, view));
			} catch (Exception e) {
				Log.Warn ("Async operation on memory cache failed. Likely cause: Too Many Tasks! ", e);
				return null;
			}
		}
		
		/// <summary>
		/// Attempts to set an image into the memory cache specified by cacheType
		/// </summary>
		internal static Drawable GetImageFromCacheOrDefault (
			string feedKey, Drawable fallbackImage, CacheMode cacheType = CacheMode.Lru, View view = null)
		{
			// Only bitmap drawables are cached, because the handle-to-key map and recycling depend
			// on them.
			if (fallbackImage is BitmapDrawable == false)
				return null;
			if (fallbackImage.IsNull ())
				return null;
			lock (handleToKeyLock) {
				// With None the image is handed back untouched and no handle is recorded, so
				// nothing points back to a key that was never cached.
				if (cacheType != CacheMode.None)
					handleToKeyMap [fallbackImage.Handle] = feedKey;
			}
			switch (cacheType) {
			case CacheMode.None:
				return fallbackImage;
			case CacheMode.Persistent:
				return AppendImageToPersistentCache (feedKey, fallbackImage);
			case CacheMode.Lru:
				return AppendImageToLruCacheOrReplaceIfRootFeedImage (feedKey, fallbackImage, view);
			case CacheMode.Background:
				return AddImageOrContinueWithNextCache (feedKey, fallbackImage, view);
			default:
				return fallbackImage;
			}
		}
		
		/// <summary>
		/// Adds image to persistent cache and readjusts the LRU cache capacity
		/// </summary>
		private static Drawable AppendImageToPersistentCache (string feedKey, Drawable drawable)
		{
			lock (persistentLock) {
				if (!persistent.ContainsKey (feedKey)) {
					persistent [feedKey] = drawable;
					PersistentMemory += drawable.RecycleSize ();
					OptimizeLruSize ();
				}
			}
			return drawable;
		}
		
		/// <summary>
		/// Adds image to lru cache unless it is already in the persistent cache
		/// </summary>
		private static Drawable AppendImageToLruCacheOrReplaceIfRootFeedImage (string feedKey, Drawable drawable, View view = null)
		{
			// A key that is already persistent stays there; storing it again in the LRU would hold
			// the same image twice and count it against the limit twice.
			if (PersistentContainsOnCache (feedKey)) {
				return drawable;
			}
			lock (persistentLock) {
				// Ties the image to the view before appending so the LRU knows it is in use from
				// the moment it is stored.
				if (!drawable.IsNull () && !view.IsNullOrDisposed ())
					cache.Assign (drawable, view);
				cache.Append (feedKey, drawable);
			}
			return drawable;
		}

		/// <summary>
		/// Adds image to lru cache, or persistent cache for root feed image
		/// </summary>
		/// <param name="feedKey">Key to retrieve image later.</param>
		/// <param name="drawable">Feed Image.</param>
		/// <param name="view">If provided, assigns a reference to this image for recycling purposes.</param>
		private static Drawable AddImageOrContinueWithNextCache (string feedKey, Drawable drawable, View view = null)
		{
			// The first image stored in Background mode after a release becomes the root image and
			// is kept persistently; every later one goes to the LRU. ReleaseUnusedImages resets
			// this.
			if (rootFeedKeyInCache == null) {
				rootFeedKeyInCache = feedKey;
				return AppendImageToPersistentCache (feedKey, drawable);
			} else {
				return AppendImageToLruCacheOrReplaceIfRootFeedImage (feedKey, drawable, view);
			}
		}

		/// <summary>
		/// Attempts to retrieve drawable async from memory cache, 
		/// and save the resulting image to the cache specified by cacheType
		/// </summary>
		internal static Task<BitmapDrawable> RetrieveImageOrExecuteAsync (View view, string imageUrl,
			CacheMode cacheType = CacheMode.Lru, Action<string> failureCallback = null, Size size = default (Size))
		{
			try {
				return Task.Run (() => {
					// Converts the callback API into a blocking wait on a pool thread, so the
					// returned Task completes only after one of the two callbacks fires.
					var complete = new ManualResetEventSlim (false);
					Drawable drawable = null;
					var request = RetrieveImageOrGetFromApiSynchronous (view, imageUrl,
						d => {
							drawable = d;
							if (d != null) {
								// cache it
								GetImageFromCacheOrDefault (imageUrl, d, cacheType, view);
							}
							// Set only after caching, so the Task never finishes before the image
							// is in the cache.
							complete.Set (); // allow Wait to resume
						}, s => {
							// Set before the failure callback runs, so a callback that throws or
							// blocks still lets the wait finish.
							complete.Set ();
							failureCallback?.Invoke (s);
						}, cacheType, size);
					complete.Wait ();
					// Null when the image came from memory or the url was empty, since no request
					// was started.
					request?.Finish ();
					return drawable as BitmapDrawable;
				});
			} catch (Exception e) {
				Log.Error ("Async operation on memory cache failed. Likely cause: Too Many Tasks! ", e);
				return null;
			}
		}
		
		/// <summary>
		/// Attempts to retrieve drawable from memory cache, or starts a request for it
		/// </summary>
		/// <returns>The started request, or null if the image came from memory or the url is empty</returns>
		internal static ImageRequest RetrieveImageOrGetFromApiSynchronous (
			View view,
			string imageUrl,
			Action<Drawable> onComplete,
			Action<string> failureCallback = null,
			CacheMode cacheType = CacheMode.Lru,
			Size size = default (Size))
		{
			if (imageUrl.IsNullOrEmpty ()) {
				failureCallback?.Invoke ("Image Url is null Or whitespace");
				return null;
			}
			var drawable = GetImageFromCacheOrNull (view, imageUrl, cacheType);
			if (drawable != null) {
				onComplete?.Invoke (drawable);
				return null;
			}
			return InitiateHttpRequest (view, imageUrl, onComplete, failureCallback, cacheType, size, ImageRequestSize.Mobile, false);
		}

		/// <summary>
		/// Attempts to retrieve drawable async from memory cache, or from the fallback func
		/// </summary>
		internal static Task<Drawable> GetImageFromCacheOrExecuteAsync (
			View view, string feedKey, Func<Drawable> fallback, CacheMode cacheType = CacheMode.Lru)
		{
			try {
				return Task.Run (() => GetImageFromCacheOrExecute (view, feedKey, fallback, cacheType));
			} catch (Exception e) {
				Log.Warn ("Async operation on memory cache failed. Likely cause: Too Many Tasks! ", e);
				return null;
			}
		}

		/// <summary>
		/// Retrieves drawable from the memory cache, or null if it is not there
		/// </summary>
		internal static Drawable GetImageFromCacheOrNull (string feedKey, CacheMode cacheType = CacheMode.Lru)
		{
			return GetImageFromCacheOrExecute (null, feedKey, null, cacheType);
		}

		/// <summary>
		/// Retrieves drawable from the memory cache, or null if it is not there
		/// </summary>
		internal static Drawable GetImageFromCacheOrNull (View view, string feedKey, CacheMode cacheType = CacheMode.Lru)
		{
			return GetImageFromCacheOrExecute (view, feedKey, null, cacheType);
		}

		/// <summary>
		/// Retrieves drawable from the cache specified by cacheType, or from the fallback func
		/// </summary>
		private static Drawable GetImageFromCacheOrExecute (
			View view, string feedKey, Func<Drawable> fallback, CacheMode cacheType = CacheMode.Lru)
		{
			switch (cacheType) {
			case CacheMode.None:
				return fallback?.Invoke ();
			case CacheMode.Persistent:
				return GetImageFromPersistentCacheOrExecute (view, feedKey, fallback);
			case CacheMode.Lru:
				return GetImageFromLruCacheOrExecute (view, feedKey, fallback);
			case CacheMode.Background:
				return GetImageFromLruCacheOrExecute (view, feedKey, fallback);
			default:
				return null;
			}
		}

		/// <summary>
		/// Looks up the persistent cache first, then the lru cache, then executes the fallback
		/// and stores its result persistently
		/// </summary>
		private static Drawable GetImageFromPersistentCacheOrExecute (View view, string feedKey, Func<Drawable> fallback = null)
		{
			// Locks on the key string, which only serialises callers passing the same string
			// instance; equal strings built separately do not share a lock.
			lock (feedKey) {
				if (PersistentContainsOnCache (feedKey)) {
					// Read under the lock because the release pass can remove entries between the
					// check and this read.
					lock (persistentLock)
						return persistent [feedKey];
				}
				if (cache.ContainsKey (feedKey))
					return cache.Get (feedKey, view);
				// The view is not passed on, so an image fetched here is not tied to any view.
				return ExecuteAndCache (null, feedKey, fallback, CacheMode.Persistent);
			}
		}

		/// <summary>
		/// Looks up the lru cache first, then the persistent cache, then executes the fallback
		/// and stores its result in the lru cache
		/// </summary>
		private static Drawable GetImageFromLruCacheOrExecute (View view, string feedKey, Func<Drawable> fallback = null)
		{
			lock (feedKey) {
				if (cache.ContainsKey (feedKey)) {
					var drawable = cache.Get (feedKey, view);
					// An LRU entry that is null or disposed is a miss, and the lookup moves on to
					// the persistent store and then the fallback.
					if (!drawable.IsNull ())
						return drawable;
				}
				if (PersistentContainsOnCache (feedKey))
					return GetImageFromPersistentCacheOrExecute (view, feedKey, null);
				return ExecuteAndCache (view, feedKey, fallback, CacheMode.Lru);
			}
		}

		/// <summary>
		/// Executes the fallback and stores its result in the given cache
		/// </summary>
		private static Drawable ExecuteAndCache (View view, string feedKey, Func<Drawable> fallback, CacheMode cacheType)
		{
			PerfLog.Write ("Cache miss for {0}", feedKey);
			var drawable = fallback?.Invoke ();
			if (drawable != null)
				return GetImageFromCacheOrDefault (feedKey, drawable,
					ImageUtil.ShouldPersist (drawable) ? CacheMode.Persistent : cacheType, null);
			return null;
		}

		/// <summary>
		/// Drops references to released images and removes persistent images
		/// that are no longer referenced
		/// </summary>
		internal static void ReleaseUnusedImages ()
		{
			try {
				lock (handleToKeyLock) {
					// Drops handles whose native objects are gone first, so the persistent pass
					// below counts only live references.
					handleToKeyMap.RemoveWhere (pair => !HandleUtil.IsAlive (pair.Key));
				}
				lock (handleToKeyLock)
				lock (persistentLock) {
					// Clears the root key so the next Background image is again kept persistently.
					rootFeedKeyInCache = null;
					cache.Trim ();
					persistent.RemoveWhere (pair => {
						// A persistent image without a live handle entry is recycled and removed.
						// The map is read here while holding both handleToKeyLock and persistentLock.
						if (!handleToKeyMap.ContainsKey (pair.Value.Handle)) {
							pair.Value.Recycle (false);
							return true;
						}
						return false;
					});
				}
				// Runs after removal so the capacity grows by the memory just freed.
				OptimizeLruSize ();
				lock (persistentLock) {
					// Recomputed from the store instead of decremented, because removal above does
					// not adjust the running total.
					PersistentMemory = persistent.Sum (pair => pair.Value.RecycleSize ());
				}
			} catch (Exception e) {
				Log.Critical ("Releasing unused images failed: {0}", e.ToString ());
			} finally {
				// Runs whether or not the release failed, so the recycled bitmaps are collected
				// either way.
				System.GC.Collect ();
			}
		}

		/// <summary>
		/// Releases the belongs to set on the given image object
		/// </summary>
		internal static void ReleaseOnCache (Drawable drawable, View view)
		{
			if (drawable.IsNull ())
				return;
			if (drawable is IRecyclableDrawable) {
				(drawable as IRecyclableDrawable).Release (view);
				return;
			}
			if (drawable is BitmapDrawable)
				cache.TryReleasingAssignment (drawable, view);
		}

		/// <summary>
		/// Sets the belongs to set on the given image object
		/// </summary>
		internal static void RegisterOnCache (Drawable drawable, View view)
		{
			if (drawable.IsNull () || view.IsNull ())
				return;
			if (drawable is IRecyclableDrawable) {
				(drawable as IRecyclableDrawable).Register (view);
			} else {
				if (drawable is BitmapDrawable) {
					// Read without handleToKeyLock. A missing key gives null and the image is not
					// assigned.
					var key = handleToKeyMap.GetOrDefault (drawable.Handle);
					if (cache.ContainsKey (key))
						cache.Assign (drawable, view);
				}
			}
		}
		
		/// <summary>
		/// Clears the saved key of a drawable, unless it is in the persistent cache
		/// </summary>
		/// <param name="drawable">Drawable</param>
		internal static bool ClearReference (Drawable drawable)
		{
			if (!drawable.IsNull ()) {
				string cacheKey;
				lock (handleToKeyLock) {
					if (handleToKeyMap.TryGetValue (drawable.Handle, out cacheKey)) {
						// Persistent images keep their key, so the release pass does not treat
						// them as unreferenced and recycle them.
						if (PersistentContainsOnCache (cacheKey)) {
							Log.Debug ("THIS SHOULD NOT BE HIT! A cached image with refcount zero was told to clear its reference on cache");
							return false;
						}
						handleToKeyMap.Remove (drawable.Handle);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Clears the lru memory cache and collects garbage
		/// </summary>
		public static void ClearCache ()
		{
			cache.Clear ();
			System.GC.Collect ();
			Log.Info ("----------------------------------------> CLEARED MEMORY CACHE");
		}

		/// <summary>
		/// Garbage clean up on high memory.
		/// </summary>
		internal static bool GarbageCleanupOnHighMemory ()
		{
			Log.Debug ("----------------------------------------> HIGH MEMORY {0} {1}",
				PersistentMemory.TellDimension (), cache.Size.TellDimension ());
			int count;
			lock (resizeRunningLock) {
				// A limit of 0 evicts the whole LRU; the return value is how many bytes were
				// freed.
				count = OptimizeLruSize (0);
				System.GC.Collect ();
				Log.Info ("----------------------------------------> CLEARED MEMORY CACHE");
				// Restores the capacity right away from the heap just freed by the collection.
				int result = OptimizeLruSize ();
				if (!resizeRunning) {
					resizeRunning = true;
					// Queues a second resize after one second so the capacity can follow the heap
					// once memory settles. The flag keeps it to one pending pass.
					ThreadPool.QueueUserWorkItem (OptimizeLruSizeDelayed);
				}
				Log.Debug ("----------------------------------------> ON HIGH MEMORY {0} {1}",
					PersistentMemory.TellDimension (), cache.Size.TellDimension ());
			}
			// True only when the forced shrink actually evicted something.
			return (count > 0);

		}

		/// <summary>
		/// async void on a pool thread: exceptions are caught inside, and the flag is cleared after
		/// the try whether or not the resize failed.
		/// </summary>
		private static async void OptimizeLruSizeDelayed (object state)
		{
			try {
				await Task.Delay (1000);
				OptimizeLruSize ();
			} catch {}
			// Written outside resizeRunningLock; a late read in GarbageCleanupOnHighMemory can at
			// most skip queuing one delayed pass.
			resizeRunning = false;
		}

		internal static MemoryStats GetMemoryStats ()
		{
			return new MemoryStats {
				PersistentMemAllocated = PersistentMemory,
				PersistentCacheCount = persistent.Count,
				LruMemAllocated = cache.Size,
				LruMemMaxSize = cache.Capacity,
				LruCacheCount = cache.Keys.Count (),
				LruCacheHits = cache.Hits
			};
		}

		internal struct MemoryStats {
			internal int PersistentMemAllocated;
			internal int PersistentCacheCount;
			internal int LruMemAllocated;
			internal int LruMemMaxSize;
			internal int LruCacheCount;
			internal int LruCacheHits;
			internal string Display () => string.Format (
@"\n                              
PERSISTENT MEM ALLOCATED:  {0}\n                              
PERSISTENT CACHE COUNT:    {1}\n                              
LRU MEM ALLOCATED:         {2}\n                              
LRU MEM MAX SIZE:          {3}\n
LRU CACHE HITS:   {4}   COUNT:   {5}",
PersistentMemAllocated.TellDimension (),
PersistentCacheCount,
LruMemAllocated.TellDimension (),
LruMemMaxSize.TellDimension (),
LruCacheHits, LruCacheCount
				);
		}
	}
}
