// Stand-in for Mono.Android's Java.Lang.Object, the members that bindings use to reach the JNI stand-in
// (Android.Runtime.JNIEnv): peers for handles, the binding's own class and type, and setting the handle.
using System;
using Android.Runtime;

namespace Java.Lang
{
	public partial class Object
	{
		// The Java class that a binding's methods are looked up on, and the managed type it binds; when the
		// runtime type differs, a binding calls its Java base non-virtually.
		protected virtual IntPtr ThresholdClass => JNIEnv.FindClass(GetType());

		protected virtual Type ThresholdType => typeof(Object);

		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			Handle = value;
			if ((transfer & JniHandleOwnership.DoNotRegister) == 0)
				JNIEnv.RegisterPeer(value, this);
		}

		// Gives an object that reaches JNI before it has a handle its own entry in the object table.
		internal IntPtr AttachHandle()
		{
			if (Handle == IntPtr.Zero)
				Handle = JNIEnv.Register(this);
			return Handle;
		}

		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return (T)JNIEnv.GetObject(handle, transfer, typeof(T));
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return GetObject<T>(handle, transfer);
		}
	}
}
