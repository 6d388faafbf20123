/*
 * Exposes the Java class's static create method to .NET: the class handle and method ID are looked
 * up through JNI once and cached, then each call passes both arguments and wraps the Java result
 * as an IGoogleMap.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions.Impl
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.androidmapsextensions.impl']/class[@name='ExtendedMapFactory']"
	[global::Android.Runtime.Register ("com/androidmapsextensions/impl/ExtendedMapFactory", DoNotGenerateAcw=true)]
	public sealed partial class ExtendedMapFactory : global::Java.Lang.Object {
	

		/// <summary>
		/// Starts as IntPtr.Zero; class_ref passes it by reference so FindClass can fill it once.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal new static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/androidmapsextensions/impl/ExtendedMapFactory", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the base Java.Lang.Object which Java class and .NET type this wrapper stands for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ExtendedMapFactory); }
		}

		/// <summary>
		/// transfer says who owns and releases javaReference.
		/// </summary>
		internal ExtendedMapFactory (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_create_Lcom_google_android_gms_maps_GoogleMap_Landroid_content_Context_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions.impl']/class[@name='ExtendedMapFactory']/method[@name='create' and count(parameter)=2 and parameter[1][@type='com.google.android.gms.maps.GoogleMap'] and parameter[2][@type='android.content.Context']]"
		[Register ("create", "(Lcom/google/android/gms/maps/GoogleMap;Landroid/content/Context;)Lcom/androidmapsextensions/GoogleMap;", "")]
		public static unsafe global::Com.Androidmapsextensions.IGoogleMap Create (global::Android.Gms.Maps.GoogleMap p0, global::Android.Content.Context p1)
		{
			// Zero means the method ID hasn't been looked up yet.
			if (id_create_Lcom_google_android_gms_maps_GoogleMap_Landroid_content_Context_ == IntPtr.Zero)
				id_create_Lcom_google_android_gms_maps_GoogleMap_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "create", "(Lcom/google/android/gms/maps/GoogleMap;Landroid/content/Context;)Lcom/androidmapsextensions/GoogleMap;");
			// The order must follow the signature: the GoogleMap first, then the Context.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// TransferLocalRef hands the returned local reference to the wrapper, which takes over
			// releasing it.
			var __rm = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IGoogleMap> (JNIEnv.CallStaticObjectMethod  (class_ref, id_create_Lcom_google_android_gms_maps_GoogleMap_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
			return __rm;
		}

	}
}
