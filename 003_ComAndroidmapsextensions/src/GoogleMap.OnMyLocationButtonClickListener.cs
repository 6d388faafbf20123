/*
 * Binds GoogleMap$OnMyLocationButtonClickListener to a managed interface that extends the Play
 * services IOnMyLocationButtonClickListener.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$OnMyLocationButtonClickListener", "", "Com.Androidmapsextensions.IGoogleMapOnMyLocationButtonClickListenerInvoker")]
	public interface IGoogleMapOnMyLocationButtonClickListener : global::Android.Gms.Maps.GoogleMap.IOnMyLocationButtonClickListener, IJavaObject, IDisposable {

		/// <summary>
		/// Declared new to hide the inherited member and give it this library's Register mapping;
		/// the ()Z signature returns a boolean.
		/// </summary>
		[Register("onMyLocationButtonClick", "()Z", "GetOnMyLocationButtonClickHandler:Com.Androidmapsextensions.IGoogleMapOnMyLocationButtonClickListenerInvoker, GoogleMapsExtensions")]
		new bool OnMyLocationButtonClick ();

	}
}
