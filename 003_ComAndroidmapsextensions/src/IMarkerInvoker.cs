using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	/// <summary>
	/// Wraps a Java marker (com/androidmapsextensions/Marker) behind IMarker; each member calls the Java
	/// method of the same name, and the n_ connectors let Java call a managed IMarker.
	/// </summary>
	[Register ("com/androidmapsextensions/Marker", DoNotGenerateAcw=true)]
	internal class IMarkerInvoker : Java.Lang.Object, IMarker {

		static IntPtr java_class_ref = Android.Runtime.JNIEnv.FindClass ("com/androidmapsextensions/Marker");
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IMarkerInvoker); }
		}

		public static IMarker GetObject (IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IMarker> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.androidmapsextensions.Marker"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IMarkerInvoker (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = Android.Runtime.JNIEnv.GetObjectClass (Handle);
			this.class_ref = Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_getAlpha;
#pragma warning disable 0169
		static Delegate GetGetAlphaHandler ()
		{
			if (cb_getAlpha == null)
				cb_getAlpha = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetAlpha);
			return cb_getAlpha;
		}

		static float n_GetAlpha (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.Alpha;
		}
#pragma warning restore 0169

		static Delegate cb_setAlpha_F;
#pragma warning disable 0169
		static Delegate GetSetAlpha_FHandler ()
		{
			if (cb_setAlpha_F == null)
				cb_setAlpha_F = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float>) n_SetAlpha_F);
			return cb_setAlpha_F;
		}

		static void n_SetAlpha_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Alpha = p0;
		}
#pragma warning restore 0169

		IntPtr id_getAlpha;
		IntPtr id_setAlpha_F;
		public unsafe float Alpha {
			get {
				if (id_getAlpha == IntPtr.Zero)
					id_getAlpha = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getAlpha", "()F");
				return Android.Runtime.JNIEnv.CallFloatMethod (Handle, id_getAlpha);
			}
			set {
				if (id_setAlpha_F == IntPtr.Zero)
					id_setAlpha_F = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setAlpha", "(F)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setAlpha_F, __args);
			}
		}

		static Delegate cb_getClusterGroup;
#pragma warning disable 0169
		static Delegate GetGetClusterGroupHandler ()
		{
			if (cb_getClusterGroup == null)
				cb_getClusterGroup = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetClusterGroup);
			return cb_getClusterGroup;
		}

		static int n_GetClusterGroup (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.ClusterGroup;
		}
#pragma warning restore 0169

		static Delegate cb_setClusterGroup_I;
#pragma warning disable 0169
		static Delegate GetSetClusterGroup_IHandler ()
		{
			if (cb_setClusterGroup_I == null)
				cb_setClusterGroup_I = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetClusterGroup_I);
			return cb_setClusterGroup_I;
		}

		static void n_SetClusterGroup_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.ClusterGroup = p0;
		}
#pragma warning restore 0169

		IntPtr id_getClusterGroup;
		IntPtr id_setClusterGroup_I;
		public unsafe int ClusterGroup {
			get {
				if (id_getClusterGroup == IntPtr.Zero)
					id_getClusterGroup = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getClusterGroup", "()I");
				return Android.Runtime.JNIEnv.CallIntMethod (Handle, id_getClusterGroup);
			}
			set {
				if (id_setClusterGroup_I == IntPtr.Zero)
					id_setClusterGroup_I = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setClusterGroup", "(I)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setClusterGroup_I, __args);
			}
		}

		static Delegate cb_getData;
#pragma warning disable 0169
		static Delegate GetGetDataHandler ()
		{
			if (cb_getData == null)
				cb_getData = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetData);
			return cb_getData;
		}

		static IntPtr n_GetData (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return Android.Runtime.JNIEnv.ToLocalJniHandle (__this.Data);
		}
#pragma warning restore 0169

		static Delegate cb_setData_Ljava_lang_Object_;
