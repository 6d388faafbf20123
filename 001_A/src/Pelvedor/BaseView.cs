/*
 * Wraps an existing native View in a managed BaseView that shares its Java handle without taking
 * ownership, and caches child lookups by id as weak references. Below API level 23, GetInstance
 * keeps one wrapper per handle in a static table; from level 23 on, it creates a new wrapper on
 * each call. A dead or destroyed wrapper is replaced. Dispose removes the handle from the table,
 * queues Destroy on cached children through UIManager.Execute, and detaches the handle before the
 * base dispose.
 */
using Android.Runtime;
using Android.Content;
using Android.Util;
using Android.Views;
using System.Collections.Generic;
using System;
using Java.Lang;
using System.Linq;

namespace Pelvedor
{
	class BaseView : View
	{
		/// <summary>
		/// Lookup table for find view by id
		/// </summary>
		private Dictionary<int, WeakReference> handles = new Dictionary<int, WeakReference>();

		/// <summary>
		/// Keyed by native handle, shared by all wrappers, and guarded by locking on itself.
		/// </summary>
		private static Dictionary<IntPtr, GenericWeakReference<BaseView>> _handles = new Dictionary<IntPtr, GenericWeakReference<BaseView>>();
		private bool disposed = false;

		internal static BaseView GetInstance(View view)
		{
			if (view.IsDestroyed())
			{
				return null;
			}

			GenericWeakReference<BaseView> wr;
			lock (_handles)
			{
				if ((int)global::Android.OS.Build.VERSION.SdkInt >= 23)
				{
					wr = new GenericWeakReference<BaseView>(new BaseView(view));
				}
				else
				{
					wr = _handles.GetOrCreate(view.Handle, (ptr) => new GenericWeakReference<BaseView>(new BaseView(view)));
				}
			}

			// A collected or destroyed wrapper is replaced inside the same weak reference, so the
			// table entry is reused.
			if (!wr.IsAlive || wr.TypedTarget.IsDestroyed())
			{
				wr.TypedTarget = new BaseView(view);
			}
			return wr.TypedTarget;
		}

		internal static void RemoveInstance(View view)
		{
			if (view != null && view.IsDestroyed() == false)
			{
				_handles.Remove(view.Handle);
			}
		}

		internal Type ViewType { get; private set; }

		public BaseView(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		/// <summary>
		/// DoNotTransfer leaves the Java reference owned by the wrapped view.
		/// </summary>
		private BaseView(View v)
			: base(v.Handle, JniHandleOwnership.DoNotTransfer)
		{
			ViewType = v.GetType();
		}

		internal TView FindView<TView>(int id) where TView : View
		{
			lock (handles)
			{
				// An entry whose target was collected falls through and is looked up again.
				if (handles.ContainsKey(id) && handles[id].IsAlive && handles[id].Target != null)
				{
					return (TView)handles[id].Target;
				}

				handles[id] = new WeakReference(this.FindViewById<TView>(id));

				return (TView)handles[id].Target;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !disposed)
			{
				disposed = true;

				lock (_handles)
				{
					_handles.Remove(Handle);
				}

				// Remove children from handles
				if (handles != null)
				{
					WeakReference[] refs;
					lock (handles)
					{
						refs = new WeakReference[handles.Count];
						handles.Values.CopyTo(refs, 0);
					}

					UIManager.Execute(() =>
					{
						foreach (var item in refs)
						{
							if (item.IsAlive && item.Target != null)
							{
								(item.Target as View).Destroy();
								item.Target = null;
							}
						}
					});
				}
			}

			// The handle is detached first, so base.Dispose runs with no handle.
			if (Handle != IntPtr.Zero)
			{
				SetHandle(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
			}

			base.Dispose(disposing);
		}

		private Java.Lang.Object _tag;
		public override Java.Lang.Object Tag
		{
			// Falls back to the native tag when none was set through this wrapper.
			get { return _tag ?? base.Tag; }
			set { _tag = value; base.Tag = value; }
		}

		private ViewStates _visibility;
		public override ViewStates Visibility
		{
			get { return base.Visibility; }
			set
			{
				_visibility = value;
				base.Visibility = value;
			}
		}
	}
}
