/*
 * Maps GoogleMap$OnPolylineClickListener onto a managed interface whose only callback takes this
 * library's Polyline and returns void.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$OnPolylineClickListener", "", "Com.Androidmapsextensions.IGoogleMapOnPolylineClickListenerInvoker")]
	public interface IGoogleMapOnPolylineClickListener : IJavaObject, IDisposable {

		/// <summary>
		/// The Polyline arrives typed as the IPolyline binding.
		/// </summary>
		[Register("onPolylineClick", "(Lcom/androidmapsextensions/Polyline;)V", "GetOnPolylineClick_Lcom_androidmapsextensions_Polyline_Handler:Com.Androidmapsextensions.IGoogleMapOnPolylineClickListenerInvoker, GoogleMapsExtensions")]
		void OnPolylineClick (IPolyline p0);

	}
}
