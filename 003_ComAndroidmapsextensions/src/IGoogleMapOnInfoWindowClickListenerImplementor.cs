/*
 * Bridges a Java info-window click listener to a .NET event: the constructor creates the paired
 * Java object, and each Java call to OnInfoWindowClick raises Handler with the stored sender and
 * the clicked marker.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions
{
    [global::Android.Runtime.RegisterAttribute ("mono/com/androidmapsextensions/GoogleMap_OnInfoWindowClickListenerImplementor")]
    internal sealed class IGoogleMapOnInfoWindowClickListenerImplementor : global::Java.Lang.Object, global::Com.Androidmapsextensions.IGoogleMapOnInfoWindowClickListener {
        private object sender;
        public EventHandler<GoogleMapOnInfoWindowClickEventArgs> Handler;

        public IGoogleMapOnInfoWindowClickListenerImplementor (object sender)
            : base (
                global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/androidmapsextensions/GoogleMap_OnInfoWindowClickListenerImplementor", "()V"),
                JniHandleOwnership.TransferLocalRef)
        {
            // Completes the creation begun by StartCreateInstance, running the parameterless "()V"
            // constructor on the handle the base now owns.
            global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) (this)).Handle, "()V");
            this.sender = sender;
        }

        public void OnInfoWindowClick (global::Com.Androidmapsextensions.IMarker p0)
        {
            // Copying to a local keeps a concurrent unsubscribe from nulling Handler between the
            // check and the call.
            EventHandler<GoogleMapOnInfoWindowClickEventArgs> __h = Handler;
            if (__h != null)
                __h(sender, new GoogleMapOnInfoWindowClickEventArgs (p0));
        }
        /// <summary>
        /// True once no subscribers remain.
        /// </summary>
        internal static bool __IsEmpty (IGoogleMapOnInfoWindowClickListenerImplementor value)
        {
            return value.Handler == null;
        }
    }
}
