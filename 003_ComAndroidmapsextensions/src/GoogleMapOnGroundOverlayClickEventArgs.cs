/*
 * Event data that stores the IGroundOverlay passed to its constructor in a private field and hands
 * it back read-only through P0.
 */
using System;
using Java.Interop;
namespace Com.Androidmapsextensions {

	public class GoogleMapOnGroundOverlayClickEventArgs : global::System.EventArgs {

		public GoogleMapOnGroundOverlayClickEventArgs (global::Com.Androidmapsextensions.IGroundOverlay p0)
		{
			this.p0 = p0;
		}

		global::Com.Androidmapsextensions.IGroundOverlay p0;
		public global::Com.Androidmapsextensions.IGroundOverlay P0 {
			get { return p0; }
		}
	}
}
