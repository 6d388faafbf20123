/*
 * Exposes two static Java helpers to managed code: one takes two LatLng values and returns a
 * float, the other turns an Android Location into a LatLng. Each call resolves its Java method ID
 * on first use and keeps it in a static field. It then packs its arguments into a stack-allocated
 * JValue array and invokes the method on the class reference from class_ref. No instance state is
 * involved.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions.Utils
{
	/// <java-name>
	/// com/androidmapsextensions/utils/LatLngUtils
	/// </java-name>
	[global::Android.Runtime.Register ("com/androidmapsextensions/utils/LatLngUtils", DoNotGenerateAcw=true)]
	public sealed class LatLngUtils : global::Java.Lang.Object {

		/// <summary>
		/// Zero until the first DistanceBetween call, which looks up the ID and stores it here so
		/// later calls skip the lookup.
		/// </summary>
		static IntPtr __id_distanceBetween_Lcom_google_android_gms_maps_model_LatLng_Lcom_google_android_gms_maps_model_LatLng_;
		[global::Android.Runtime.Register ("distanceBetween", "(Lcom/google/android/gms/maps/model/LatLng;Lcom/google/android/gms/maps/model/LatLng;)F", "")]
		public static unsafe float DistanceBetween (global::Android.Gms.Maps.Model.LatLng p0, global::Android.Gms.Maps.Model.LatLng p1)
		{
			// The name and JNI signature passed to the lookup must match the Java declaration
			// exactly, or no method ID is found.
			if (__id_distanceBetween_Lcom_google_android_gms_maps_model_LatLng_Lcom_google_android_gms_maps_model_LatLng_ == IntPtr.Zero)
				__id_distanceBetween_Lcom_google_android_gms_maps_model_LatLng_Lcom_google_android_gms_maps_model_LatLng_ = JNIEnv.GetStaticMethodID (class_ref, "distanceBetween", "(Lcom/google/android/gms/maps/model/LatLng;Lcom/google/android/gms/maps/model/LatLng;)F");
			// The array order follows the signature, so p0 fills slot 0 and p1 fills slot 1.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			float __ret = global::Android.Runtime.JNIEnv.CallStaticFloatMethod  (class_ref, __id_distanceBetween_Lcom_google_android_gms_maps_model_LatLng_Lcom_google_android_gms_maps_model_LatLng_, __args);
			return __ret;
		}

		static IntPtr __id_fromLocation_Landroid_location_Location_;
		[global::Android.Runtime.Register ("fromLocation", "(Landroid/location/Location;)Lcom/google/android/gms/maps/model/LatLng;", "")]
		public static unsafe global::Android.Gms.Maps.Model.LatLng FromLocation (global::Android.Locations.Location p0)
		{
			if (__id_fromLocation_Landroid_location_Location_ == IntPtr.Zero)
				__id_fromLocation_Landroid_location_Location_ = JNIEnv.GetStaticMethodID (class_ref, "fromLocation", "(Landroid/location/Location;)Lcom/google/android/gms/maps/model/LatLng;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// TransferLocalRef hands the returned local reference to the new wrapper, which then
			// owns it.
			global::Android.Gms.Maps.Model.LatLng __ret = global::Java.Lang.Object.GetObject<global::Android.Gms.Maps.Model.LatLng> (global::Android.Runtime.JNIEnv.CallStaticObjectMethod  (class_ref, __id_fromLocation_Landroid_location_Location_, __args), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

		/// <summary>
		/// Holds the resolved Java class handle that class_ref fills in.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass is given java_class_handle by ref, so the class is resolved on the
				// first read and the stored handle is reused afterward.
				return JNIEnv.FindClass ("com/androidmapsextensions/utils/LatLngUtils", ref java_class_handle);
			}
		}

		/// <summary>
		/// Reports this binding's Java class to the Java.Lang.Object base, with ThresholdType below
		/// naming the matching managed type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (LatLngUtils); }
		}

		/// <summary>
		/// Wraps an existing Java reference, and transfer states who owns that handle.
		/// </summary>
		internal LatLngUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