#pragma warning disable 0169
		static Delegate GetSetData_Ljava_lang_Object_Handler ()
		{
			if (cb_setData_Ljava_lang_Object_ == null)
				cb_setData_Ljava_lang_Object_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetData_Ljava_lang_Object_);
			return cb_setData_Ljava_lang_Object_;
		}

		static void n_SetData_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			Java.Lang.Object p0 = Java.Lang.Object.GetObject<Java.Lang.Object> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Data = p0;
		}
#pragma warning restore 0169

		IntPtr id_getData;
		IntPtr id_setData_Ljava_lang_Object_;
		public unsafe Java.Lang.Object Data {
			get {
				if (id_getData == IntPtr.Zero)
					id_getData = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getData", "()Ljava/lang/Object;");
				return Java.Lang.Object.GetObject<Java.Lang.Object> (Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_getData), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (id_setData_Ljava_lang_Object_ == IntPtr.Zero)
					id_setData_Ljava_lang_Object_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setData", "(Ljava/lang/Object;)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setData_Ljava_lang_Object_, __args);
			}
		}

		static Delegate cb_isDraggable;
#pragma warning disable 0169
		static Delegate GetIsDraggableHandler ()
		{
			if (cb_isDraggable == null)
				cb_isDraggable = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsDraggable);
			return cb_isDraggable;
		}

		static bool n_IsDraggable (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.Draggable;
		}
#pragma warning restore 0169

		static Delegate cb_setDraggable_Z;
#pragma warning disable 0169
		static Delegate GetSetDraggable_ZHandler ()
		{
			if (cb_setDraggable_Z == null)
				cb_setDraggable_Z = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetDraggable_Z);
			return cb_setDraggable_Z;
		}

		static void n_SetDraggable_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Draggable = p0;
		}
#pragma warning restore 0169

		IntPtr id_isDraggable;
		IntPtr id_setDraggable_Z;
		public unsafe bool Draggable {
			get {
				if (id_isDraggable == IntPtr.Zero)
					id_isDraggable = Android.Runtime.JNIEnv.GetMethodID (class_ref, "isDraggable", "()Z");
				return Android.Runtime.JNIEnv.CallBooleanMethod (Handle, id_isDraggable);
			}
			set {
				if (id_setDraggable_Z == IntPtr.Zero)
					id_setDraggable_Z = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setDraggable", "(Z)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setDraggable_Z, __args);
			}
		}

		static Delegate cb_isFlat;
#pragma warning disable 0169
		static Delegate GetIsFlatHandler ()
		{
			if (cb_isFlat == null)
				cb_isFlat = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsFlat);
			return cb_isFlat;
		}

		static bool n_IsFlat (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.Flat;
		}
#pragma warning restore 0169

		static Delegate cb_setFlat_Z;
#pragma warning disable 0169
		static Delegate GetSetFlat_ZHandler ()
		{
			if (cb_setFlat_Z == null)
				cb_setFlat_Z = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetFlat_Z);
			return cb_setFlat_Z;
		}

		static void n_SetFlat_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Flat = p0;
		}
#pragma warning restore 0169

		IntPtr id_isFlat;
		IntPtr id_setFlat_Z;
		public unsafe bool Flat {
			get {
				if (id_isFlat == IntPtr.Zero)
					id_isFlat = Android.Runtime.JNIEnv.GetMethodID (class_ref, "isFlat", "()Z");
				return Android.Runtime.JNIEnv.CallBooleanMethod (Handle, id_isFlat);
			}
			set {
				if (id_setFlat_Z == IntPtr.Zero)
					id_setFlat_Z = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setFlat", "(Z)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setFlat_Z, __args);
			}
		}

		static Delegate cb_getId;
#pragma warning disable 0169
		static Delegate GetGetIdHandler ()
		{
			if (cb_getId == null)
				cb_getId = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetId);
			return cb_getId;
		}

		static IntPtr n_GetId (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return Android.Runtime.JNIEnv.NewString (__this.Id);
		}
