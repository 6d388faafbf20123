/*
 * Keeps drawables by string key within a byte budget and tracks, per native handle, weak
 * references to the views showing each one. A lookup records the view as a user, and entries with
 * a live user are not evicted unless removeInUse is set. Trim walks from the least recently used
 * entry, releasing those it may and requeueing the rest, until the tracked size reaches the limit.
 * Releasing subtracts the drawable's memory, forgets its users and destroys it.
 */
namespace A
{
	sealed class ULU
	{
		private const int DefaultMaxSize = 16 * 1024 * 1024;
		private LIU<string, Android.Graphics.Drawables.Drawable> drawables;
		private int maxSize;
		private int currentSize;
		private bool removeInUse;
		private System.Collections.Generic.Dictionary<System.IntPtr, System.Collections.Generic.HashSet<System.GenericWeakReference<Android.Views.View>>> usages =
			new System.Collections.Generic.Dictionary<System.IntPtr, System.Collections.Generic.HashSet<System.GenericWeakReference<Android.Views.View>>>();
		private object syncRoot = new object();
		internal ULU(int maxSize = DefaultMaxSize)
		{
			if(maxSize <= 0)
				throw new System.ArgumentException(WEB.U(139651));
			this.maxSize = maxSize;
			this.currentSize = 0;
			this.drawables = new LIU<string, Android.Graphics.Drawables.Drawable>(int.MaxValue);
		}
		internal int MaxSize
		{
			get{ return this.maxSize; }
			set
			{
				int size = System.Math.Max(0, value);
				this.maxSize = size;
				this.Trim(size);
			}
		}
		internal int al_ => this.currentSize;
		internal int am_ => this.usages.Count;
		/// <summary>
		/// Returns a live cached drawable and records the view as its user; a missing or disposed
		/// one yields null.
		/// </summary>
		public Android.Graphics.Drawables.Drawable D(string key, Android.Views.View view)
		{
			if(key == null)
				throw new System.NullReferenceException(WEB.U(139119));
			Android.Graphics.Drawables.Drawable drawable;
			lock(this.syncRoot)
			{
				drawable = Pelvedor.DataExtensions.GetOrDefault(this.drawables, key);
				if(!Pelvedor.AndroidExtensions.IsDisposed(drawable))
				{
					this.acm(drawable, view);
					return drawable;
				}
			}
			return null;
		}
		public bool D(string key, Android.Graphics.Drawables.Drawable drawable)
		{
			if((key == null) || (drawable == null))
				throw new System.NullReferenceException(WEB.U(139142));
			if(Pelvedor.AndroidExtensions.IsDisposed(drawable))
				return false;
			int size = Pelvedor.AndroidExtensions.Memory(drawable);
			// Rejects any drawable larger than a quarter of the budget: with the default 16 MiB, a
			// 5 MiB image (20 MiB times four) is refused while 4 MiB is accepted.
			if(((size * 4) > this.maxSize))
				return false;
			if(size > (1024 * 1024))
				ZWI.H(WEB.U(94362), WEB.U(139199), Pelvedor.Util.BytesSize(size));
			Android.Graphics.Drawables.Drawable existing;
			lock(this.syncRoot)
				existing = Pelvedor.DataExtensions.GetOrDefault(this.drawables, key);
			// A different drawable under the same key is removed first; if it is still in use it
			// stays, the key remains taken, and the new drawable is not added.
			if(existing != null && existing != drawable)
				this.D(key, existing, null);
			bool added = false;
			lock(this.syncRoot)
				if(!this.drawables.ContainsKey(key))
				{
					this.drawables[key] = drawable;
					this.currentSize += size;
					added = true;
				}
			if(added)
				this.Trim(this.maxSize, drawable);
			return added;
		}
		/// <summary>
		/// Removes the key unless its drawable is keep or still in use; removeInUse overrides both.
		/// The entry leaves the map without disposal and Release then destroys it.
		/// </summary>
		public bool D(string key, Android.Graphics.Drawables.Drawable drawable = null, Android.Graphics.Drawables.Drawable keep = null)
		{
			Pelvedor.Arg.Assert(key, WEB.U(138456));
			Android.Graphics.Drawables.Drawable current;
			lock(this.syncRoot)
			{
				current = drawable ?? Pelvedor.DataExtensions.GetOrDefault(this.drawables, key);
				if((current != keep && !this.acl(current)) || this.removeInUse)
				{
					this.drawables.D(key, false);
					this.Release(current);
					return true;
				}
				return false;
			}
		}
		private void Release(Android.Graphics.Drawables.Drawable drawable)
		{
			if(Pelvedor.AndroidExtensions.IsDisposed(drawable))
				return;
			lock(this.usages)
				_ = this.usages.Remove(drawable.Handle);
			this.currentSize -= Pelvedor.AndroidExtensions.Memory(drawable);
			Pelvedor.AndroidExtensions.Destroy(drawable, false);
		}
		public System.Collections.Generic.ICollection<string> Keys
		{
			get
			{
				lock(this.syncRoot)
					return System.Linq.Enumerable.ToArray(this.drawables.Keys);
			}
		}
		/// <summary>
		/// Evicts all unused entries, then drops the rest from the map without destroying them and
		/// resets size and usage tracking.
		/// </summary>
		public void D()
		{
			this.Trim(-1);
			this.currentSize = 0;
			lock(this.syncRoot)
				this.drawables.D(false);
			lock(this.usages)
				this.usages.Clear();
			this.removeInUse = false;
		}
		private void Trim(int limit, Android.Graphics.Drawables.Drawable keep = null)
		{
			var count = this.drawables.Count;
			// Guards the size bookkeeping: a negative total, or a nonzero total with no entries,
			// throws.
			if((this.currentSize < 0) || ((count == 0) && this.currentSize != 0))
				throw new System.Exception(WEB.U(139254));
			// When every entry has a user set, nothing can be evicted, so dead view references are
			// pruned first, sparing keep's handle.
			if((count > 0) && (count == this.usages.Count) && (this.currentSize > limit))
			{
				var handle = keep != null ? keep.Handle : default(System.IntPtr);
				_ = this.D(handle);
			}
			// Visits at most the original count of entries, so a cache whose entries are all in
			// use ends instead of looping.
			while((count-- > 0) && (this.currentSize > limit))
			{
				if(!this.D(this.drawables.Z, null, keep))
					this.drawables.D();
			}
		}
		internal string D(System.IntPtr keep = default)
		{
			lock(this.usages)
			{
				var count = this.usages.Count;
				Pelvedor.CollectionExtensions.RemoveAll(this.usages,
					entry => entry.Key != keep && !System.Linq.Enumerable.Any(entry.Value, reference => reference.IsAlive));
				var text = Pelvedor.StringExtensions.F(WEB.U(139371), count - this.usages.Count, this.usages.Count);
				ZWI.NU(text);
				return text;
			}
		}
		public override string ToString()
		{
			return Pelvedor.StringExtensions.F(WEB.U(139608), this.maxSize);
		}
		internal bool Z(string key)
		{
			if(string.IsNullOrEmpty(key))
				return false;
			return this.drawables.ContainsKey(key);
		}
		/// <summary>
		/// Unregisters the view from the drawable; returns true when no user remains, including for
		/// a zero handle or an untracked drawable.
		/// </summary>
		internal bool D(Android.Graphics.Drawables.Drawable drawable, Android.Views.View view)
		{
			var handle = drawable.Handle;
			if(handle == System.IntPtr.Zero)
				return true;
			lock(this.usages)
				if(this.usages.TryGetValue(handle, out var references))
				{
					_ = references.RemoveWhere(reference => reference.Target == view);
					if(references.Count == 0)
						_ = this.usages.Remove(handle);
					else
						return false;
				}
			return true;
		}
		internal void acm(Android.Graphics.Drawables.Drawable drawable, Android.Views.View view)
		{
			var handle = drawable.Handle;
			if(handle == System.IntPtr.Zero)
				return;
			if(Pelvedor.AndroidExtensions.IsDisposed(view))
			{
				var _ = this.D(drawable, view);
				return;
			}
			lock(this.usages)
				if(this.usages.ContainsKey(handle))
				{
					if(!System.Linq.Enumerable.Any(this.usages[handle], reference => reference.Target == view))
						this.usages[handle].Add(new System.GenericWeakReference<Android.Views.View>(view));
				}
				else
					this.usages[handle] = new System.Collections.Generic.HashSet<System.GenericWeakReference<Android.Views.View>>
					{
						new System.GenericWeakReference<Android.Views.View>(view)
					};
		}
		internal bool acl(Android.Graphics.Drawables.Drawable drawable)
		{
			if(Pelvedor.AndroidExtensions.IsDisposed(drawable))
				return false;
			return this.usages.ContainsKey(drawable.Handle);
		}
		/// <summary>
		/// Trim(0) evicts every entry not in use before trimming to the normal limit.
		/// </summary>
		internal void Y()
		{
			this.Trim(0);
			this.Trim(this.maxSize);
		}
	}
}
