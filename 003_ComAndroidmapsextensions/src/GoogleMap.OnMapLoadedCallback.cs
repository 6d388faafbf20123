/*
 * Binds GoogleMap$OnMapLoadedCallback to a managed interface that extends the Play services
 * IOnMapLoadedCallback.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$OnMapLoadedCallback", "", "Com.Androidmapsextensions.IGoogleMapOnMapLoadedCallbackInvoker")]
	public interface IGoogleMapOnMapLoadedCallback : global::Android.Gms.Maps.GoogleMap.IOnMapLoadedCallback, IJavaObject, IDisposable {

		/// <summary>
		/// Declared new to hide the inherited OnMapLoaded, so this declaration carries its own
		/// Register mapping.
		/// </summary>
		[Register("onMapLoaded", "()V", "GetOnMapLoadedHandler:Com.Androidmapsextensions.IGoogleMapOnMapLoadedCallbackInvoker, GoogleMapsExtensions")]
		new void OnMapLoaded ();

	}
}
