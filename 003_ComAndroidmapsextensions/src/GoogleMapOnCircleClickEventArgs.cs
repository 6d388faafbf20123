/*
 * Holds the ICircle given to the constructor and returns it unchanged from P0; nothing can replace
 * it after construction.
 */
using System;
using Java.Interop;
namespace Com.Androidmapsextensions {

	public class GoogleMapOnCircleClickEventArgs : global::System.EventArgs {

		public GoogleMapOnCircleClickEventArgs (global::Com.Androidmapsextensions.ICircle p0)
		{
			this.p0 = p0;
		}

		global::Com.Androidmapsextensions.ICircle p0;
		public global::Com.Androidmapsextensions.ICircle P0 {
			get { return p0; }
		}
	}
}
