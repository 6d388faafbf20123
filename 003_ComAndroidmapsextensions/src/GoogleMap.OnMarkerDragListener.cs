/*
 * Maps GoogleMap$OnMarkerDragListener onto a managed interface with three Marker-taking void
 * callbacks; an implementer must supply all three, even if it only needs one.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$OnMarkerDragListener", "", "Com.Androidmapsextensions.IGoogleMapOnMarkerDragListenerInvoker")]
	public interface IGoogleMapOnMarkerDragListener : IJavaObject, IDisposable {

		/// <summary>
		/// Each of the three methods carries its own Java name and handler getter on the shared
		/// invoker type.
		/// </summary>
		[Register("onMarkerDrag", "(Lcom/androidmapsextensions/Marker;)V", "GetOnMarkerDrag_Lcom_androidmapsextensions_Marker_Handler:Com.Androidmapsextensions.IGoogleMapOnMarkerDragListenerInvoker, GoogleMapsExtensions")]
		void OnMarkerDrag (IMarker p0);

		/// <summary>
		/// All three share the signature (Marker)V and differ only in Java name.
		/// </summary>
		[Register("onMarkerDragEnd", "(Lcom/androidmapsextensions/Marker;)V", "GetOnMarkerDragEnd_Lcom_androidmapsextensions_Marker_Handler:Com.Androidmapsextensions.IGoogleMapOnMarkerDragListenerInvoker, GoogleMapsExtensions")]
		void OnMarkerDragEnd (IMarker p0);

		[Register("onMarkerDragStart", "(Lcom/androidmapsextensions/Marker;)V", "GetOnMarkerDragStart_Lcom_androidmapsextensions_Marker_Handler:Com.Androidmapsextensions.IGoogleMapOnMarkerDragListenerInvoker, GoogleMapsExtensions")]
		void OnMarkerDragStart (IMarker p0);

	}
}
