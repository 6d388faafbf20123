/*
 * Java-side object that converts info-window long-click callbacks into a .NET event. Handler is a
 * public delegate field, so callers combine or remove delegates on it directly.
 * OnInfoWindowLongClick snapshots Handler and raises it with the stored sender, while __IsEmpty
 * tells whether any delegate remains.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {

	[global::Android.Runtime.Register ("mono/com/androidmapsextensions/GoogleMap_OnInfoWindowLongClickListenerImplementor")]
	internal sealed class IGoogleMapOnInfoWindowLongClickListenerImplementor : global::Java.Lang.Object, IGoogleMapOnInfoWindowLongClickListener {

		object sender;

		public IGoogleMapOnInfoWindowLongClickListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/androidmapsextensions/GoogleMap_OnInfoWindowLongClickListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			// This is the second half of two-step creation; the base call started the Java
			// instance with the no-argument constructor signature.
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<GoogleMapOnInfoWindowLongClickEventArgs> Handler;

		public void OnInfoWindowLongClick (global::Com.Androidmapsextensions.IMarker p0)
		{
			EventHandler<GoogleMapOnInfoWindowLongClickEventArgs> handler = this.Handler;
			if (handler != null)
				handler (this.sender, new GoogleMapOnInfoWindowLongClickEventArgs (p0));
		}

		internal static bool __IsEmpty (IGoogleMapOnInfoWindowLongClickListenerImplementor value)
		{
			return value.Handler == null;
		}
	}
}
