/*
 * Caches Drawables by string key under a byte budget, where size is the sum of
 * Pelvedor.AndroidExtensions.Memory over the stored drawables, and trims back under MaxSize after
 * each insertion. Views using a drawable are recorded by Get and Bind as weak references keyed by
 * the drawable's native Handle. Remove will not evict a drawable that has such a binding unless
 * forceRemoval is set. Eviction walks keys taken from cache.Z, releasing and destroying entries it
 * can remove and calling cache.D() for those it cannot. Cache access mostly locks syncRoot, while
 * the binding map is locked on itself.
 */
using Android.Graphics.Drawables;
using Android.Views;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
	internal sealed class KAV
	{
		/// <summary>
		/// Default budget of 16 MiB; LargeImageSize (1 MiB) only triggers a debug log in Put.
		/// </summary>
		const int DefaultMaxSize = 16 * 1024 * 1024;
		const int LargeImageSize = 1024 * 1024;
		/// <summary>
		/// Built with Int32.MaxValue as its argument; the byte budget is kept by this class through
		/// size and maxSize.
		/// </summary>
		private LIU<string, Drawable> cache;
		private int maxSize;
		private int size;
		private bool forceRemoval;
		/// <summary>
		/// A handle stays in this map, and so counts as bound, even when all of its weak references
		/// are dead, until PurgeDeadReferences or Unbind removes it.
		/// </summary>
		private Dictionary<IntPtr, HashSet<GenericWeakReference<View>>> bindings = new Dictionary<IntPtr, HashSet<GenericWeakReference<View>>>();

		private object syncRoot = new object();
		internal KAV(int maxSize = DefaultMaxSize)
		{
			if (maxSize <= 0)
			{
				throw new ArgumentException("Max size must be positive.");
			}

			this.maxSize = maxSize;

			this.size = 0;

			this.cache = new LIU<string, Drawable>(Int32.MaxValue);
		}
		internal int MaxSize
		{
			get
			{
				return maxSize;
			}

			// Negative values clamp to 0 and trimming runs at once; at 0, every entry that Remove
			// accepts is evicted.
			set
			{
				var newSize = Math.Max(0, value);

				this.maxSize = newSize;

				this.TrimToSize(newSize);
			}
		}
		internal int Size
		{
			get
			{
				return this.size;
			}
		}
		internal int BindingCount
		{
			get
			{
				return this.bindings.Count;
			}
		}

		/// <summary>
		/// A hit binds the view to the drawable, which then shields it from eviction until it is
		/// unbound or purged.
		/// </summary>
		public Drawable Get(
			string key,
			View view)
		{
			if (key == null)
			{
				throw new NullReferenceException("key == null");
			}

			lock (this.syncRoot)
			{
				var drawable = Pelvedor.DataExtensions.GetOrDefault(this.cache, key);

				if (!Pelvedor.AndroidExtensions.IsDisposed(drawable))
				{
					this.Bind(drawable, view);

					return drawable;
				}

				return null;
			}
		}
		public bool Put(
			string key,
			Drawable drawable)
		{
			if (key == null || drawable == null)
			{
				throw new NullReferenceException("key == null || value == null");
			}

			if (Pelvedor.AndroidExtensions.IsDisposed(drawable))
			{
				return false;
			}

			var byteCount = Pelvedor.AndroidExtensions.Memory(drawable);

			// A single drawable may use at most a quarter of maxSize. Example: with the 16 MiB
			// default, a drawable of 4 MiB plus one byte gives 16777220 > 16777216 and is refused
			// with false.
			if (byteCount * 4 > this.maxSize)
			{
				return false;
			}

			if (byteCount > LargeImageSize)
			{
				Logger.CategoryDebug("TAG_LRU", "Having a large image in the memory cache : {0} bytes", Pelvedor.Util.BytesSize(byteCount));
			}

			Drawable previous;
			lock (this.syncRoot)
			{
				previous = Pelvedor.DataExtensions.GetOrDefault(this.cache, key);
			}
			// A different drawable already stored under the key goes through Remove first. If that
			// one is bound it stays, and the ContainsKey check below then leaves the new drawable
			// out of the cache.
			if (previous != null && previous != drawable)
			{
				this.Remove(key, previous);
			}

			bool added = false;
			lock (this.syncRoot)
			{
				if (!this.cache.ContainsKey(key))
				{
					this.cache[key] = drawable;

					this.size += byteCount;
					added = true;
				}
			}
			if (added)
			{
				// The new drawable is passed as keep so that its own insertion cannot evict it.
				this.TrimToSize(this.maxSize, drawable);
			}
			return true;
		}
		public bool Remove(
			string key,
			Drawable drawable = null,
			Drawable keep = null)
		{
			Pelvedor.Arg.Assert(key, nameof(key));
			lock (this.syncRoot)
			{
				var target = drawable ?? Pelvedor.DataExtensions.GetOrDefault(this.cache, key);

				// Eviction needs the target to be neither keep nor bound, unless forceRemoval
				// overrides both conditions.
				if ((target != keep && !this.IsBound(target)) || this.forceRemoval)
				{
					this.cache.D(key, false);

					this.Release(target);

					return true;
				}

				return false;
			}
		}
		/// <summary>
		/// A drawable that is already disposed is skipped entirely, so its bytes are not subtracted
		/// from size.
		/// </summary>
		private void Release(Drawable drawable)
		{
			if (Pelvedor.AndroidExtensions.IsDisposed(drawable))
			{
				return;
			}

			lock (this.bindings)
			{
				this.bindings.Remove(drawable.Handle);
			}

			this.size -= Pelvedor.AndroidExtensions.Memory(drawable);

			Pelvedor.AndroidExtensions.Destroy(drawable, false);
		}
		public System.Collections.Generic.ICollection<string> Keys
		{
			get
			{
				lock (this.syncRoot)
				{
					var keys = this.cache.Keys;
					return keys.ToArray();
				}
			}
		}
		public void Clear()
		{
			// A target of -1 makes size exceed it for every entry, so each entry Remove accepts is
			// released before the counters and maps are reset.
			this.TrimToSize(-1);

			this.size = 0;

			lock (this.syncRoot)
			{
				this.cache.D(false);
			}

			lock (this.bindings)
			{
				this.bindings.Clear();
			}

			this.forceRemoval = false;
		}
		private void TrimToSize(
			int targetSize,
			Drawable keep = null)
		{
			lock (this.syncRoot)
			{
			var remaining = this.cache.Count;

			// Throws on a negative size, or on a nonzero size with no entries, because either
			// state means size no longer matches the cached drawables.
			if (this.size < 0 || (remaining == 0 && this.size != 0))
			{
				var message = "LruCache.sizeOf() is reporting inconsistent results!";

				throw new Exception(message);
			}

			// Dead bindings are purged first only when every entry has a binding entry (equal
			// counts), so the loop below has a chance to evict something; keep's handle is never
			// purged.
			if (remaining > 0
				&& remaining == this.bindings.Count
				&& this.size > targetSize)
			{
				this.PurgeDeadReferences(keep != null ? keep.Handle : IntPtr.Zero);
			}

			// The loop runs at most once per entry present at its start, so it ends even when
			// every entry is bound and nothing can be removed.
			while (remaining > 0 && this.size > targetSize)
			{
				var eldestKey = this.cache.Z;

				bool removed = this.Remove(eldestKey, null, keep);
				if (!removed)
				{
					this.cache.D();
				}
				remaining--;
			}
			}
		}
		/// <summary>
		/// Removes binding entries with no live reference, except the one for handle, then logs and
		/// returns a "Removed n, m left" message.
		/// </summary>
		internal string PurgeDeadReferences(
			IntPtr handle = default(IntPtr))
		{
			lock (this.bindings)
			{
				var before = this.bindings.Count;

				Pelvedor.CollectionExtensions.RemoveAll(this.bindings, pair =>
				{
					return pair.Key != handle && !pair.Value.Any(reference =>
					{
						return reference.IsAlive;
					});
				});

				var message = Pelvedor.StringExtensions.F("Removed {0}, {1} left", before - this.bindings.Count, this.bindings.Count);

				Logger.Debug(message);

				return message;
			}
		}

		public override string ToString()
		{
			return Pelvedor.StringExtensions.F("MaxSize = {0}B", this.maxSize);
		}

		internal bool ContainsKey(string key)
		{
			return !string.IsNullOrEmpty(key) && this.cache.ContainsKey(key);
		}

		/// <summary>
		/// Returns true when the drawable ends up unbound: its handle is zero, it has no entry, or
		/// this view was its last reference. Returns false while other views still reference it.
		/// </summary>
		internal bool Unbind(
			Drawable drawable,
			View view)
		{
			var handle = drawable.Handle;

			if (handle == IntPtr.Zero)
			{
				return true;
			}
			lock (this.bindings)
			{
				HashSet<GenericWeakReference<View>> references;

				if (this.bindings.TryGetValue(handle, out references))
				{
					references.RemoveWhere(reference => reference.Target == view);

					if (references.Count == 0)
					{
						this.bindings.Remove(handle);

						return true;
					}
					return false;
				}
			}
			return true;
		}

		internal void Bind(
			Drawable drawable,
			View view)
		{
			var handle = drawable.Handle;

			if (handle == IntPtr.Zero)
			{
				return;
			}

			// A disposed view is unbound instead of being added.
			if (Pelvedor.AndroidExtensions.IsDisposed(view))
			{
				this.Unbind(drawable, view);
				return;
			}

			lock (this.bindings)
			{
				if (this.bindings.ContainsKey(handle))
				{
					// Views are compared by Target, so each view appears at most once per handle.
					if (!this.bindings[handle].Any(reference =>
					{
						return reference.Target == view;
					}))
					{
						this.bindings[handle].Add(new GenericWeakReference<View>(view));
					}
				}
				else
				{
					this.bindings[handle] = new HashSet<GenericWeakReference<View>>
					{
						new GenericWeakReference<View>(view)
					};
				}
			}
		}
		internal bool IsBound(
			Drawable drawable)
		{
			return !Pelvedor.AndroidExtensions.IsDisposed(drawable) && this.bindings.ContainsKey(drawable.Handle);
		}

		/// <summary>
		/// The first pass evicts every entry Remove accepts; the second then applies the normal
		/// maxSize limit.
		/// </summary>
		internal void Refresh()
		{
			this.TrimToSize(0);

			this.TrimToSize(this.maxSize);
		}
	}
}
