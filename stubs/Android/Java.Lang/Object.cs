// Stand-in for Mono.Android's Java.Lang.Object: the base of every Java-backed type. There is no Java VM here,
// so Handle is only an identity that the JNI stand-in hands out.
using System;
using Android.Runtime;

namespace Java.Lang
{
	public partial class Object : IJavaObject, IDisposable
	{
		public Object()
		{
		}

		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			Handle = handle;
		}

		public IntPtr Handle { get; protected set; }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
