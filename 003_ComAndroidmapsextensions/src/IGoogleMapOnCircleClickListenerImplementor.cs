/*
 * Java-visible object that turns circle-click callbacks into a .NET event. The constructor creates
 * the Java instance in two steps and records the sender. OnCircleClick raises Handler with that
 * sender and new event data, and __IsEmpty reports when no handler is attached.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {

	[global::Android.Runtime.Register ("mono/com/androidmapsextensions/GoogleMap_OnCircleClickListenerImplementor")]
	internal sealed class IGoogleMapOnCircleClickListenerImplementor : global::Java.Lang.Object, IGoogleMapOnCircleClickListener {

		object sender;

		public IGoogleMapOnCircleClickListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/androidmapsextensions/GoogleMap_OnCircleClickListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<GoogleMapOnCircleClickEventArgs> Handler;

		public void OnCircleClick (global::Com.Androidmapsextensions.ICircle p0)
		{
			// Copying Handler first means a handler removed after the check cannot cause a null
			// call.
			EventHandler<GoogleMapOnCircleClickEventArgs> handler = this.Handler;
			if (handler != null)
				handler (this.sender, new GoogleMapOnCircleClickEventArgs (p0));
		}

		internal static bool __IsEmpty (IGoogleMapOnCircleClickListenerImplementor value)
		{
			return value.Handler == null;
		}
	}
}
