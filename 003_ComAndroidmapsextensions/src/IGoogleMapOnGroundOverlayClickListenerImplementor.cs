/*
 * Java object whose ground-overlay callback raises a managed event. StartCreateInstance and
 * FinishCreateInstance build the Java peer through its no-argument constructor, and the sender
 * saved afterward is what every event reports.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {

	[global::Android.Runtime.Register ("mono/com/androidmapsextensions/GoogleMap_OnGroundOverlayClickListenerImplementor")]
	internal sealed class IGoogleMapOnGroundOverlayClickListenerImplementor : global::Java.Lang.Object, IGoogleMapOnGroundOverlayClickListener {

		object sender;

		public IGoogleMapOnGroundOverlayClickListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/androidmapsextensions/GoogleMap_OnGroundOverlayClickListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<GoogleMapOnGroundOverlayClickEventArgs> Handler;

		public void OnGroundOverlayClick (global::Com.Androidmapsextensions.IGroundOverlay p0)
		{
			EventHandler<GoogleMapOnGroundOverlayClickEventArgs> handler = this.Handler;
			// The local copy avoids a race where Handler turns null between the check and the
			// call; with no handler the callback does nothing.
			if (handler != null)
				handler (this.sender, new GoogleMapOnGroundOverlayClickEventArgs (p0));
		}

		internal static bool __IsEmpty (IGoogleMapOnGroundOverlayClickListenerImplementor value)
		{
			return value.Handler == null;
		}
	}
}
