/*
 * Maps the Java interface GoogleMap$OnGroundOverlayClickListener onto a managed interface, so a C#
 * class can implement its one callback and receive calls made from Java.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$OnGroundOverlayClickListener", "", "Com.Androidmapsextensions.IGoogleMapOnGroundOverlayClickListenerInvoker")]
	public interface IGoogleMapOnGroundOverlayClickListener : IJavaObject, IDisposable {

		/// <summary>
		/// JNI signature: one GroundOverlay argument, void return.
		/// </summary>
		[Register("onGroundOverlayClick", "(Lcom/androidmapsextensions/GroundOverlay;)V", "GetOnGroundOverlayClick_Lcom_androidmapsextensions_GroundOverlay_Handler:Com.Androidmapsextensions.IGoogleMapOnGroundOverlayClickListenerInvoker, GoogleMapsExtensions")]
		void OnGroundOverlayClick (IGroundOverlay p0);

	}
}
