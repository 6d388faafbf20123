/*
 * Calls into a Java ground-overlay-click listener from managed code and routes calls from Java
 * back to a managed one. Validate checks every incoming handle against the static java_class_ref,
 * which FindClass sets when the type initializes. The constructor then stores a global reference
 * to the handle's own class. OnGroundOverlayClick resolves its method ID from that class on first
 * use and invokes the Java method with one argument. The static native callback resolves both
 * handles to managed objects and forwards the call.
 */
using global::System;
using global::Android.Runtime;

namespace Com.Androidmapsextensions {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.OnGroundOverlayClickListener']"
	[Register ("com/androidmapsextensions/GoogleMap$OnGroundOverlayClickListener", DoNotGenerateAcw=true)]
	internal class IGoogleMapOnGroundOverlayClickListenerInvoker : global::Java.Lang.Object, IGoogleMapOnGroundOverlayClickListener {

		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IGoogleMapOnGroundOverlayClickListenerInvoker); }
		}

		public static new IGoogleMapOnGroundOverlayClickListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IGoogleMapOnGroundOverlayClickListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// The InvalidCastException reports the handle's real class name alongside the expected
			// interface name.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.androidmapsextensions.GoogleMap.OnGroundOverlayClickListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Only a nonzero class_ref is deleted, and it is deleted before base.Dispose runs.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IGoogleMapOnGroundOverlayClickListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields the object's concrete class, not the interface, and method IDs
			// are later looked up against it.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is freed immediately because the global copy now keeps the class
			// alive.
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_onGroundOverlayClick_Lcom_androidmapsextensions_GroundOverlay_;
#pragma warning disable 0169
		static Delegate GetOnGroundOverlayClick_Lcom_androidmapsextensions_GroundOverlay_Handler ()
		{
			// Creates the wrapped delegate once; later calls return the cached static instance.
			if (cb_onGroundOverlayClick_Lcom_androidmapsextensions_GroundOverlay_ == null)
				cb_onGroundOverlayClick_Lcom_androidmapsextensions_GroundOverlay_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnGroundOverlayClick_Lcom_androidmapsextensions_GroundOverlay_);
			return cb_onGroundOverlayClick_Lcom_androidmapsextensions_GroundOverlay_;
		}

		static void n_OnGroundOverlayClick_Lcom_androidmapsextensions_GroundOverlay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Androidmapsextensions.IGoogleMapOnGroundOverlayClickListener __this = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IGoogleMapOnGroundOverlayClickListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Androidmapsextensions.IGroundOverlay p0 = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IGroundOverlay> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnGroundOverlayClick (p0);
		}
#pragma warning restore 0169

		IntPtr id_onGroundOverlayClick_Lcom_androidmapsextensions_GroundOverlay_;
		public unsafe void OnGroundOverlayClick (global::Com.Androidmapsextensions.IGroundOverlay p0)
		{
			if (id_onGroundOverlayClick_Lcom_androidmapsextensions_GroundOverlay_ == IntPtr.Zero)
				id_onGroundOverlayClick_Lcom_androidmapsextensions_GroundOverlay_ = JNIEnv.GetMethodID (class_ref, "onGroundOverlayClick", "(Lcom/androidmapsextensions/GroundOverlay;)V");
			// A one-slot stack buffer holds the single argument; JValue wraps p0 as a Java object
			// reference for the call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_onGroundOverlayClick_Lcom_androidmapsextensions_GroundOverlay_, __args);
		}

		static readonly IntPtr java_class_ref = JNIEnv.FindClass ("com/androidmapsextensions/GoogleMap$OnGroundOverlayClickListener");
	}
}
