/*
 * Carries one IMarker as event data; the constructor keeps its argument as given, null included,
 * and P0 only reads it back.
 */
using System;
using Java.Interop;
namespace Com.Androidmapsextensions {

	public class GoogleMapOnInfoWindowCloseEventArgs : global::System.EventArgs {

		public GoogleMapOnInfoWindowCloseEventArgs (global::Com.Androidmapsextensions.IMarker p0)
		{
			this.p0 = p0;
		}

		global::Com.Androidmapsextensions.IMarker p0;
		public global::Com.Androidmapsextensions.IMarker P0 {
			get { return p0; }
		}
	}
}
