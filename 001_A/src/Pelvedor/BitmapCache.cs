using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Pelvedor
{
  using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using Java.Lang.Ref;

///
/// Implements an in-memory cache for recently used Bitmaps.
///

internal sealed class BitmapCache
{
  private const int DEFAULT_DISK_CACHE_SIZE = 1024 * 1024 * 16; // 16mb

	private LruCache<string, Drawable> m_LruCache;
  private int m_MaxSize;
  private bool m_AllowBitmapDeregistration;
  
  /// <summary>
  /// Maps each drawable's native handle to weak references of the views showing it, so a view being
  /// collected does not keep its registration alive and a view can be registered only once per
  /// drawable.
  /// </summary>
  private Dictionary<IntPtr, HashSet<GenericWeakReference<View>>> m_Registrations = new Dictionary<IntPtr, HashSet<GenericWeakReference<View>>>();

  private Object m_LockObject = new Object();

  ///
  /// Constructs the MemoryCache with a given size.
  ///
  /// The maximum total size of the cache, in bytes.
  ///
  internal BitmapCache (Int32 maxSizeTotal = DEFAULT_DISK_CACHE_SIZE)
  {
      if (maxSizeTotal <= 0)
	  throw new ArgumentException(227408.Lookup());

      m_MaxSize = maxSizeTotal;
      m_CurrentSize = 0;
      // The LRU cache is given int.MaxValue so it never evicts on its own; the byte limit is
      // enforced only through m_CurrentSize and Trim.
      m_LruCache = new LruCache<string,Drawable>(int.MaxValue);

    }

    ///
    /// The maximum number of bytes that images use within this memory cache.
    ///
    /// The disk cache size.
    ///
    internal int MaxCacheSize { 
	get{
	    return m_MaxSize;
	}
	set{
	    m_MaxSize = Math.Max(0,value);
	    Trim (m_MaxSize, null);
	}
    }

    internal int CurrentSize {
	get{
	    return m_CurrentSize;
	}
    }

    internal int BitmapRegistrations {
      get {
        return m_Registrations.Count;
      }
    }

    ///
    /// Gets a Bitmap from the in-memory cache, if it currently exists.
    ///
    /// The URI of the Bitmap to retrieve.
    public Drawable Get (string uri, View view)
    {
	if (uri == null)
	    throw new NullReferenceException(226876.Lookup());
	
	lock (m_LockObject) {
		var ret = m_LruCache.Get(uri);
		if(!ret.IsDisposed()){
		    RegisterBitmapUsage (ret, view);
		    return ret;
		}
		return null;
	}
    }

    ///
    /// Stores a Bitmap in the in-memory cache.
    ///
    /// The URI of the Bitmap to store.
    /// The Bitmap to store.
    public bool Put (string uri, Drawable value)
    {
      if (value == null || uri == null)
      {
          throw new NullReferenceException(226899.Lookup());
      }

      if (value.IsDisposed())
      {
          return false;
      }
        
      var size = value.ByteSize();

	    // Refuses any drawable larger than a quarter of the limit, so one image cannot push the
	    // rest out. With a 16 MB limit, anything over 4 MB is rejected and false is returned.
	    if (size * 4 > (long)m_MaxSize)
        return false;

      if (size > 1048576)
	      Logger.Write(14141.Lookup(), 226956.Lookup(), ((long)size).ToByteSizeString());

      Drawable existingValue;

      lock(m_LockObject)
	    existingValue = m_LruCache.Get(uri);

      // A different drawable already stored under this uri is removed first. If it is still
      // registered to a view it stays, and the ContainsKey check below then leaves the new value
      // out of the cache.
      if (existingValue != null && !(existingValue == value)) {
        Remove(uri, existingValue, null);
	    }

	    bool valueAdded = false;
      lock (m_LockObject)
      {
        if (!m_LruCache.ContainsKey(uri))
        {
          m_LruCache[uri] = value;
          // Size is added only when the entry was actually inserted, so m_CurrentSize matches the
          // sum of the cached drawables.
          m_CurrentSize += size;
          valueAdded = true;
        }
      }

	    if (valueAdded) {
        // The drawable just added is passed as protected so Trim does not immediately evict it.
        Trim(m_MaxSize, value);
	    }

	    return true;
    }


    ///
    /// Removes a Bitmap from the in-memory cache.
    ///
    /// The URI of the Bitmap to remove.
    /// The Bitmap to remove.
    
    public bool Remove (string uri, global::Android.Graphics.Drawables.Drawable value = null, global::Android.Graphics.Drawables.Drawable oldvalue = null)
    {
	    uri.AssertParameterNotNull (50315.Lookup());

	    lock (m_LockObject)
	    {
		    var bmp = value ?? m_LruCache.Get(uri);
        // A drawable is evicted only if it is not the protected one and no view is registered to
        // it, or if deregistration is allowed.
        if ((bmp != oldvalue && !IsBitmapRegistered(bmp)) || m_AllowBitmapDeregistration){
		      bool removed = m_LruCache.Remove(uri, false);
		      Dispose(bmp);
		      return true;
		    }
	    }
	    return false;
    }

    /// 
    /// Disposes of a given Bitmap.
    /// 
    /// The bitmap to dispose.
    private void Dispose (Drawable bmp)
    {
	    if (bmp.IsDisposed())
        return;

      lock (m_Registrations) {
        bool removed = m_Registrations.Remove (bmp.Handle);
      }
	    // The size is subtracted here, so every path that drops a drawable must go through Dispose
	    // or m_CurrentSize drifts upward.
	    m_CurrentSize -= bmp.ByteSize();
      bmp.SetDisposed(false);      
    }


    ///
    /// Gets a collection of the cache keys.
    ///
    /// The cache keys.
    public ICollection<string> Keys {
	get {
	    lock(m_LockObject)
		return m_LruCache.Keys.ToArray();

	}
    }

    ///
    /// Removes all items from the in-memory cache, and frees their resources.
    ///
    public void Clear ()
    {
	    // Trimming to -1 pushes every unregistered drawable through Dispose before the remaining
	    // entries are dropped without disposal and the size is reset.
	    Trim (-1, null);
      m_CurrentSize = 0;
      lock (m_LockObject) {
        m_LruCache.EvictAll(false);
	    }
      lock(m_Registrations)
        m_Registrations.Clear();
      m_AllowBitmapDeregistration = false;
    }

    ///
    /// Trims and disposes Bitmaps in the cache to keep it below a given limit.
    ///
    /// The maximum size of the cache, at the end of the method.
    private void Trim (int maxSize, Drawable protectedDrawable = null){
      int oldContentCount= m_LruCache.Count;
	int currentContentCount = oldContentCount;
	// A negative size, or a nonzero size with no entries, means the size accounting has broken, so
	// Trim throws instead of continuing.
	if ((m_CurrentSize < 0) || (currentContentCount == 0 && m_CurrentSize != 0))
	    {
		string msg = 227011.Lookup();
		throw new Exception(msg);
	    }

	// When every entry is registered, nothing could be evicted, so registrations whose views have
	// all been collected are purged first.
	if (currentContentCount > 0
	    && currentContentCount == m_Registrations.Count
	    && m_CurrentSize > maxSize)
	    {
		PurgeUnregistredBitmaps(protectedDrawable != null ? protectedDrawable.Handle : IntPtr.Zero);
	    }

	// Runs at most once per entry, so the loop ends even when nothing can be removed. A protected
	// or still-registered oldest entry is kept and moved to the newest position.
	while(currentContentCount-- > 0 && m_CurrentSize > maxSize)
	    {
		string oldestKey = m_LruCache.OldestKey;
		if (!Remove(oldestKey, null, protectedDrawable))
		{
		    Drawable kept = m_LruCache.Get(oldestKey);
		    m_LruCache.Remove(oldestKey, false);
		    m_LruCache[oldestKey] = kept;
		}
	    }
    }

    internal string PurgeUnregistredBitmaps (IntPtr protectedBitmap = default(IntPtr))
    {
      lock (m_Registrations) {
        var originalRegistrationCount = m_Registrations.Count;
		    m_Registrations.RemoveWhere(kvp =>{
		      if(kvp.Key != protectedBitmap){
			      // A registration is dropped only when none of its weak references still points
			      // to a live view.
			      return !kvp.Value.Any(weakRef => weakRef.IsAlive);
		      }
		      return false;
	      });
          string log = 227128.Lookup().FormatWith(originalRegistrationCount - m_Registrations.Count, m_Registrations.Count);
	    Logger.Debug(log);
          return log;
      }
    }

    ///
    /// Does a string representation of the cache.
    ///
    public override string ToString ()
    {
	    return 227365.Lookup().FormatWith(m_MaxSize);
    }

    internal bool ContainsKey (string key)
    {
	    if (!key.IsNullOrEmpty())
		    return m_LruCache.ContainsKey(key);
	    return false;
    }

    internal bool UnRegisterBitmapUsage(Drawable bitmap, View img)
    {
      IntPtr bitmapHandle = bitmap.Handle;
      if (bitmapHandle == IntPtr.Zero)
          return true;

      lock(m_Registrations) {
        HashSet<GenericWeakReference<View>> views;
        if (m_Registrations.TryGetValue (bitmapHandle, out views)) {
            int removeCount = views.RemoveWhere(weakRef => (weakRef.Target == img));
            // Returns true only when no view uses the drawable any longer or it had no
            // registration at all.
            if(views.Count == 0){
                m_Registrations.Remove(bitmapHandle);
            }
            else{
                return false;
            }
        }
      }
      return true;
    }

	///
	/// Registers the use of a given Bitmap in a given ImageView.
	///
	/// The bitmap.
	/// The image view.

    internal void RegisterBitmapUsage(Drawable bitmap, View view)
    {
      IntPtr bitmapHandle = bitmap.Handle;
      if (bitmapHandle == IntPtr.Zero) {
        return;
      }
      // A disposed view must not hold a drawable alive, so it is unregistered instead of added.
      if(view.IsDisposed()){
        UnRegisterBitmapUsage(bitmap, view);
        return;
      }
      lock(m_Registrations){
        if (m_Registrations.ContainsKey (bitmapHandle)) {
	    //Already registered, make sure we don't duplicate it.
	    if(!m_Registrations[bitmapHandle].Any(weakRef => (weakRef.Target == view)))
		    {
		      bool lastOne = m_Registrations[bitmapHandle].Add(new GenericWeakReference<View>(view));

		    }
	    }
	    else{
		     m_Registrations[bitmapHandle] = new HashSet<GenericWeakReference<View>> { new GenericWeakReference<View>(view) };
	    }
      }
    }
	
    internal bool IsBitmapRegistered(Drawable bitmap){
      if(!bitmap.IsDisposed()){
            return m_Registrations.ContainsKey(bitmap.Handle);
      }
      return false;
    }

    internal void Compact ()
    {
	    // Trims to 0 first so every unregistered drawable is released, then trims back to the
	    // limit.
	    Trim (0, null);
	    Trim (m_MaxSize, null);
    }

    private int m_CurrentSize;
}
}