#pragma warning restore 0169

		IntPtr id_getId;
		public unsafe string Id {
			get {
				if (id_getId == IntPtr.Zero)
					id_getId = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getId", "()Ljava/lang/String;");
				return Android.Runtime.JNIEnv.GetString (Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_getId), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_isCluster;
#pragma warning disable 0169
		static Delegate GetIsClusterHandler ()
		{
			if (cb_isCluster == null)
				cb_isCluster = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsCluster);
			return cb_isCluster;
		}

		static bool n_IsCluster (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.IsCluster;
		}
#pragma warning restore 0169

		IntPtr id_isCluster;
		public unsafe bool IsCluster {
			get {
				if (id_isCluster == IntPtr.Zero)
					id_isCluster = Android.Runtime.JNIEnv.GetMethodID (class_ref, "isCluster", "()Z");
				return Android.Runtime.JNIEnv.CallBooleanMethod (Handle, id_isCluster);
			}
		}

		static Delegate cb_isInfoWindowShown;
#pragma warning disable 0169
		static Delegate GetIsInfoWindowShownHandler ()
		{
			if (cb_isInfoWindowShown == null)
				cb_isInfoWindowShown = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsInfoWindowShown);
			return cb_isInfoWindowShown;
		}

		static bool n_IsInfoWindowShown (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.IsInfoWindowShown;
		}
#pragma warning restore 0169

		IntPtr id_isInfoWindowShown;
		public unsafe bool IsInfoWindowShown {
			get {
				if (id_isInfoWindowShown == IntPtr.Zero)
					id_isInfoWindowShown = Android.Runtime.JNIEnv.GetMethodID (class_ref, "isInfoWindowShown", "()Z");
				return Android.Runtime.JNIEnv.CallBooleanMethod (Handle, id_isInfoWindowShown);
			}
		}

		static Delegate cb_getMarkers;
#pragma warning disable 0169
		static Delegate GetGetMarkersHandler ()
		{
			if (cb_getMarkers == null)
				cb_getMarkers = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMarkers);
			return cb_getMarkers;
		}

		static IntPtr n_GetMarkers (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::Com.Androidmapsextensions.IMarker>.ToLocalJniHandle (__this.Markers);
		}
#pragma warning restore 0169

		IntPtr id_getMarkers;
		public unsafe global::System.Collections.Generic.IList<global::Com.Androidmapsextensions.IMarker> Markers {
			get {
				if (id_getMarkers == IntPtr.Zero)
					id_getMarkers = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getMarkers", "()Ljava/util/List;");
				return global::Android.Runtime.JavaList<global::Com.Androidmapsextensions.IMarker>.FromJniHandle (Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_getMarkers), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getPosition;
#pragma warning disable 0169
		static Delegate GetGetPositionHandler ()
		{
			if (cb_getPosition == null)
				cb_getPosition = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPosition);
			return cb_getPosition;
		}

		static IntPtr n_GetPosition (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return Android.Runtime.JNIEnv.ToLocalJniHandle (__this.Position);
		}
#pragma warning restore 0169

		static Delegate cb_setPosition_Lcom_google_android_gms_maps_model_LatLng_;
#pragma warning disable 0169
		static Delegate GetSetPosition_Lcom_google_android_gms_maps_model_LatLng_Handler ()
		{
			if (cb_setPosition_Lcom_google_android_gms_maps_model_LatLng_ == null)
				cb_setPosition_Lcom_google_android_gms_maps_model_LatLng_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPosition_Lcom_google_android_gms_maps_model_LatLng_);
			return cb_setPosition_Lcom_google_android_gms_maps_model_LatLng_;
		}

		static void n_SetPosition_Lcom_google_android_gms_maps_model_LatLng_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Maps.Model.LatLng p0 = Java.Lang.Object.GetObject<global::Android.Gms.Maps.Model.LatLng> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Position = p0;
		}
