/*
 * Wraps a Java object that implements the marker AnimationCallback interface so that managed code
 * can call its onCancel and onFinish through JNI. The constructor checks the handle against the
 * interface class and keeps a global reference to the object's concrete class. Method IDs are
 * looked up against that class on first call, and Dispose releases it. The static n_ methods
 * handle the reverse direction: they take raw JNI handles, find the managed callback for the Java
 * receiver, wrap the arguments and forward the call. The Get…Handler methods return a cached
 * delegate around each n_ method.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/Marker$AnimationCallback", DoNotGenerateAcw=true)]
	internal class IMarkerAnimationCallbackInvoker : global::Java.Lang.Object, IMarkerAnimationCallback {

		/// <summary>
		/// Global reference to the wrapped object's concrete Java class. The constructor sets it,
		/// method-ID lookups use it, and Dispose deletes it.
		/// </summary>
		IntPtr class_ref;

		public static new IMarkerAnimationCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IMarkerAnimationCallback> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base constructor argument, so a handle that is not an AnimationCallback
		/// throws InvalidCastException before the base class takes the handle.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.androidmapsextensions.Marker.AnimationCallback"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field after deleting it means a repeated Dispose skips the delete rather
			// than freeing the same global reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IMarkerAnimationCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame. It is promoted to a global reference for later calls, and the local one is
			// freed right away.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_onCancel_Lcom_androidmapsextensions_Marker_Lcom_androidmapsextensions_Marker_AnimationCallback_CancelReason_;
		/// <summary>
		/// Creates the wrapper delegate on first request and returns the same instance afterwards.
		/// </summary>
		static Delegate GetOnCancel_Lcom_androidmapsextensions_Marker_Lcom_androidmapsextensions_Marker_AnimationCallback_CancelReason_Handler ()
		{
			if (cb_onCancel_Lcom_androidmapsextensions_Marker_Lcom_androidmapsextensions_Marker_AnimationCallback_CancelReason_ == null)
				cb_onCancel_Lcom_androidmapsextensions_Marker_Lcom_androidmapsextensions_Marker_AnimationCallback_CancelReason_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnCancel_Lcom_androidmapsextensions_Marker_Lcom_androidmapsextensions_Marker_AnimationCallback_CancelReason_);
			return cb_onCancel_Lcom_androidmapsextensions_Marker_Lcom_androidmapsextensions_Marker_AnimationCallback_CancelReason_;
		}

		/// <summary>
		/// Entry point for calls from Java. DoNotTransfer is used because the JNI caller still owns
		/// the receiver and argument references passed in.
		/// </summary>
		static void n_OnCancel_Lcom_androidmapsextensions_Marker_Lcom_androidmapsextensions_Marker_AnimationCallback_CancelReason_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Androidmapsextensions.IMarkerAnimationCallback __this = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IMarkerAnimationCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Androidmapsextensions.IMarker p0 = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IMarker> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason p1 = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnCancel (p0, p1);
		}

		IntPtr id_onCancel_Lcom_androidmapsextensions_Marker_Lcom_androidmapsextensions_Marker_AnimationCallback_CancelReason_;
		public unsafe void OnCancel (global::Com.Androidmapsextensions.IMarker p0, global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason p1)
		{
			// The method ID is cached per instance; zero means it has not been looked up yet. The
			// signature string must match the Java method exactly (Marker, CancelReason, void
			// return), or the lookup fails.
			if (id_onCancel_Lcom_androidmapsextensions_Marker_Lcom_androidmapsextensions_Marker_AnimationCallback_CancelReason_ == IntPtr.Zero)
				id_onCancel_Lcom_androidmapsextensions_Marker_Lcom_androidmapsextensions_Marker_AnimationCallback_CancelReason_ = JNIEnv.GetMethodID (class_ref, "onCancel", "(Lcom/androidmapsextensions/Marker;Lcom/androidmapsextensions/Marker$AnimationCallback$CancelReason;)V");
			// The argument slots follow the signature order: the marker first, then the cancel
			// reason.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_onCancel_Lcom_androidmapsextensions_Marker_Lcom_androidmapsextensions_Marker_AnimationCallback_CancelReason_, __args);
		}

		static Delegate cb_onFinish_Lcom_androidmapsextensions_Marker_;
		static Delegate GetOnFinish_Lcom_androidmapsextensions_Marker_Handler ()
		{
			if (cb_onFinish_Lcom_androidmapsextensions_Marker_ == null)
				cb_onFinish_Lcom_androidmapsextensions_Marker_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>) n_OnFinish_Lcom_androidmapsextensions_Marker_);
			return cb_onFinish_Lcom_androidmapsextensions_Marker_;
		}

		/// <summary>
		/// Same forwarding as the cancel path, with only the marker as argument.
		/// </summary>
		static void n_OnFinish_Lcom_androidmapsextensions_Marker_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Androidmapsextensions.IMarkerAnimationCallback __this = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IMarkerAnimationCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Androidmapsextensions.IMarker p0 = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IMarker> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnFinish (p0);
		}

		IntPtr id_onFinish_Lcom_androidmapsextensions_Marker_;
		public unsafe void OnFinish (global::Com.Androidmapsextensions.IMarker p0)
		{
			// Cached like the onCancel ID, against the same class reference.
			if (id_onFinish_Lcom_androidmapsextensions_Marker_ == IntPtr.Zero)
				id_onFinish_Lcom_androidmapsextensions_Marker_ = JNIEnv.GetMethodID (class_ref, "onFinish", "(Lcom/androidmapsextensions/Marker;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onFinish_Lcom_androidmapsextensions_Marker_, __args);
		}

		/// <summary>
		/// Looked up once when the type is initialised; only Validate reads it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/androidmapsextensions/Marker$AnimationCallback");

		/// <summary>
		/// Reports the wrapped object's concrete class, not the interface, to the Java.Lang.Object
		/// base.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IMarkerAnimationCallbackInvoker); }
		}

	}

}
