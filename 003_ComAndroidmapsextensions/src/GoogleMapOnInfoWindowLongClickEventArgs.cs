/*
 * Event data holding one IMarker, set once by the constructor and exposed through get-only P0, so
 * handlers cannot swap it.
 */
using System;
using Java.Interop;
namespace Com.Androidmapsextensions {

	public class GoogleMapOnInfoWindowLongClickEventArgs : global::System.EventArgs {

		public GoogleMapOnInfoWindowLongClickEventArgs (global::Com.Androidmapsextensions.IMarker p0)
		{
			this.p0 = p0;
		}

		global::Com.Androidmapsextensions.IMarker p0;
		public global::Com.Androidmapsextensions.IMarker P0 {
			get { return p0; }
		}
	}
}
