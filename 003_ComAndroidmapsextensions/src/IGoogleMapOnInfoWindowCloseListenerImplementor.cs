/*
 * Forwards Java info-window-close callbacks to a managed EventHandler, passing the sender given at
 * construction and a fresh GoogleMapOnInfoWindowCloseEventArgs wrapping the IMarker each time.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {

	[global::Android.Runtime.Register ("mono/com/androidmapsextensions/GoogleMap_OnInfoWindowCloseListenerImplementor")]
	internal sealed class IGoogleMapOnInfoWindowCloseListenerImplementor : global::Java.Lang.Object, IGoogleMapOnInfoWindowCloseListener {

		object sender;

		public IGoogleMapOnInfoWindowCloseListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/androidmapsextensions/GoogleMap_OnInfoWindowCloseListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			// Completes the Java construction begun by StartCreateInstance in the base call; the
			// sender is stored only after the peer exists.
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<GoogleMapOnInfoWindowCloseEventArgs> Handler;

		public void OnInfoWindowClose (global::Com.Androidmapsextensions.IMarker p0)
		{
			EventHandler<GoogleMapOnInfoWindowCloseEventArgs> handler = this.Handler;
			if (handler != null)
				handler (this.sender, new GoogleMapOnInfoWindowCloseEventArgs (p0));
		}

		internal static bool __IsEmpty (IGoogleMapOnInfoWindowCloseListenerImplementor value)
		{
			// True when no delegate is attached; a null value throws NullReferenceException.
			return value.Handler == null;
		}
	}
}
