/*
 * Bridges a Java info-window-click listener object and managed code over JNI in both directions.
 * Managed callers go through OnInfoWindowClick. It needs the class reference that the constructor
 * stored after Validate accepted the handle, and Dispose later deletes that reference. Java
 * callers arrive at the static native callback, which the cached delegate wraps; it resolves the
 * listener and the IMarker from raw handles before forwarding.
 */
using global::System;
using global::Android.Runtime;

namespace Com.Androidmapsextensions {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.OnInfoWindowClickListener']"
	[Register ("com/androidmapsextensions/GoogleMap$OnInfoWindowClickListener", DoNotGenerateAcw=true)]
	internal class IGoogleMapOnInfoWindowClickListenerInvoker : global::Java.Lang.Object, IGoogleMapOnInfoWindowClickListener {

		/// <summary>
		/// Per-instance global reference to the object's class, reset to zero by Dispose.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IGoogleMapOnInfoWindowClickListenerInvoker); }
		}

		public static new IGoogleMapOnInfoWindowClickListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			// Hides the base GetObject so it returns the interface type directly.
			return global::Java.Lang.Object.GetObject<IGoogleMapOnInfoWindowClickListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Validate runs as the argument to the base constructor, so a wrong handle never
			// reaches it.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.androidmapsextensions.GoogleMap.OnInfoWindowClickListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Deletes only a reference this instance created; the zero check guards against
			// repeated Dispose calls.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IGoogleMapOnInfoWindowClickListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Handle is read here because the base constructor has just set it from the validated
			// handle.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_onInfoWindowClick_Lcom_androidmapsextensions_Marker_;
#pragma warning disable 0169
		static Delegate GetOnInfoWindowClick_Lcom_androidmapsextensions_Marker_Handler ()
		{
			if (cb_onInfoWindowClick_Lcom_androidmapsextensions_Marker_ == null)
				cb_onInfoWindowClick_Lcom_androidmapsextensions_Marker_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnInfoWindowClick_Lcom_androidmapsextensions_Marker_);
			return cb_onInfoWindowClick_Lcom_androidmapsextensions_Marker_;
		}

		static void n_OnInfoWindowClick_Lcom_androidmapsextensions_Marker_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Both wrappers are resolved with DoNotTransfer, as Java still owns these references
			// for the duration of the call.
			global::Com.Androidmapsextensions.IGoogleMapOnInfoWindowClickListener __this = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IGoogleMapOnInfoWindowClickListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Androidmapsextensions.IMarker p0 = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IMarker> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnInfoWindowClick (p0);
		}
#pragma warning restore 0169

		IntPtr id_onInfoWindowClick_Lcom_androidmapsextensions_Marker_;
		public unsafe void OnInfoWindowClick (global::Com.Androidmapsextensions.IMarker p0)
		{
			// Resolves the Java method ID once per instance and reuses it for later calls.
			if (id_onInfoWindowClick_Lcom_androidmapsextensions_Marker_ == IntPtr.Zero)
				id_onInfoWindowClick_Lcom_androidmapsextensions_Marker_ = JNIEnv.GetMethodID (class_ref, "onInfoWindowClick", "(Lcom/androidmapsextensions/Marker;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_onInfoWindowClick_Lcom_androidmapsextensions_Marker_, __args);
		}

		static readonly IntPtr java_class_ref = JNIEnv.FindClass ("com/androidmapsextensions/GoogleMap$OnInfoWindowClickListener");
	}
}
