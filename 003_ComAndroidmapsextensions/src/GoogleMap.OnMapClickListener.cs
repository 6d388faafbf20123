/*
 * Binds GoogleMap$OnMapClickListener to a managed interface that also extends the Play services
 * IOnMapClickListener, so an implementer satisfies both listener types.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$OnMapClickListener", "", "Com.Androidmapsextensions.IGoogleMapOnMapClickListenerInvoker")]
	public interface IGoogleMapOnMapClickListener : global::Android.Gms.Maps.GoogleMap.IOnMapClickListener, IJavaObject, IDisposable {

		/// <summary>
		/// Receives a Play services LatLng, not a type from this library.
		/// </summary>
		[Register ("onMapClick", "(Lcom/google/android/gms/maps/model/LatLng;)V", "GetOnMapClick_Lcom_google_android_gms_maps_model_LatLng_Handler:Com.Androidmapsextensions.IGoogleMapOnMapClickListenerInvoker, GoogleMapsExtensions")]
		void OnMapClick (global::Android.Gms.Maps.Model.LatLng p0);

	}
}
