using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	/// <summary>
	/// Binds the Java class com/androidmapsextensions/MarkerOptions: the settings an extended-map marker
	/// is added with. Position, title and snippet are set on the Play services options it holds (Real);
	/// the setters here return the options so that calls chain.
	/// </summary>
	[Register ("com/androidmapsextensions/MarkerOptions", DoNotGenerateAcw=true)]
	public class MarkerOptions : Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref => JNIEnv.FindClass ("com/androidmapsextensions/MarkerOptions", ref java_class_handle);

		protected override IntPtr ThresholdClass => class_ref;

		protected override Type ThresholdType => typeof (MarkerOptions);

		protected MarkerOptions (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;

		[Register (".ctor", "()V", "")]
		public MarkerOptions () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// A managed subclass is created through its own Java type, so that Java reaches its
			// overrides.
			if (GetType () != typeof (MarkerOptions)) {
				SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V"), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		static IntPtr id_getReal;
		/// <summary>
		/// The Play services options behind these options; changing it changes what addMarker uses.
		/// </summary>
		public unsafe global::Android.Gms.Maps.Model.MarkerOptions Real {
			[Register ("getReal", "()Lcom/google/android/gms/maps/model/MarkerOptions;", "")]
			get {
				if (id_getReal == IntPtr.Zero)
					id_getReal = JNIEnv.GetMethodID (class_ref, "getReal", "()Lcom/google/android/gms/maps/model/MarkerOptions;");
				return Java.Lang.Object.GetObject<global::Android.Gms.Maps.Model.MarkerOptions> (JNIEnv.CallObjectMethod (Handle, id_getReal), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_icon_Lcom_google_android_gms_maps_model_BitmapDescriptor_;
		/// <summary>
		/// Named with Invoke because the Java method is called icon.
		/// </summary>
		[Register ("icon", "(Lcom/google/android/gms/maps/model/BitmapDescriptor;)Lcom/androidmapsextensions/MarkerOptions;", "")]
		public unsafe MarkerOptions InvokeIcon (global::Android.Gms.Maps.Model.BitmapDescriptor p0)
		{
			if (id_icon_Lcom_google_android_gms_maps_model_BitmapDescriptor_ == IntPtr.Zero)
				id_icon_Lcom_google_android_gms_maps_model_BitmapDescriptor_ = JNIEnv.GetMethodID (class_ref, "icon", "(Lcom/google/android/gms/maps/model/BitmapDescriptor;)Lcom/androidmapsextensions/MarkerOptions;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return Java.Lang.Object.GetObject<MarkerOptions> (JNIEnv.CallObjectMethod (Handle, id_icon_Lcom_google_android_gms_maps_model_BitmapDescriptor_, __args), JniHandleOwnership.TransferLocalRef);
		}
	}
}
