using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	/// <summary>
	/// Binds the Java class com/androidmapsextensions/AnimationSettings, how a marker's position is animated. Only wrapping an existing Java
	/// object is bound here.
	/// </summary>
	[global::Android.Runtime.Register ("com/androidmapsextensions/AnimationSettings", DoNotGenerateAcw=true)]
	public class AnimationSettings : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/androidmapsextensions/AnimationSettings", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (AnimationSettings); }
		}

		protected AnimationSettings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
