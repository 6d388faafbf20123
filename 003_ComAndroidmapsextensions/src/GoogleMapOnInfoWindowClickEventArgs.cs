/*
 * Event data for one IMarker: the constructor stores it and P0 returns that same reference, with
 * no setter.
 */
using System;
using Java.Interop;
namespace Com.Androidmapsextensions {

	public class GoogleMapOnInfoWindowClickEventArgs : global::System.EventArgs {

		public GoogleMapOnInfoWindowClickEventArgs (global::Com.Androidmapsextensions.IMarker p0)
		{
			this.p0 = p0;
		}

		global::Com.Androidmapsextensions.IMarker p0;
		public global::Com.Androidmapsextensions.IMarker P0 {
			get { return p0; }
		}
	}
}
