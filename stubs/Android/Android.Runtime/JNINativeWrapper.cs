// Stand-in for Mono.Android's Android.Runtime.JNINativeWrapper. On a device it wraps a callback so that a
// managed exception is handed to the Java caller. Here the "Java" caller is the JNI stand-in in the same
// process, which unwraps and rethrows the exception itself, so the callback is used as it is.
using System;

namespace Android.Runtime
{
	public static class JNINativeWrapper
	{
		public static Delegate CreateDelegate(Delegate dlg)
		{
			if (dlg == null)
				throw new ArgumentNullException(nameof(dlg));
			return dlg;
		}
	}
}
