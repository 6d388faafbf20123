using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	/// <summary>
	/// Binds the Java class com/androidmapsextensions/GroundOverlayOptions, the options of a ground overlay. Only wrapping an existing Java
	/// object is bound here.
	/// </summary>
	[global::Android.Runtime.Register ("com/androidmapsextensions/GroundOverlayOptions", DoNotGenerateAcw=true)]
	public class GroundOverlayOptions : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/androidmapsextensions/GroundOverlayOptions", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (GroundOverlayOptions); }
		}

		protected GroundOverlayOptions (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
