using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	/// <summary>
	/// Binds the Java class com/androidmapsextensions/ClusterOptions, the look of a cluster marker, as a ClusterOptionsProvider gives it. Only wrapping an existing Java
	/// object is bound here.
	/// </summary>
	[global::Android.Runtime.Register ("com/androidmapsextensions/ClusterOptions", DoNotGenerateAcw=true)]
	public class ClusterOptions : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/androidmapsextensions/ClusterOptions", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ClusterOptions); }
		}

		protected ClusterOptions (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
