using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	/// <summary>
	/// Binds the Java class com/androidmapsextensions/PolylineOptions, the options of a polyline. Only wrapping an existing Java
	/// object is bound here.
	/// </summary>
	[global::Android.Runtime.Register ("com/androidmapsextensions/PolylineOptions", DoNotGenerateAcw=true)]
	public class PolylineOptions : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/androidmapsextensions/PolylineOptions", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (PolylineOptions); }
		}

		protected PolylineOptions (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
