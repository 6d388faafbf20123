/*
 * Exposes four static Java helpers to managed code, each taking one double and returning one
 * double. Every method follows the same steps. It fetches its JNI method ID on first call and
 * keeps it in a static field. It then puts its argument in a one-slot stack-allocated JValue array
 * and makes a static double call on the class from class_ref. The only shared state is the cached
 * method IDs and the class handle.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions.Utils
{
	/// <java-name>
	/// com/androidmapsextensions/utils/SphericalMercator
	/// </java-name>
	[global::Android.Runtime.Register ("com/androidmapsextensions/utils/SphericalMercator", DoNotGenerateAcw=true)]
	public sealed class SphericalMercator : global::Java.Lang.Object {

		/// <summary>
		/// Zero until the first FromLatitude call, which resolves the ID and stores it here; the
		/// other three methods cache their IDs the same way.
		/// </summary>
		static IntPtr __id_fromLatitude_D;
		[global::Android.Runtime.Register ("fromLatitude", "(D)D", "")]
		public static unsafe double FromLatitude (double p0)
		{
			if (__id_fromLatitude_D == IntPtr.Zero)
				__id_fromLatitude_D = JNIEnv.GetStaticMethodID (class_ref, "fromLatitude", "(D)D");
			// A single slot is enough because the "(D)D" signature declares one double parameter.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The result is returned unchanged from the Java method.
			double __ret = global::Android.Runtime.JNIEnv.CallStaticDoubleMethod  (class_ref, __id_fromLatitude_D, __args);
			return __ret;
		}

		static IntPtr __id_scaleLatitude_D;
		[global::Android.Runtime.Register ("scaleLatitude", "(D)D", "")]
		public static unsafe double ScaleLatitude (double p0)
		{
			if (__id_scaleLatitude_D == IntPtr.Zero)
				__id_scaleLatitude_D = JNIEnv.GetStaticMethodID (class_ref, "scaleLatitude", "(D)D");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			double __ret = global::Android.Runtime.JNIEnv.CallStaticDoubleMethod  (class_ref, __id_scaleLatitude_D, __args);
			return __ret;
		}

		static IntPtr __id_scaleLongitude_D;
		[global::Android.Runtime.Register ("scaleLongitude", "(D)D", "")]
		public static unsafe double ScaleLongitude (double p0)
		{
			if (__id_scaleLongitude_D == IntPtr.Zero)
				__id_scaleLongitude_D = JNIEnv.GetStaticMethodID (class_ref, "scaleLongitude", "(D)D");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			double __ret = global::Android.Runtime.JNIEnv.CallStaticDoubleMethod  (class_ref, __id_scaleLongitude_D, __args);
			return __ret;
		}

		static IntPtr __id_toLatitude_D;
		[global::Android.Runtime.Register ("toLatitude", "(D)D", "")]
		public static unsafe double ToLatitude (double p0)
		{
			if (__id_toLatitude_D == IntPtr.Zero)
				__id_toLatitude_D = JNIEnv.GetStaticMethodID (class_ref, "toLatitude", "(D)D");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			double __ret = global::Android.Runtime.JNIEnv.CallStaticDoubleMethod  (class_ref, __id_toLatitude_D, __args);
			return __ret;
		}

		/// <summary>
		/// Stores the class handle that class_ref resolves.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// Passing java_class_handle by ref lets FindClass look the class up once and reuse
				// the stored handle on later reads.
				return JNIEnv.FindClass ("com/androidmapsextensions/utils/SphericalMercator", ref java_class_handle);
			}
		}

		/// <summary>
		/// Used by the Java.Lang.Object base to identify the Java class bound here, paired with
		/// ThresholdType below for the managed type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (SphericalMercator); }
		}

		/// <summary>
		/// Wraps an existing Java reference, and transfer states who owns that handle.
		/// </summary>
		internal SphericalMercator (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
