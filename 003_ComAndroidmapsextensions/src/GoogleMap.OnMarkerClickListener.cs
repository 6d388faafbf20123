/*
 * Maps GoogleMap$OnMarkerClickListener onto a managed interface whose one callback receives a
 * Marker and hands a boolean back.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$OnMarkerClickListener", "", "Com.Androidmapsextensions.IGoogleMapOnMarkerClickListenerInvoker")]
	public interface IGoogleMapOnMarkerClickListener : IJavaObject, IDisposable {

		/// <summary>
		/// The Z in the JNI signature is the boolean result.
		/// </summary>
		[Register ("onMarkerClick", "(Lcom/androidmapsextensions/Marker;)Z", "GetOnMarkerClick_Lcom_androidmapsextensions_Marker_Handler:Com.Androidmapsextensions.IGoogleMapOnMarkerClickListenerInvoker, GoogleMapsExtensions")]
		bool OnMarkerClick (IMarker p0);

	}
}
