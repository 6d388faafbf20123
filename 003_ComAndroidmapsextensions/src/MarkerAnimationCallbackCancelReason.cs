/*
 * Mirrors the Java enum CancelReason as a managed wrapper type. Each named static property reads
 * the matching static field from the Java class and wraps the result, so every read crosses JNI.
 * ValueOf and Values call the enum's static valueOf and values methods. The class handle is
 * resolved lazily through class_ref, and field and method IDs are cached in static fields on first
 * use.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Androidmapsextensions {

	[global::Android.Runtime.Register ("com/androidmapsextensions/Marker$AnimationCallback$CancelReason", DoNotGenerateAcw=true)]
	public sealed class MarkerAnimationCallbackCancelReason : global::Java.Lang.Enum {
		/// <summary>
		/// JNI field IDs, one per constant; each stays zero until its property is first read.
		/// </summary>
		private static IntPtr ANIMATE_POSITION_jfieldId;
		private static IntPtr DRAG_START_jfieldId;
		private static IntPtr REMOVE_jfieldId;
		private static IntPtr SET_POSITION_jfieldId;

		[Register ("ANIMATE_POSITION")]
		public static global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason AnimatePosition {
			get {
				// The first read looks up the field ID and every later read reuses it, but the
				// field value itself is fetched again on each read.
				if (ANIMATE_POSITION_jfieldId == IntPtr.Zero)
					ANIMATE_POSITION_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ANIMATE_POSITION", "Lcom/androidmapsextensions/Marker$AnimationCallback$CancelReason;");
				// TransferLocalRef passes the local reference returned by GetStaticObjectField to
				// the wrapper, which takes ownership of it.
				return global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason> (JNIEnv.GetStaticObjectField (class_ref, ANIMATE_POSITION_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("DRAG_START")]
		public static global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason DragStart {
			get {
				if (DRAG_START_jfieldId == IntPtr.Zero)
					DRAG_START_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DRAG_START", "Lcom/androidmapsextensions/Marker$AnimationCallback$CancelReason;");
				return global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason> (JNIEnv.GetStaticObjectField (class_ref, DRAG_START_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("REMOVE")]
		public static global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason Remove {
			get {
				if (REMOVE_jfieldId == IntPtr.Zero)
					REMOVE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "REMOVE", "Lcom/androidmapsextensions/Marker$AnimationCallback$CancelReason;");
				return global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason> (JNIEnv.GetStaticObjectField (class_ref, REMOVE_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("SET_POSITION")]
		public static global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason SetPosition {
			get {
				if (SET_POSITION_jfieldId == IntPtr.Zero)
					SET_POSITION_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "SET_POSITION", "Lcom/androidmapsextensions/Marker$AnimationCallback$CancelReason;");
				return global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason> (JNIEnv.GetStaticObjectField (class_ref, SET_POSITION_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Filled by FindClass through the ref parameter on first access; later class_ref reads go
		/// through the same cache.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// Used by every lookup in this type, including the ThresholdClass override.
				return JNIEnv.FindClass ("com/androidmapsextensions/Marker$AnimationCallback$CancelReason", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (MarkerAnimationCallbackCancelReason); }
		}

		/// <summary>
		/// Instances come only from wrapping existing Java references, never from fresh Java
		/// objects.
		/// </summary>
		internal MarkerAnimationCallbackCancelReason (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{}

		static IntPtr id_valueOf_Ljava_lang_String_;
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/androidmapsextensions/Marker$AnimationCallback$CancelReason;", "")]
		public static unsafe global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason ValueOf (string p0)
		{
			// Static method ID, cached like the field IDs.
			if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
				id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/androidmapsextensions/Marker$AnimationCallback$CancelReason;");
			// NewString creates a Java string local reference. The finally block deletes it
			// whether valueOf returns or throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Java's valueOf needs the exact constant name, for example "REMOVE"; any other
				// name throws on the Java side.
				global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason __ret = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_values;
		[Register ("values", "()[Lcom/androidmapsextensions/Marker$AnimationCallback$CancelReason;", "")]
		public static global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/androidmapsextensions/Marker$AnimationCallback$CancelReason;");
			// values() returns a new Java array in declaration order. GetArray converts it into a
			// managed array of wrappers and is given ownership of the array's local reference.
			return (global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Androidmapsextensions.MarkerAnimationCallbackCancelReason));
		}

	}

}
