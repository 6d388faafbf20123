/*
 * Maps the Java interface com/androidmapsextensions/OnMapReadyCallback onto a managed interface
 * whose one callback receives this library's GoogleMap as IGoogleMap.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/OnMapReadyCallback", "", "Com.Androidmapsextensions.IOnMapReadyCallbackInvoker")]
	public interface IOnMapReadyCallback : IJavaObject, IDisposable {

		[Register("onMapReady", "(Lcom/androidmapsextensions/GoogleMap;)V", "GetOnMapReady_Lcom_androidmapsextensions_GoogleMap_Handler:Com.Androidmapsextensions.IOnMapReadyCallbackInvoker, GoogleMapsExtensions")]
		void OnMapReady (IGoogleMap p0);

	}
}
