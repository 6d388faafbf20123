using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Pelvedor.Helpers;
using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor.Helpers.Images.MemoryCache
{
    /// <summary>
    /// Behaves like a Dictionary, with a string key and Drawable as value.
    /// It also keep track of all Drawables, and ensures that none of them are destroyed before removing them from the cache.
    /// </summary>
    /// <remarks>The primary goal of this class is to be able to unsure that no drawables are destroyed, while they still is displayed.
    /// It's not possible to know if all drawables are visible in case of a scrollable list/gridview, so it's also necessary to be able find
    /// drawables that has been released, because they no longer is visible; it's possible to set the size of the cache bost lower than the
    /// number of drawables that might be in use simultaniously, the LRU-logic will ensure that only the least recently used drawable will
    /// be released to perform a destroy.</remarks>
    internal class LruDrawableCache
    {
        /// <summary>
        /// Byte budget used when no size is given; Put refuses any single drawable above a quarter
        /// of it, here 4 MiB.
        /// </summary>
        private const int DEFAULT_MAX_SIZE = 16 * 1024 * 1024; // = 16 MiB

        /* Every image that isn't in current use are in the LruCache. Drawables that are still registered as in use are not destroyed. */
        private LRUCache<string, Drawable> _map;
        /// <summary>
        /// Byte limit that TrimToSize evicts down to. It is never negative; the setter clamps
        /// negative values to 0.
        /// </summary>
        private int _maxSize;
        /// <summary>
        /// Running sum of Memory() for the drawables in _map. Put adds to it and RemoveDrawable
        /// subtracts. TrimToSize throws if it goes negative, or if it is nonzero while the map is
        /// empty.
        /// </summary>
        private int _size;
        /// <summary>
        /// Nothing shown here sets this to true; Clear only resets it. While true, Remove evicts
        /// even drawables that are in use.
        /// </summary>
        private bool _clearing;
        /// <summary>Bytes counted into _size for each key in _map.</summary>
        private Dictionary<string, int> _sizes = new Dictionary<string, int>();

        internal int MaxSize
        {
            get
            {
                return _maxSize;
            }
            set
            {
                // Negative values are clamped to 0. A budget of 0 makes TrimToSize try to evict
                // every drawable that is not in use.
                int newSize = Math.Max(0, value);
                _maxSize = newSize;
                // Lowering the limit evicts immediately instead of waiting for the next Put.
                TrimToSize(newSize);
            }
        }

        internal int Memory { get { return _size; } }
        /// <summary>
        /// Counts distinct drawable handles that are in use, not views. One handle can be held by
        /// several views.
        /// </summary>
        internal int RegisteredCount { get { return _register.Count; } }
        /// <summary>Dictionary over all drawables that are made by our downloader, see their use in Bind
        /// One drawable might be register more than once, if it has been displayed by more than one view at a time.</summary>
        private Dictionary<IntPtr, HashSet<GenericWeakReference<global::Android.Views.View>>> _register = new Dictionary<IntPtr, HashSet<GenericWeakReference<global::Android.Views.View>>>();
        private object _syncLock = new object();

        /// <summary> An autoscaling cache of bitmaps (hopefully) to avoid reloading from file. </summary>
        /// <param name="maxSize">The maximum number of bytes that this cache should be allowed to retain.</param>
        internal LruDrawableCache(int maxSize = DEFAULT_MAX_SIZE)
        {
            if (maxSize <= 0)
            {
                throw new ArgumentException("maxSize <= 0");
            }
            _maxSize = maxSize;
            _size = 0;
            // The entry-count limit is set to int.MaxValue, so it never triggers. Eviction is
            // driven only by _size through TrimToSize.
            _map = new LRUCache<string, Drawable>(int.MaxValue); // Setting int.Max will remove the cache-size limit, we wan't it to be limited by byte size instead
        }

        /// <summary>
        /// Returns the cached drawable and records that the view uses it, so it is not destroyed
        /// while shown. Returns null when the drawable is disposed.
        /// </summary>
        public Drawable Get(string key, View view)
        {
            if (key == null)
            {
                throw new NullReferenceException("key == null");
            }
            lock (_syncLock)
            {
                var drawable = _map.GetOrDefault(key);
                // The drawable is registered only if it is still alive; a destroyed one is never
                // handed to a view.
                if (drawable.IsDisposed() == false)
                {
                    RegisterDrawable(drawable, view);
                    return drawable;
                }
                return null;
            }
        }

        /// <summary>Add a drawable to the cache. It has to be a BitmapDrawable with a non-null bitmap</summary>
        /// <returns>true if it was add to the cache, false if it weren't possible; the drawable has to bee null or a BitmapDrawable with a non-null bitmap</returns>
        public bool Put(string key, Drawable value)
        {
            if (key == null || value == null)
            {
                throw new NullReferenceException("key == null || value == null");
            }
            if (value.IsDisposed())
            {
                return false;
            }
            int memoryForDrawable = value.Memory();
            // Rejects drawables larger than a quarter of the budget. With 16 MiB, anything over 4
            // MiB is not cached, but Put still returns true only on the insert path; here it
            // returns false.
            if (memoryForDrawable * 4 > _maxSize)
            {
                return false;
            }
            if (memoryForDrawable > 1024 * 1024)
            {
                Log.DebugWithCategory("UI", "Caching large drawable({0})", Util.BytesSize(memoryForDrawable));
            }

            Drawable oldDrawable;
            lock (_syncLock)
            { // Remove item if it's already cached
                // The old entry is read under the lock, but Remove is called outside it because
                // Remove takes the lock itself.
                oldDrawable = _map.GetOrDefault(key);
            }
            // Re-putting the same instance must not destroy it, so only a different drawable under
            // the key is removed.
            if (oldDrawable != null && oldDrawable != value)
            {
                // If the old drawable is in use, it stays and the key stays occupied. The insert
                // below is then skipped, but true is still returned.
                Remove(key, oldDrawable); // Remove will remove the drawable, if it's not in use
            }

            bool inserted = false;
            lock (_syncLock)
            {
                // Another thread may have filled the key between the two locks. The first insert
                // wins and the size is counted once.
                if (!_map.ContainsKey(key))
                {
                    _map[key] = value;
                    _sizes[key] = memoryForDrawable;
                    _size = _size + memoryForDrawable;
                    inserted = true;
                }
            }
            if (inserted)
            {
                // The new drawable is protected so that trimming cannot evict the entry that was
                // just added.
                TrimToSize(_maxSize, value);
            }
            return true;
        }

        /// <summary>Removes a drawable from the cache, if it isn't in use</summary>
        /// <returns>true if the drawable was removed</returns>
        public bool Remove(string key, Drawable drawable = null, Drawable doNotRemove = null)
        {
            key.Assert("key");
            lock (_syncLock)
            {
                Drawable drawableToRemove = drawable ?? _map.GetOrDefault(key); // Use drawable if not null
                // An in-use drawable or the doNotRemove drawable is kept unless _clearing is set.
                if ((drawableToRemove != doNotRemove && InUse(drawableToRemove) == false) || _clearing)
                {
                    _map.Remove(key);
                    int bytes;
                    if (drawableToRemove.IsDisposed() && _sizes.TryGetValue(key, out bytes))
                    {
                        _size -= bytes;
                    }
                    _sizes.Remove(key);
                    // The entry leaves both the map and the register, and the budget is reduced
                    // before the drawable is destroyed.
                    RemoveDrawable(drawableToRemove);
                    return true;
                }
                return false;
            }
        }

        private void RemoveDrawable(Drawable drawable)
        {
            // A drawable that is already disposed has no usable handle or size, so nothing is
            // subtracted for it.
            if (drawable.IsDisposed())
            {
                return;
            }
            lock (_register)
            {
                _register.Remove(drawable.Handle);
            }
            _size -= drawable.Memory();
            drawable.Destroy();
        }

        /// <summary>Returns a set of the cached keys</summary>
        public ICollection<string> Keys { get { lock (_syncLock) { return _map.Keys.ToArray(); } } }

        /// <summary>Empty the cache</summary>
        public void Clear()
        {
            // A limit of -1 is below any _size, so every drawable not in use is released. The
            // counters and maps are then wiped, including drawables that are still in use.
            TrimToSize(-1);
            _size = 0;
            lock (_syncLock)
            {
                _map.Clear();
                _sizes.Clear();
            }
            lock (_register)
            {
                _register.Clear();
            }
            _clearing = false;
        }

        private void TrimToSize(int maxSize, Drawable doNotDestroy = null /* Pass a drawable to avoid destroying it */)
        {
            lock (_syncLock)
            {
            int num = _map.Count;
            // This checks the bookkeeping invariants: the size is never negative, and an empty map
            // has a zero size.
            if (_size < 0 || (num == 0 && _size != 0))
            {
                throw new Exception("LruMemoryCache.sizeOf() is reporting inconsistent results!");
            }

            int i = num;
            bool orphansRemoved = false;
            // At most one pass per map entry. When registrations outnumber or undercount entries,
            // orphans are purged first, then the least recently used entry is evicted.
            while (num > 0)
            {
                // RemoveOrphans does not change _map. It runs once per trim and does not consume
                // an iteration.
                if (!orphansRemoved && num != _register.Count)
                {
                    RemoveOrphans(doNotDestroy != null ? doNotDestroy.Handle : IntPtr.Zero);
                    orphansRemoved = true;
                    continue;
                }
                else if (_size > maxSize)
                {
                    // FirstKey is taken as the least recently used entry.
                    if (Remove(_map.FirstKey, doNotRemove: doNotDestroy) == false)
                    {
                        // Key wasn't removed, so move it first to let the LRU do it's job
                        _map.MoveFirst();
                    }

                }
                else
                {
                    break;
                }
                // The counter is decremented rather than re-reading _map.Count. This bounds the
                // loop even when entries cannot be removed.
                num = --i;
            }
            }
        }

        /// <summary>Release the registered drawable(s) whose views are no longer alive</summary>
        /// <param name="doNotRemove">Handle of a drawable that is kept (if specified)</param>
        internal string RemoveOrphans(IntPtr doNotRemove = default(IntPtr))
        {
            // Drops every handle whose views have all been collected, so its drawable becomes
            // evictable again. The protected handle is always kept.
            lock (_register)
            {
                int removeCount = _register.Count;
                _register.RemoveAll(kv => kv.Key != doNotRemove && !kv.Value.Any(weak => weak.IsAlive));
                // Example: 10 handles before and 7 after logs "Released 3", with 7 remaining.
                var msg = "Released {0} orphaned drawables, images in LRU cache: {1}".F(removeCount - _register.Count, _register.Count);
                Log.Debug(msg);
                return msg;
            }
        }

        /// <summary>Print the whole map, debug version</summary>
        private void PrintLruCache()
        {
            lock (_register)
            {
                var viewDictionary = new Dictionary<View, int>();
                foreach (var kv in _register)
                {
                    foreach (var weak in kv.Value)
                    {
                        var view = weak.GetTarget();
                        if (view != null)
                        {
                            if (!viewDictionary.ContainsKey(view))
                            {
                                viewDictionary[view] = 1;
                            }
                            else
                            {
                                viewDictionary[view]++;
                            }
                        }
                    }
                }
                foreach (var kv in viewDictionary)
                {
                    Log.Debug("View {0} has {1} bound drawables", kv.Key, kv.Value);
                }
                Log.Debug("============================");
            }
        }

        /// <summary>
        /// Counts registrations pointing at v; a drawable bound twice to the same view counts once
        /// because RegisterDrawable skips duplicates.
        /// </summary>
        private int GetRegisterCountForView(View v)
        {
            lock (_register)
            {
                int num = 0;
                foreach (var kv in _register)
                {
                    foreach (var weak in kv.Value)
                    {
                        if (v == weak.GetTarget())
                        {
                            num++;
                        }
                    }
                }
                return num;
            }
        }

        public override string ToString()
        {
            return "LruCache[maxSize={0}]".F(_maxSize);
        }

        #region Drawable registration
        internal bool IsCached(string key)
        {
            return !String.IsNullOrEmpty(key) && this._map.ContainsKey(key);
        }

        // Called from within a Lock
        internal bool ReleaseDrawable(Drawable drawable, View view)
        {
            // Drawables without a native handle are never registered, so releasing one reports
            // that it is free.
            var handle = drawable.Handle;
            if (handle == IntPtr.Zero)
            {
                return true;
            }
            lock (_register)
            {
                HashSet<GenericWeakReference<View>> registeredViews;
                if (_register.TryGetValue(handle, out registeredViews))
                {
                    // Entries are dropped for dead references and for the given view. Other live
                    // views stay unless they are destroyed. A disposed view drops only dead or
                    // destroyed entries.
                    registeredViews.RemoveWhere(weak =>
                    {
                        if (weak.IsAlive)
                        {
                            if (view.IsDisposed() || weak.Target != view)
                            {
                                return weak.GetTarget().IsDestroyed();
                            }
                        }
                        return true;
                    });
                    // With no remaining views, the drawable becomes evictable.
                    if (registeredViews.Count == 0)
                    {
                        _register.Remove(handle);
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        internal void RegisterDrawable(Drawable drawable, View view)
        {
            var handle = drawable.Handle;
            if (handle == IntPtr.Zero)
            {
                return;
            }
            // If end view is disposed while we register, remove again
            if (view.IsDisposed())
            {
                ReleaseDrawable(drawable, view); // remove the drawable again (if we are alone)
                return;
            }
            lock (_register)
            {
                if (_register.ContainsKey(handle))
                {
                    // The same view is registered at most once per drawable.
                    if (_register[handle].Any(weak => weak.Target == view) == false)
                    {
                        _register[handle].Add(new GenericWeakReference<View>(view));
                    }
                }
                else
                {
                    _register[handle] = new HashSet<GenericWeakReference<View>> { new GenericWeakReference<View>(view) };
                }
            }
        }

        internal bool InUse(Drawable drawable)
        {
            // Only handles in the register count as in use. A disposed drawable is never in use.
            return
                drawable.IsDisposed() == false &&
                _register.ContainsKey(drawable.Handle);
        }

        /// <summary>
        /// Trimming to 0 releases everything that is not in use. Trimming back to the budget then
        /// only reconciles state.
        /// </summary>
        internal void Flush()
        {
            TrimToSize(0);
            TrimToSize(_maxSize);
        }
        #endregion
    }
}
