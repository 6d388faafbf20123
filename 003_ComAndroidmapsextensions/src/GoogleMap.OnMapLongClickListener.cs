/*
 * Binds GoogleMap$OnMapLongClickListener to a managed interface that extends the Play services
 * IOnMapLongClickListener, so implementers satisfy both.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$OnMapLongClickListener", "", "Com.Androidmapsextensions.IGoogleMapOnMapLongClickListenerInvoker")]
	public interface IGoogleMapOnMapLongClickListener : global::Android.Gms.Maps.GoogleMap.IOnMapLongClickListener, IJavaObject, IDisposable {

		/// <summary>
		/// JNI signature: one LatLng from the Play services model package, void return.
		/// </summary>
		[Register("onMapLongClick", "(Lcom/google/android/gms/maps/model/LatLng;)V", "GetOnMapLongClick_Lcom_google_android_gms_maps_model_LatLng_Handler:Com.Androidmapsextensions.IGoogleMapOnMapLongClickListenerInvoker, GoogleMapsExtensions")]
		void OnMapLongClick (global::Android.Gms.Maps.Model.LatLng p0);

	}
}
