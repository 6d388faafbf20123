/*
 * Lets managed code invoke a Java info-window-long-click listener and lets Java reach a managed
 * one. The constructor validates the handle against the static interface class, then pins the
 * object's concrete class with a global reference. OnInfoWindowLongClick caches its method ID from
 * that class and calls the Java method with one marker argument. The static callback maps raw
 * handles back to managed objects, and Dispose frees the class reference.
 */
using global::System;
using global::Android.Runtime;

namespace Com.Androidmapsextensions {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.OnInfoWindowLongClickListener']"
	[Register ("com/androidmapsextensions/GoogleMap$OnInfoWindowLongClickListener", DoNotGenerateAcw=true)]
	internal class IGoogleMapOnInfoWindowLongClickListenerInvoker : global::Java.Lang.Object, IGoogleMapOnInfoWindowLongClickListener {

		/// <summary>
		/// Concrete class of the wrapped object, held as a global reference so it survives beyond
		/// the constructor's JNI frame.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IGoogleMapOnInfoWindowLongClickListenerInvoker); }
		}

		public static new IGoogleMapOnInfoWindowLongClickListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			// Returns the managed wrapper for handle as the listener interface, with transfer
			// deciding who owns the reference.
			return global::Java.Lang.Object.GetObject<IGoogleMapOnInfoWindowLongClickListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Rejects handles whose object does not implement the listener class, naming its
			// actual class in the exception.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.androidmapsextensions.GoogleMap.OnInfoWindowLongClickListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			// Resetting to zero lets Dispose run more than once without deleting this reference
			// again.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IGoogleMapOnInfoWindowLongClickListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The class lookup follows the base constructor because only then is Handle set; the
			// temporary local reference is deleted right after promotion.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_onInfoWindowLongClick_Lcom_androidmapsextensions_Marker_;
#pragma warning disable 0169
		static Delegate GetOnInfoWindowLongClick_Lcom_androidmapsextensions_Marker_Handler ()
		{
			if (cb_onInfoWindowLongClick_Lcom_androidmapsextensions_Marker_ == null)
				cb_onInfoWindowLongClick_Lcom_androidmapsextensions_Marker_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnInfoWindowLongClick_Lcom_androidmapsextensions_Marker_);
			return cb_onInfoWindowLongClick_Lcom_androidmapsextensions_Marker_;
		}

		static void n_OnInfoWindowLongClick_Lcom_androidmapsextensions_Marker_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Resolves the target listener and the IMarker without taking ownership of either JNI
			// reference, then forwards the call.
			global::Com.Androidmapsextensions.IGoogleMapOnInfoWindowLongClickListener __this = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IGoogleMapOnInfoWindowLongClickListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Androidmapsextensions.IMarker p0 = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IMarker> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnInfoWindowLongClick (p0);
		}
#pragma warning restore 0169

		IntPtr id_onInfoWindowLongClick_Lcom_androidmapsextensions_Marker_;
		public unsafe void OnInfoWindowLongClick (global::Com.Androidmapsextensions.IMarker p0)
		{
			if (id_onInfoWindowLongClick_Lcom_androidmapsextensions_Marker_ == IntPtr.Zero)
				id_onInfoWindowLongClick_Lcom_androidmapsextensions_Marker_ = JNIEnv.GetMethodID (class_ref, "onInfoWindowLongClick", "(Lcom/androidmapsextensions/Marker;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_onInfoWindowLongClick_Lcom_androidmapsextensions_Marker_, __args);
		}

		static readonly IntPtr java_class_ref = JNIEnv.FindClass ("com/androidmapsextensions/GoogleMap$OnInfoWindowLongClickListener");
	}
}
