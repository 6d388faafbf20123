/*
 * Wraps a Java info-window-close listener so managed code can invoke it, and supplies the callback
 * Java uses to reach a managed listener. The handle is checked against the static interface class
 * before wrapping. A global reference to its concrete class is kept for method lookup until
 * Dispose. OnInfoWindowClose passes one IMarker to Java, and the static native callback does the
 * same in reverse.
 */
using global::System;
using global::Android.Runtime;

namespace Com.Androidmapsextensions {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.OnInfoWindowCloseListener']"
	[Register ("com/androidmapsextensions/GoogleMap$OnInfoWindowCloseListener", DoNotGenerateAcw=true)]
	internal class IGoogleMapOnInfoWindowCloseListenerInvoker : global::Java.Lang.Object, IGoogleMapOnInfoWindowCloseListener {

		IntPtr class_ref;

		/// <summary>
		/// ThresholdClass and ThresholdType hand the base class this invoker's cached Java class
		/// and managed type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IGoogleMapOnInfoWindowCloseListenerInvoker); }
		}

		public static new IGoogleMapOnInfoWindowCloseListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IGoogleMapOnInfoWindowCloseListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// IsInstanceOf uses the class found once by FindClass in java_class_ref; a mismatch
			// throws InvalidCastException.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.androidmapsextensions.GoogleMap.OnInfoWindowCloseListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Checking for zero keeps a second Dispose from deleting an already freed global
			// reference.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IGoogleMapOnInfoWindowCloseListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The class must be fetched after the base constructor sets Handle; the local
			// reference is released once a global copy exists.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_onInfoWindowClose_Lcom_androidmapsextensions_Marker_;
#pragma warning disable 0169
		static Delegate GetOnInfoWindowClose_Lcom_androidmapsextensions_Marker_Handler ()
		{
			// On the first request this builds the delegate around the native callback; later
			// requests reuse the cached one.
			if (cb_onInfoWindowClose_Lcom_androidmapsextensions_Marker_ == null)
				cb_onInfoWindowClose_Lcom_androidmapsextensions_Marker_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnInfoWindowClose_Lcom_androidmapsextensions_Marker_);
			return cb_onInfoWindowClose_Lcom_androidmapsextensions_Marker_;
		}

		static void n_OnInfoWindowClose_Lcom_androidmapsextensions_Marker_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Androidmapsextensions.IGoogleMapOnInfoWindowCloseListener __this = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IGoogleMapOnInfoWindowCloseListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Androidmapsextensions.IMarker p0 = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IMarker> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnInfoWindowClose (p0);
		}
#pragma warning restore 0169

		IntPtr id_onInfoWindowClose_Lcom_androidmapsextensions_Marker_;
		public unsafe void OnInfoWindowClose (global::Com.Androidmapsextensions.IMarker p0)
		{
			// A zero method ID means this instance has not resolved onInfoWindowClose yet; after
			// the lookup the ID is reused.
			if (id_onInfoWindowClose_Lcom_androidmapsextensions_Marker_ == IntPtr.Zero)
				id_onInfoWindowClose_Lcom_androidmapsextensions_Marker_ = JNIEnv.GetMethodID (class_ref, "onInfoWindowClose", "(Lcom/androidmapsextensions/Marker;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_onInfoWindowClose_Lcom_androidmapsextensions_Marker_, __args);
		}

		static readonly IntPtr java_class_ref = JNIEnv.FindClass ("com/androidmapsextensions/GoogleMap$OnInfoWindowCloseListener");
	}
}
