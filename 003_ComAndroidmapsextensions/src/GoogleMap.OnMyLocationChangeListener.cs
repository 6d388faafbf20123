/*
 * Binds GoogleMap$OnMyLocationChangeListener to a managed interface that extends the Play services
 * IOnMyLocationChangeListener, so one implementer satisfies both.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$OnMyLocationChangeListener", "", "Com.Androidmapsextensions.IGoogleMapOnMyLocationChangeListenerInvoker")]
	public interface IGoogleMapOnMyLocationChangeListener : global::Android.Gms.Maps.GoogleMap.IOnMyLocationChangeListener, IJavaObject, IDisposable {

		/// <summary>
		/// Receives an Android Location, the platform type named in the signature, and returns
		/// nothing.
		/// </summary>
		[Register("onMyLocationChange", "(Landroid/location/Location;)V", "GetOnMyLocationChange_Landroid_location_Location_Handler:Com.Androidmapsextensions.IGoogleMapOnMyLocationChangeListenerInvoker, GoogleMapsExtensions")]
		void OnMyLocationChange (global::Android.Locations.Location p0);

	}
}