#pragma warning restore 0169

		IntPtr id_getPosition;
		IntPtr id_setPosition_Lcom_google_android_gms_maps_model_LatLng_;
		public unsafe global::Android.Gms.Maps.Model.LatLng Position {
			get {
				if (id_getPosition == IntPtr.Zero)
					id_getPosition = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getPosition", "()Lcom/google/android/gms/maps/model/LatLng;");
				return Java.Lang.Object.GetObject<global::Android.Gms.Maps.Model.LatLng> (Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_getPosition), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (id_setPosition_Lcom_google_android_gms_maps_model_LatLng_ == IntPtr.Zero)
					id_setPosition_Lcom_google_android_gms_maps_model_LatLng_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setPosition", "(Lcom/google/android/gms/maps/model/LatLng;)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setPosition_Lcom_google_android_gms_maps_model_LatLng_, __args);
			}
		}

		static Delegate cb_getRotation;
#pragma warning disable 0169
		static Delegate GetGetRotationHandler ()
		{
			if (cb_getRotation == null)
				cb_getRotation = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetRotation);
			return cb_getRotation;
		}

		static float n_GetRotation (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.Rotation;
		}
#pragma warning restore 0169

		static Delegate cb_setRotation_F;
#pragma warning disable 0169
		static Delegate GetSetRotation_FHandler ()
		{
			if (cb_setRotation_F == null)
				cb_setRotation_F = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float>) n_SetRotation_F);
			return cb_setRotation_F;
		}

		static void n_SetRotation_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Rotation = p0;
		}
#pragma warning restore 0169

		IntPtr id_getRotation;
		IntPtr id_setRotation_F;
		public unsafe float Rotation {
			get {
				if (id_getRotation == IntPtr.Zero)
					id_getRotation = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getRotation", "()F");
				return Android.Runtime.JNIEnv.CallFloatMethod (Handle, id_getRotation);
			}
			set {
				if (id_setRotation_F == IntPtr.Zero)
					id_setRotation_F = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setRotation", "(F)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setRotation_F, __args);
			}
		}

		static Delegate cb_getSnippet;
#pragma warning disable 0169
		static Delegate GetGetSnippetHandler ()
		{
			if (cb_getSnippet == null)
				cb_getSnippet = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSnippet);
			return cb_getSnippet;
		}

		static IntPtr n_GetSnippet (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return Android.Runtime.JNIEnv.NewString (__this.Snippet);
		}
#pragma warning restore 0169

		static Delegate cb_setSnippet_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetSnippet_Ljava_lang_String_Handler ()
		{
			if (cb_setSnippet_Ljava_lang_String_ == null)
				cb_setSnippet_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetSnippet_Ljava_lang_String_);
			return cb_setSnippet_Ljava_lang_String_;
		}

		static void n_SetSnippet_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string p0 = Android.Runtime.JNIEnv.GetString (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Snippet = p0;
		}
#pragma warning restore 0169

		IntPtr id_getSnippet;
		IntPtr id_setSnippet_Ljava_lang_String_;
		public unsafe string Snippet {
			get {
				if (id_getSnippet == IntPtr.Zero)
					id_getSnippet = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getSnippet", "()Ljava/lang/String;");
				return Android.Runtime.JNIEnv.GetString (Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_getSnippet), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (id_setSnippet_Ljava_lang_String_ == IntPtr.Zero)
					id_setSnippet_Ljava_lang_String_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setSnippet", "(Ljava/lang/String;)V");
				IntPtr native_value = Android.Runtime.JNIEnv.NewString (value);
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (native_value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setSnippet_Ljava_lang_String_, __args);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
			}
		}

		static Delegate cb_getTag;
#pragma warning disable 0169
		static Delegate GetGetTagHandler ()
		{
			if (cb_getTag == null)
				cb_getTag = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTag);
			return cb_getTag;
		}

		static IntPtr n_GetTag (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return Android.Runtime.JNIEnv.ToLocalJniHandle (__this.Tag);
		}
#pragma warning restore 0169

		static Delegate cb_setTag_Ljava_lang_Object_;
