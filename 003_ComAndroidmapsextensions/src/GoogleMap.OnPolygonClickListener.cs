/*
 * Maps GoogleMap$OnPolygonClickListener onto a managed interface whose only callback takes this
 * library's Polygon and returns void.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$OnPolygonClickListener", "", "Com.Androidmapsextensions.IGoogleMapOnPolygonClickListenerInvoker")]
	public interface IGoogleMapOnPolygonClickListener : IJavaObject, IDisposable {

		/// <summary>
		/// The Polygon arrives typed as the IPolygon binding.
		/// </summary>
		[Register("onPolygonClick", "(Lcom/androidmapsextensions/Polygon;)V", "GetOnPolygonClick_Lcom_androidmapsextensions_Polygon_Handler:Com.Androidmapsextensions.IGoogleMapOnPolygonClickListenerInvoker, GoogleMapsExtensions")]
		void OnPolygonClick (IPolygon p0);

	}
}
