// Stand-in for Mono.Android's Java.Lang.Object: the base of every Java-backed type. There is no Java VM here,
// so Handle is only an identity: each live object gets a fresh one (or the one a binding hands in or makes), a table maps
// it back to the object, and Dispose clears it to zero.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
	public partial class Object : IJavaObject, IDisposable
	{
		static long lastHandle;
		static readonly Dictionary<IntPtr, WeakReference<Object>> peers = new Dictionary<IntPtr, WeakReference<Object>>();

		public Object()
		{
			Handle = NewHandle();
			Register(this);
		}

		/// <summary>A handle no other object has; the JNI stand-in takes its handles from here too.</summary>
		internal static IntPtr NewHandle()
		{
			return new IntPtr(Interlocked.Increment(ref lastHandle));
		}

		/// <summary>Enters this object in the JNI stand-in's table when it first reaches JNI.</summary>
		internal IntPtr AttachHandle()
		{
			IntPtr handle = JNIEnv.Register(this);
			if (Handle == IntPtr.Zero)
				Handle = handle;
			return handle;
		}

		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			// As on a device, a binding that hands in no handle creates its Java instance itself afterwards.
			// A second wrapper over a live object's handle (as Java.Lang.Object.GetObject or a subclass makes one) shares
			// that object's Java side: the first stays the handle's peer, and JavaObject names it.
			Handle = handle;
			if (handle != IntPtr.Zero)
				lock (peers)
					if (peers.TryGetValue(handle, out var first) && first.TryGetTarget(out var live) && live != this)
						JavaObject = live;
					else
						Register(this);
		}

		/// <summary>The object whose Java side this one wraps too, when it was made over another's handle; else null.</summary>
		internal Object JavaObject { get; private set; }

		public IntPtr Handle { get; protected set; }

		/// <summary>The class of this object, seen from Java.</summary>
		public Class Class
		{
			get { return Class.FromType(GetType()); }
		}

		/// <summary>The Java class that a binding's methods are looked up on (from the JNI stand-in).</summary>
		protected virtual IntPtr ThresholdClass
		{
			get { return JNIEnv.FindClass(GetType()); }
		}

		/// <summary>The managed type whose members a binding calls non-virtually.</summary>
		protected virtual Type ThresholdType
		{
			get { return typeof(Object); }
		}

		public static implicit operator Object(int value)
		{
			return new Integer(value);
		}

		public static implicit operator Object(string value)
		{
			return value == null ? null : new String(value);
		}

		/// <summary>Makes this object the peer of another handle, as a binding does after creating the Java instance.</summary>
		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			lock (peers)
			{
				Unregister();
				Handle = value;
				if (value != IntPtr.Zero)
					peers[value] = new WeakReference<Object>(this);
			}
			if ((transfer & JniHandleOwnership.DoNotRegister) == 0)
				JNIEnv.RegisterPeer(value, this);
		}

		// Only the handle's peer takes it out of the table, not a second wrapper over it.
		void Unregister()
		{
			if (peers.TryGetValue(Handle, out var r) && r.TryGetTarget(out var peer) && peer == this)
				peers.Remove(Handle);
		}

		static void Register(Object o)
		{
			lock (peers)
				peers[o.Handle] = new WeakReference<Object>(o);
		}

		/// <summary>The live object that has this handle; else a new T made over the handle.</summary>
		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			if (handle == IntPtr.Zero)
				return null;
			// A handle that went through JNI: its Java-side object and managed peer are in the JNI stand-in's table.
			if (JNIEnv.IsKnown(handle))
				return (T)JNIEnv.GetObject(handle, transfer, typeof(T));
			Object peer = null;
			lock (peers)
				if (peers.TryGetValue(handle, out var r) && r.TryGetTarget(out peer) && peer is T t)
					return t;
			var type = typeof(T);
			if (type.IsInterface || type.IsAbstract)
			{
				if (peer != null)
					throw new InvalidCastException(peer.GetType().FullName + " is no " + type.FullName);
				return null;
			}
			return (T)Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] { handle, transfer }, null);
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return GetObject<T>(handle, transfer);
		}

		public void Dispose()
		{
			Dispose(true);
			lock (peers)
				Unregister();
			Handle = IntPtr.Zero;
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
