/*
 * Maps the Java interface GoogleMap$OnInfoWindowClickListener onto a managed interface whose one
 * callback receives this library's Marker and returns nothing.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$OnInfoWindowClickListener", "", "Com.Androidmapsextensions.IGoogleMapOnInfoWindowClickListenerInvoker")]
	public interface IGoogleMapOnInfoWindowClickListener : IJavaObject, IDisposable {

		/// <summary>
		/// Handler getter and invoker type that route the Java call here.
		/// </summary>
		[Register ("onInfoWindowClick", "(Lcom/androidmapsextensions/Marker;)V", "GetOnInfoWindowClick_Lcom_androidmapsextensions_Marker_Handler:Com.Androidmapsextensions.IGoogleMapOnInfoWindowClickListenerInvoker, GoogleMapsExtensions")]
		void OnInfoWindowClick (IMarker p0);

	}
}
