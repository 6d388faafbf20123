using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	/// <summary>
	/// Binds the Java class com/androidmapsextensions/PolygonOptions, the options of a polygon. Only wrapping an existing Java
	/// object is bound here.
	/// </summary>
	[global::Android.Runtime.Register ("com/androidmapsextensions/PolygonOptions", DoNotGenerateAcw=true)]
	public class PolygonOptions : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/androidmapsextensions/PolygonOptions", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (PolygonOptions); }
		}

		protected PolygonOptions (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