#pragma warning disable 0169
		static Delegate GetSetTag_Ljava_lang_Object_Handler ()
		{
			if (cb_setTag_Ljava_lang_Object_ == null)
				cb_setTag_Ljava_lang_Object_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTag_Ljava_lang_Object_);
			return cb_setTag_Ljava_lang_Object_;
		}

		static void n_SetTag_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			Java.Lang.Object p0 = Java.Lang.Object.GetObject<Java.Lang.Object> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Tag = p0;
		}
#pragma warning restore 0169

		IntPtr id_getTag;
		IntPtr id_setTag_Ljava_lang_Object_;
		public unsafe Java.Lang.Object Tag {
			get {
				if (id_getTag == IntPtr.Zero)
					id_getTag = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getTag", "()Ljava/lang/Object;");
				return Java.Lang.Object.GetObject<Java.Lang.Object> (Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_getTag), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (id_setTag_Ljava_lang_Object_ == IntPtr.Zero)
					id_setTag_Ljava_lang_Object_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setTag", "(Ljava/lang/Object;)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setTag_Ljava_lang_Object_, __args);
			}
		}

		static Delegate cb_getTitle;
#pragma warning disable 0169
		static Delegate GetGetTitleHandler ()
		{
			if (cb_getTitle == null)
				cb_getTitle = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTitle);
			return cb_getTitle;
		}

		static IntPtr n_GetTitle (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return Android.Runtime.JNIEnv.NewString (__this.Title);
		}
#pragma warning restore 0169

		static Delegate cb_setTitle_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetTitle_Ljava_lang_String_Handler ()
		{
			if (cb_setTitle_Ljava_lang_String_ == null)
				cb_setTitle_Ljava_lang_String_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTitle_Ljava_lang_String_);
			return cb_setTitle_Ljava_lang_String_;
		}

		static void n_SetTitle_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string p0 = Android.Runtime.JNIEnv.GetString (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Title = p0;
		}
#pragma warning restore 0169

		IntPtr id_getTitle;
		IntPtr id_setTitle_Ljava_lang_String_;
		public unsafe string Title {
			get {
				if (id_getTitle == IntPtr.Zero)
					id_getTitle = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getTitle", "()Ljava/lang/String;");
				return Android.Runtime.JNIEnv.GetString (Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_getTitle), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (id_setTitle_Ljava_lang_String_ == IntPtr.Zero)
					id_setTitle_Ljava_lang_String_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setTitle", "(Ljava/lang/String;)V");
				IntPtr native_value = Android.Runtime.JNIEnv.NewString (value);
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (native_value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setTitle_Ljava_lang_String_, __args);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
			}
		}

		static Delegate cb_isVisible;
#pragma warning disable 0169
		static Delegate GetIsVisibleHandler ()
		{
			if (cb_isVisible == null)
				cb_isVisible = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsVisible);
			return cb_isVisible;
		}

		static bool n_IsVisible (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.Visible;
		}
#pragma warning restore 0169

		static Delegate cb_setVisible_Z;
#pragma warning disable 0169
		static Delegate GetSetVisible_ZHandler ()
		{
			if (cb_setVisible_Z == null)
				cb_setVisible_Z = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetVisible_Z);
			return cb_setVisible_Z;
		}

		static void n_SetVisible_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Visible = p0;
		}
#pragma warning restore 0169

		IntPtr id_isVisible;
		IntPtr id_setVisible_Z;
		public unsafe bool Visible {
			get {
				if (id_isVisible == IntPtr.Zero)
					id_isVisible = Android.Runtime.JNIEnv.GetMethodID (class_ref, "isVisible", "()Z");
				return Android.Runtime.JNIEnv.CallBooleanMethod (Handle, id_isVisible);
			}
			set {
				if (id_setVisible_Z == IntPtr.Zero)
					id_setVisible_Z = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setVisible", "(Z)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setVisible_Z, __args);
			}
		}

		static Delegate cb_getZIndex;
#pragma warning disable 0169
		static Delegate GetGetZIndexHandler ()
		{
			if (cb_getZIndex == null)
				cb_getZIndex = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetZIndex);
			return cb_getZIndex;
		}

		static float n_GetZIndex (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.ZIndex;
		}
