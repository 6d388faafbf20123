/*
 * Wraps a Java object that implements the circle-click listener so managed code can call it
 * through JNI. Construction validates the handle and then keeps a global reference to the object's
 * runtime class. OnCircleClick uses that class to look up and cache its method ID, and Dispose
 * releases it. The static callback works in the other direction, turning raw JNI handles into
 * managed objects and forwarding to their OnCircleClick.
 */
using global::System;
using global::Android.Runtime;

namespace Com.Androidmapsextensions {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.OnCircleClickListener']"
	[Register ("com/androidmapsextensions/GoogleMap$OnCircleClickListener", DoNotGenerateAcw=true)]
	internal class IGoogleMapOnCircleClickListenerInvoker : global::Java.Lang.Object, IGoogleMapOnCircleClickListener {

		/// <summary>
		/// Global reference to the wrapped object's class, valid until Dispose deletes it.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IGoogleMapOnCircleClickListenerInvoker); }
		}

		public static new IGoogleMapOnCircleClickListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IGoogleMapOnCircleClickListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Throws, naming the object's real Java class, when the handle is not an instance of
			// the listener class.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.androidmapsextensions.GoogleMap.OnCircleClickListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			// Zeroing makes a second Dispose skip the delete rather than free the same global
			// reference twice.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IGoogleMapOnCircleClickListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Handle exists only after the base constructor has run; the local class reference is
			// promoted to a global one, then deleted so it does not linger.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_onCircleClick_Lcom_androidmapsextensions_Circle_;
#pragma warning disable 0169
		static Delegate GetOnCircleClick_Lcom_androidmapsextensions_Circle_Handler ()
		{
			if (cb_onCircleClick_Lcom_androidmapsextensions_Circle_ == null)
				cb_onCircleClick_Lcom_androidmapsextensions_Circle_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnCircleClick_Lcom_androidmapsextensions_Circle_);
			return cb_onCircleClick_Lcom_androidmapsextensions_Circle_;
		}

		static void n_OnCircleClick_Lcom_androidmapsextensions_Circle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer: the JNI references belong to the caller, so neither wrapper takes
			// ownership of them.
			global::Com.Androidmapsextensions.IGoogleMapOnCircleClickListener __this = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IGoogleMapOnCircleClickListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Androidmapsextensions.ICircle p0 = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.ICircle> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnCircleClick (p0);
		}
#pragma warning restore 0169

		IntPtr id_onCircleClick_Lcom_androidmapsextensions_Circle_;
		public unsafe void OnCircleClick (global::Com.Androidmapsextensions.ICircle p0)
		{
			// The method ID is looked up on the first call only; IntPtr.Zero means it is not yet
			// resolved.
			if (id_onCircleClick_Lcom_androidmapsextensions_Circle_ == IntPtr.Zero)
				id_onCircleClick_Lcom_androidmapsextensions_Circle_ = JNIEnv.GetMethodID (class_ref, "onCircleClick", "(Lcom/androidmapsextensions/Circle;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_onCircleClick_Lcom_androidmapsextensions_Circle_, __args);
		}

		static readonly IntPtr java_class_ref = JNIEnv.FindClass ("com/androidmapsextensions/GoogleMap$OnCircleClickListener");
	}
}
