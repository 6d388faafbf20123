// Stand-in for Mono.Android's Android.Runtime.Extensions: JavaCast, which views a Java object through another
// bound type after checking, as Java's instanceof would, that its Java class allows it.
using System;
using System.Reflection;

namespace Android.Runtime
{
	public static class Extensions
	{
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
		{
			if (instance == null || instance is TResult same)
				return instance as TResult;
			var handle = JNIEnv.HandleOf(instance);
			var reg = typeof(TResult).GetCustomAttribute<RegisterAttribute>(false);
			if (reg == null || !JNIEnv.IsInstanceOf(handle, JNIEnv.FindClass(reg.Name)))
				throw new InvalidCastException("Unable to convert instance of type '" + JNIEnv.GetClassNameFromInstance(handle) + "' to type '" + typeof(TResult) + "'.");
			return Java.Lang.Object.GetObject<TResult>(handle, JniHandleOwnership.DoNotTransfer);
		}
	}
}