#pragma warning restore 0169

		static Delegate cb_setZIndex_F;
#pragma warning disable 0169
		static Delegate GetSetZIndex_FHandler ()
		{
			if (cb_setZIndex_F == null)
				cb_setZIndex_F = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float>) n_SetZIndex_F);
			return cb_setZIndex_F;
		}

		static void n_SetZIndex_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.ZIndex = p0;
		}
#pragma warning restore 0169

		IntPtr id_getZIndex;
		IntPtr id_setZIndex_F;
		public unsafe float ZIndex {
			get {
				if (id_getZIndex == IntPtr.Zero)
					id_getZIndex = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getZIndex", "()F");
				return Android.Runtime.JNIEnv.CallFloatMethod (Handle, id_getZIndex);
			}
			set {
				if (id_setZIndex_F == IntPtr.Zero)
					id_setZIndex_F = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setZIndex", "(F)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setZIndex_F, __args);
			}
		}

		static Delegate cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_;
#pragma warning disable 0169
		static Delegate GetAnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Handler ()
		{
			if (cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_ == null)
				cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AnimatePosition_Lcom_google_android_gms_maps_model_LatLng_);
			return cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_;
		}

		static void n_AnimatePosition_Lcom_google_android_gms_maps_model_LatLng_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Maps.Model.LatLng p0 = Java.Lang.Object.GetObject<global::Android.Gms.Maps.Model.LatLng> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AnimatePosition (p0);
		}
#pragma warning restore 0169

		IntPtr id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_;
		public unsafe void AnimatePosition (global::Android.Gms.Maps.Model.LatLng p0)
		{
			if (id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_ == IntPtr.Zero)
				id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "animatePosition", "(Lcom/google/android/gms/maps/model/LatLng;)V");
			Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
			__args [0] = new Android.Runtime.JValue (p0);
			Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_, __args);
		}

		static Delegate cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_;
#pragma warning disable 0169
		static Delegate GetAnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Handler ()
		{
			if (cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_ == null)
				cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_AnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_);
			return cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_;
		}

		static void n_AnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Maps.Model.LatLng p0 = Java.Lang.Object.GetObject<global::Android.Gms.Maps.Model.LatLng> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Androidmapsextensions.AnimationSettings p1 = Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.AnimationSettings> (native_p1, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AnimatePosition (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_;
		public unsafe void AnimatePosition (global::Android.Gms.Maps.Model.LatLng p0, global::Com.Androidmapsextensions.AnimationSettings p1)
		{
			if (id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_ == IntPtr.Zero)
				id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "animatePosition", "(Lcom/google/android/gms/maps/model/LatLng;Lcom/androidmapsextensions/AnimationSettings;)V");
			Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [2];
			__args [0] = new Android.Runtime.JValue (p0);
			__args [1] = new Android.Runtime.JValue (p1);
			Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_, __args);
		}

		static Delegate cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Lcom_androidmapsextensions_Marker_AnimationCallback_;
