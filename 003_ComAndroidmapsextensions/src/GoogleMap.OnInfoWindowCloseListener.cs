/*
 * Maps the Java interface GoogleMap$OnInfoWindowCloseListener onto a managed interface; its single
 * callback gets a Marker and returns void.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$OnInfoWindowCloseListener", "", "Com.Androidmapsextensions.IGoogleMapOnInfoWindowCloseListenerInvoker")]
	public interface IGoogleMapOnInfoWindowCloseListener : IJavaObject, IDisposable {

		/// <summary>
		/// The Java Marker arrives typed as IMarker, its managed binding.
		/// </summary>
		[Register("onInfoWindowClose", "(Lcom/androidmapsextensions/Marker;)V", "GetOnInfoWindowClose_Lcom_androidmapsextensions_Marker_Handler:Com.Androidmapsextensions.IGoogleMapOnInfoWindowCloseListenerInvoker, GoogleMapsExtensions")]
		void OnInfoWindowClose (IMarker p0);

	}
}
