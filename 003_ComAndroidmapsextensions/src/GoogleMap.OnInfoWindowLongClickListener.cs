/*
 * Maps GoogleMap$OnInfoWindowLongClickListener from Java onto a managed interface whose only
 * method takes a Marker and returns void.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$OnInfoWindowLongClickListener", "", "Com.Androidmapsextensions.IGoogleMapOnInfoWindowLongClickListenerInvoker")]
	public interface IGoogleMapOnInfoWindowLongClickListener : IJavaObject, IDisposable {

		/// <summary>
		/// Name and JNI signature must match the Java method exactly.
		/// </summary>
		[Register("onInfoWindowLongClick", "(Lcom/androidmapsextensions/Marker;)V", "GetOnInfoWindowLongClick_Lcom_androidmapsextensions_Marker_Handler:Com.Androidmapsextensions.IGoogleMapOnInfoWindowLongClickListenerInvoker, GoogleMapsExtensions")]
		void OnInfoWindowLongClick (IMarker p0);

	}
}