#pragma warning disable 0169
		static Delegate GetAnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Lcom_androidmapsextensions_Marker_AnimationCallback_Handler ()
		{
			if (cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Lcom_androidmapsextensions_Marker_AnimationCallback_ == null)
				cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Lcom_androidmapsextensions_Marker_AnimationCallback_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_AnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Lcom_androidmapsextensions_Marker_AnimationCallback_);
			return cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Lcom_androidmapsextensions_Marker_AnimationCallback_;
		}

		static void n_AnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Lcom_androidmapsextensions_Marker_AnimationCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Maps.Model.LatLng p0 = Java.Lang.Object.GetObject<global::Android.Gms.Maps.Model.LatLng> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Androidmapsextensions.AnimationSettings p1 = Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.AnimationSettings> (native_p1, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Androidmapsextensions.IMarkerAnimationCallback p2 = Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IMarkerAnimationCallback> (native_p2, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AnimatePosition (p0, p1, p2);
		}
#pragma warning restore 0169

		IntPtr id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Lcom_androidmapsextensions_Marker_AnimationCallback_;
		public unsafe void AnimatePosition (global::Android.Gms.Maps.Model.LatLng p0, global::Com.Androidmapsextensions.AnimationSettings p1, global::Com.Androidmapsextensions.IMarkerAnimationCallback p2)
		{
			if (id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Lcom_androidmapsextensions_Marker_AnimationCallback_ == IntPtr.Zero)
				id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Lcom_androidmapsextensions_Marker_AnimationCallback_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "animatePosition", "(Lcom/google/android/gms/maps/model/LatLng;Lcom/androidmapsextensions/AnimationSettings;Lcom/androidmapsextensions/Marker$AnimationCallback;)V");
			Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [3];
			__args [0] = new Android.Runtime.JValue (p0);
			__args [1] = new Android.Runtime.JValue (p1);
			__args [2] = new Android.Runtime.JValue (p2);
			Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Lcom_androidmapsextensions_Marker_AnimationCallback_, __args);
		}

		static Delegate cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_Marker_AnimationCallback_;
#pragma warning disable 0169
		static Delegate GetAnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_Marker_AnimationCallback_Handler ()
		{
			if (cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_Marker_AnimationCallback_ == null)
				cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_Marker_AnimationCallback_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_AnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_Marker_AnimationCallback_);
			return cb_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_Marker_AnimationCallback_;
		}

		static void n_AnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_Marker_AnimationCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Maps.Model.LatLng p0 = Java.Lang.Object.GetObject<global::Android.Gms.Maps.Model.LatLng> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Androidmapsextensions.IMarkerAnimationCallback p1 = Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IMarkerAnimationCallback> (native_p1, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AnimatePosition (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_Marker_AnimationCallback_;
		public unsafe void AnimatePosition (global::Android.Gms.Maps.Model.LatLng p0, global::Com.Androidmapsextensions.IMarkerAnimationCallback p1)
		{
			if (id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_Marker_AnimationCallback_ == IntPtr.Zero)
				id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_Marker_AnimationCallback_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "animatePosition", "(Lcom/google/android/gms/maps/model/LatLng;Lcom/androidmapsextensions/Marker$AnimationCallback;)V");
			Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [2];
			__args [0] = new Android.Runtime.JValue (p0);
			__args [1] = new Android.Runtime.JValue (p1);
			Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_animatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_Marker_AnimationCallback_, __args);
		}

		static Delegate cb_hideInfoWindow;
#pragma warning disable 0169
		static Delegate GetHideInfoWindowHandler ()
		{
			if (cb_hideInfoWindow == null)
				cb_hideInfoWindow = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_HideInfoWindow);
			return cb_hideInfoWindow;
		}

		static void n_HideInfoWindow (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.HideInfoWindow ();
		}
#pragma warning restore 0169

		IntPtr id_hideInfoWindow;
		public unsafe void HideInfoWindow ()
		{
			if (id_hideInfoWindow == IntPtr.Zero)
				id_hideInfoWindow = Android.Runtime.JNIEnv.GetMethodID (class_ref, "hideInfoWindow", "()V");
			Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_hideInfoWindow);
		}

		static Delegate cb_remove;
#pragma warning disable 0169
		static Delegate GetRemoveHandler ()
		{
			if (cb_remove == null)
				cb_remove = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Remove);
			return cb_remove;
		}

		static void n_Remove (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Remove ();
		}
#pragma warning restore 0169

		IntPtr id_remove;
		public unsafe void Remove ()
		{
			if (id_remove == IntPtr.Zero)
				id_remove = Android.Runtime.JNIEnv.GetMethodID (class_ref, "remove", "()V");
			Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_remove);
		}

		static Delegate cb_setAnchor_FF;
#pragma warning disable 0169
		static Delegate GetSetAnchor_FFHandler ()
		{
			if (cb_setAnchor_FF == null)
				cb_setAnchor_FF = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float, float>) n_SetAnchor_FF);
			return cb_setAnchor_FF;
		}

		static void n_SetAnchor_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.SetAnchor (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_setAnchor_FF;
		public unsafe void SetAnchor (float p0, float p1)
		{
			if (id_setAnchor_FF == IntPtr.Zero)
				id_setAnchor_FF = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setAnchor", "(FF)V");
			Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [2];
			__args [0] = new Android.Runtime.JValue (p0);
			__args [1] = new Android.Runtime.JValue (p1);
			Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setAnchor_FF, __args);
		}

		static Delegate cb_setIcon_Lcom_google_android_gms_maps_model_BitmapDescriptor_;
#pragma warning disable 0169
		static Delegate GetSetIcon_Lcom_google_android_gms_maps_model_BitmapDescriptor_Handler ()
		{
			if (cb_setIcon_Lcom_google_android_gms_maps_model_BitmapDescriptor_ == null)
				cb_setIcon_Lcom_google_android_gms_maps_model_BitmapDescriptor_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetIcon_Lcom_google_android_gms_maps_model_BitmapDescriptor_);
			return cb_setIcon_Lcom_google_android_gms_maps_model_BitmapDescriptor_;
		}

		static void n_SetIcon_Lcom_google_android_gms_maps_model_BitmapDescriptor_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Maps.Model.BitmapDescriptor p0 = Java.Lang.Object.GetObject<global::Android.Gms.Maps.Model.BitmapDescriptor> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.SetIcon (p0);
		}
#pragma warning restore 0169

		IntPtr id_setIcon_Lcom_google_android_gms_maps_model_BitmapDescriptor_;
		public unsafe void SetIcon (global::Android.Gms.Maps.Model.BitmapDescriptor p0)
		{
			if (id_setIcon_Lcom_google_android_gms_maps_model_BitmapDescriptor_ == IntPtr.Zero)
				id_setIcon_Lcom_google_android_gms_maps_model_BitmapDescriptor_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setIcon", "(Lcom/google/android/gms/maps/model/BitmapDescriptor;)V");
			Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
			__args [0] = new Android.Runtime.JValue (p0);
			Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setIcon_Lcom_google_android_gms_maps_model_BitmapDescriptor_, __args);
		}

		static Delegate cb_setInfoWindowAnchor_FF;
#pragma warning disable 0169
		static Delegate GetSetInfoWindowAnchor_FFHandler ()
		{
			if (cb_setInfoWindowAnchor_FF == null)
				cb_setInfoWindowAnchor_FF = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float, float>) n_SetInfoWindowAnchor_FF);
			return cb_setInfoWindowAnchor_FF;
		}

		static void n_SetInfoWindowAnchor_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.SetInfoWindowAnchor (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_setInfoWindowAnchor_FF;
		public unsafe void SetInfoWindowAnchor (float p0, float p1)
		{
			if (id_setInfoWindowAnchor_FF == IntPtr.Zero)
				id_setInfoWindowAnchor_FF = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setInfoWindowAnchor", "(FF)V");
			Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [2];
			__args [0] = new Android.Runtime.JValue (p0);
			__args [1] = new Android.Runtime.JValue (p1);
			Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setInfoWindowAnchor_FF, __args);
		}

		static Delegate cb_showInfoWindow;
#pragma warning disable 0169
		static Delegate GetShowInfoWindowHandler ()
		{
			if (cb_showInfoWindow == null)
				cb_showInfoWindow = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ShowInfoWindow);
			return cb_showInfoWindow;
		}

		static void n_ShowInfoWindow (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IMarker __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IMarker> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.ShowInfoWindow ();
		}
#pragma warning restore 0169

		IntPtr id_showInfoWindow;
		public unsafe void ShowInfoWindow ()
		{
			if (id_showInfoWindow == IntPtr.Zero)
				id_showInfoWindow = Android.Runtime.JNIEnv.GetMethodID (class_ref, "showInfoWindow", "()V");
			Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_showInfoWindow);
		}
	}
}
