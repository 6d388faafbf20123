/*
 * Two invoker classes let managed code call Java objects that implement the map-ready callback
 * interface and the polygon interface, and let Java call back into managed implementations. Each
 * class checks an incoming handle against a class reference looked up once per type. It keeps its
 * own global reference to the object's runtime class and resolves JNI method IDs lazily, storing
 * them in instance fields. Outgoing calls go through JNIEnv Call*Method on Handle. Incoming calls
 * arrive at static n_* methods, which the Get*Handler methods wrap into delegates kept in static
 * fields. Dispose releases the global class reference before the base dispose runs.
 */
#pragma warning restore 1591

using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='OnMapReadyCallback']"
	[Register ("com/androidmapsextensions/OnMapReadyCallback", DoNotGenerateAcw=true)]
	internal class IOnMapReadyCallbackInvoker : Java.Lang.Object, IOnMapReadyCallback {

		/// <summary>
		/// Looked up once, when the type is first initialized, and shared by all instances.
		/// Validate uses it only for the instance-of check; method lookups use the per-instance
		/// class_ref instead.
		/// </summary>
		static IntPtr java_class_ref = Android.Runtime.JNIEnv.FindClass ("com/androidmapsextensions/OnMapReadyCallback");
		/// <summary>
		/// Global reference to the actual runtime class of the wrapped object, so GetMethodID
		/// resolves against the concrete class. It is zero before the constructor body runs and
		/// again after Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Hands the per-instance runtime class from class_ref to the Java.Lang.Object base, rather
		/// than a fixed class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IOnMapReadyCallbackInvoker); }
		}

		/// <summary>
		/// Returns the managed wrapper that Java.Lang.Object.GetObject finds or creates for handle.
		/// transfer states whether the caller's JNI reference is taken over by that wrapper or left
		/// with the caller.
		/// </summary>
		public static IOnMapReadyCallback GetObject (IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IOnMapReadyCallback> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base(...) argument of the constructor, so it runs before the base
		/// constructor. A handle whose Java object is not an OnMapReadyCallback throws
		/// InvalidCastException before any wrapper state exists; the message names the object's
		/// real Java class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.androidmapsextensions.OnMapReadyCallback"));
			return handle;
		}

		/// <summary>
		/// The zero check makes a second Dispose skip DeleteGlobalRef instead of deleting the same
		/// reference twice. class_ref is cleared before base.Dispose, and the cached method ID
		/// field is left as it is.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass returns a local reference that is valid only in the current JNI frame. It
		/// is promoted to a global reference that lives as long as this wrapper. The local
		/// reference is then deleted so it does not take up a slot in the local reference table.
		/// </summary>
		public IOnMapReadyCallbackInvoker (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = Android.Runtime.JNIEnv.GetObjectClass (Handle);
			this.class_ref = Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}
		/// <summary>
		/// Holds the delegate built by the handler below, so CreateDelegate runs once per type
		/// rather than on every request.
		/// </summary>
		static Delegate cb_onMapReady_Lcom_androidmapsextensions_GoogleMap_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate around n_OnMapReady on the first call and returns the stored one
		/// afterwards. There is no lock, so two first calls racing on different threads can each
		/// build a delegate; the field keeps whichever assignment lands last.
		/// </summary>
		static Delegate GetOnMapReady_Lcom_androidmapsextensions_GoogleMap_Handler ()
		{
			if (cb_onMapReady_Lcom_androidmapsextensions_GoogleMap_ == null)
				cb_onMapReady_Lcom_androidmapsextensions_GoogleMap_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnMapReady_Lcom_androidmapsextensions_GoogleMap_);
			return cb_onMapReady_Lcom_androidmapsextensions_GoogleMap_;
		}

		/// <summary>
		/// Entry point when Java calls onMapReady on an object backed by managed code. Both the
		/// target and the map argument are resolved with DoNotTransfer, because those references
		/// belong to the JNI caller and must not be released by the wrappers. The call is then
		/// forwarded to the managed implementation.
		/// </summary>
		static void n_OnMapReady_Lcom_androidmapsextensions_GoogleMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Androidmapsextensions.IOnMapReadyCallback __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IOnMapReadyCallback> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			Com.Androidmapsextensions.IGoogleMap p0 = (Com.Androidmapsextensions.IGoogleMap)Java.Lang.Object.GetObject<Com.Androidmapsextensions.IGoogleMap> (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.OnMapReady (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Zero means the method has not been looked up yet for this instance. Once set, later
		/// calls skip GetMethodID.
		/// </summary>
		IntPtr id_onMapReady_Lcom_androidmapsextensions_GoogleMap_;
		/// <summary>
		/// The signature "(Lcom/androidmapsextensions/GoogleMap;)V" means one GoogleMap argument
		/// and a void return. The single argument is packed into a one-slot JValue array and passed
		/// to CallVoidMethod on this object's Handle.
		/// </summary>
		public unsafe void OnMapReady (Com.Androidmapsextensions.IGoogleMap p0)
		{
			if (id_onMapReady_Lcom_androidmapsextensions_GoogleMap_ == IntPtr.Zero)
				id_onMapReady_Lcom_androidmapsextensions_GoogleMap_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "onMapReady", "(Lcom/androidmapsextensions/GoogleMap;)V");
			// stackalloc puts the argument array on the stack for the duration of this call only,
			// which is why the method is marked unsafe.
			Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
			__args [0] = new Android.Runtime.JValue (p0);
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_onMapReady_Lcom_androidmapsextensions_GoogleMap_, __args);
		}

	}

}

namespace Com.Androidmapsextensions {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='Polygon']"
	[Register ("com/androidmapsextensions/Polygon", DoNotGenerateAcw=true)]
	internal class IPolygonInvoker : Java.Lang.Object, IPolygon {

		/// <summary>
		/// Same one-time lookup as in the callback invoker, here for the Polygon interface. It is
		/// used only by Validate.
		/// </summary>
		static IntPtr java_class_ref = Android.Runtime.JNIEnv.FindClass ("com/androidmapsextensions/Polygon");
		/// <summary>
		/// Global reference to the polygon object's runtime class. Every accessor below resolves
		/// its method ID against it, so it must be non-zero before any accessor is used.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IPolygonInvoker); }
		}

		public static IPolygon GetObject (IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IPolygon> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Checks the handle against the Polygon interface before the base constructor runs. A
			// handle to an unrelated Java object throws InvalidCastException that names both class
			// names.
			if (!Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.androidmapsextensions.Polygon"));
			return handle;
		}

		/// <summary>
		/// Frees the global class reference at most once, then lets the base release the object
		/// handle. After this, accessors that still need a method lookup would pass a zero class
		/// reference.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Turns the local class reference from GetObjectClass into a global reference that lives
		/// as long as the wrapper, then frees the local one.
		/// </summary>
		public IPolygonInvoker (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = Android.Runtime.JNIEnv.GetObjectClass (Handle);
			this.class_ref = Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}
		/// <summary>
		/// Every cb_ field below follows the same pattern: it stores the delegate that its
		/// Get*Handler builds on the first request and returns from then on.
		/// </summary>
		static Delegate cb_isClickable;
#pragma warning disable 0169
		static Delegate GetIsClickableHandler ()
		{
			if (cb_isClickable == null)
				cb_isClickable = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsClickable);
			return cb_isClickable;
		}

		/// <summary>
		/// Called from Java for isClickable. It resolves the managed target without taking
		/// ownership of the reference and returns its Clickable value directly as a JNI boolean.
		/// </summary>
		static bool n_IsClickable (IntPtr jnienv, IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer).Clickable;
		}
#pragma warning restore 0169

		static Delegate cb_setClickable_Z;
#pragma warning disable 0169
		static Delegate GetSetClickable_ZHandler ()
		{
			if (cb_setClickable_Z == null)
				cb_setClickable_Z = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetClickable_Z);
			return cb_setClickable_Z;
		}

		/// <summary>
		/// Called from Java for setClickable. The boolean arrives already converted, so it is
		/// assigned straight to the managed property.
		/// </summary>
		static void n_SetClickable_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Clickable = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Getter and setter keep separate method ID caches because they resolve different Java
		/// methods: "isClickable" with signature "()Z" and "setClickable" with "(Z)V".
		/// </summary>
		IntPtr id_isClickable;
		IntPtr id_setClickable_Z;
		/// <summary>
		/// "()Z" means no arguments and a boolean result, read with CallBooleanMethod. "(Z)V" means
		/// one boolean argument and a void result, passed through a one-slot JValue array.
		/// </summary>
		public unsafe bool Clickable {
			get {
				if (id_isClickable == IntPtr.Zero)
					id_isClickable = Android.Runtime.JNIEnv.GetMethodID (class_ref, "isClickable", "()Z");
				return Android.Runtime.JNIEnv.CallBooleanMethod (Handle, id_isClickable);
			}
			set  {
				if (id_setClickable_Z == IntPtr.Zero)
					id_setClickable_Z = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setClickable", "(Z)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setClickable_Z, __args);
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

		/// <summary>
		/// Called from Java for getData. ToLocalJniHandle gives back a new local reference for the
		/// managed value, and the JNI caller becomes responsible for it.
		/// </summary>
		static IntPtr n_GetData (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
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
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The argument is wrapped with DoNotTransfer, so the new wrapper does not release the
			// caller's reference.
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
				// CallObjectMethod returns a local reference. TransferLocalRef hands it to the
				// returned wrapper, so it is not deleted here.
				return Java.Lang.Object.GetObject<Java.Lang.Object> (Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_getData), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
			set  {
				if (id_setData_Ljava_lang_Object_ == IntPtr.Zero)
					id_setData_Ljava_lang_Object_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setData", "(Ljava/lang/Object;)V");
				// The value is packed into the JValue slot as a Java object reference for setData,
				// whose signature "(Ljava/lang/Object;)V" takes one Object argument.
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setData_Ljava_lang_Object_, __args);
			}
		}

		static Delegate cb_getFillColor;
#pragma warning disable 0169
		static Delegate GetGetFillColorHandler ()
		{
			if (cb_getFillColor == null)
				cb_getFillColor = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetFillColor);
			return cb_getFillColor;
		}

		/// <summary>
		/// Called from Java for getFillColor. It returns the managed FillColor int unchanged.
		/// </summary>
		static int n_GetFillColor (IntPtr jnienv, IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer).FillColor;
		}
#pragma warning restore 0169

		static Delegate cb_setFillColor_I;
#pragma warning disable 0169
		static Delegate GetSetFillColor_IHandler ()
		{
			if (cb_setFillColor_I == null)
				cb_setFillColor_I = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetFillColor_I);
			return cb_setFillColor_I;
		}

		static void n_SetFillColor_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.FillColor = p0;
		}
#pragma warning restore 0169

		IntPtr id_getFillColor;
		IntPtr id_setFillColor_I;
		/// <summary>
		/// Read with signature "()I" through CallIntMethod and written with "(I)V". The int is
		/// passed through as it is in both directions, with no conversion on this side.
		/// </summary>
		public unsafe int FillColor {
			get {
				if (id_getFillColor == IntPtr.Zero)
					id_getFillColor = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getFillColor", "()I");
				return Android.Runtime.JNIEnv.CallIntMethod (Handle, id_getFillColor);
			}
			set  {
				if (id_setFillColor_I == IntPtr.Zero)
					id_setFillColor_I = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setFillColor", "(I)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setFillColor_I, __args);
			}
		}

		static Delegate cb_isGeodesic;
#pragma warning disable 0169
		static Delegate GetIsGeodesicHandler ()
		{
			if (cb_isGeodesic == null)
				cb_isGeodesic = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsGeodesic);
			return cb_isGeodesic;
		}

		/// <summary>
		/// Called from Java for isGeodesic. It returns the managed Geodesic flag unchanged.
		/// </summary>
		static bool n_IsGeodesic (IntPtr jnienv, IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer).Geodesic;
		}
#pragma warning restore 0169

		static Delegate cb_setGeodesic_Z;
#pragma warning disable 0169
		static Delegate GetSetGeodesic_ZHandler ()
		{
			if (cb_setGeodesic_Z == null)
				cb_setGeodesic_Z = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetGeodesic_Z);
			return cb_setGeodesic_Z;
		}

		static void n_SetGeodesic_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Geodesic = p0;
		}
#pragma warning restore 0169

		IntPtr id_isGeodesic;
		IntPtr id_setGeodesic_Z;
		/// <summary>
		/// Same boolean pattern as Clickable, against the Java methods isGeodesic and setGeodesic.
		/// </summary>
		public unsafe bool Geodesic {
			get {
				if (id_isGeodesic == IntPtr.Zero)
					id_isGeodesic = Android.Runtime.JNIEnv.GetMethodID (class_ref, "isGeodesic", "()Z");
				return Android.Runtime.JNIEnv.CallBooleanMethod (Handle, id_isGeodesic);
			}
			set  {
				if (id_setGeodesic_Z == IntPtr.Zero)
					id_setGeodesic_Z = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setGeodesic", "(Z)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setGeodesic_Z, __args);
			}
		}

		static Delegate cb_getHoles;
#pragma warning disable 0169
		static Delegate GetGetHolesHandler ()
		{
			if (cb_getHoles == null)
				cb_getHoles = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetHoles);
			return cb_getHoles;
		}

		/// <summary>
		/// Called from Java for getHoles. The managed nested list is turned into a local reference
		/// to a Java list, and the caller takes ownership of that reference.
		/// </summary>
		static IntPtr n_GetHoles (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return Android.Runtime.JavaList<System.Collections.Generic.IList<Android.Gms.Maps.Model.LatLng>>.ToLocalJniHandle (__this.Holes);
		}
#pragma warning restore 0169

		static Delegate cb_setHoles_Ljava_util_List_;
#pragma warning disable 0169
		static Delegate GetSetHoles_Ljava_util_List_Handler ()
		{
			if (cb_setHoles_Ljava_util_List_ == null)
				cb_setHoles_Ljava_util_List_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetHoles_Ljava_util_List_);
			return cb_setHoles_Ljava_util_List_;
		}

		static void n_SetHoles_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The incoming Java list is wrapped with DoNotTransfer, so the caller's reference
			// stays valid and is not freed by the wrapper.
			System.Collections.Generic.IList<System.Collections.Generic.IList<Android.Gms.Maps.Model.LatLng>> p0 = Android.Runtime.JavaList<System.Collections.Generic.IList<Android.Gms.Maps.Model.LatLng>>.FromJniHandle (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Holes = p0;
		}
#pragma warning restore 0169

		IntPtr id_getHoles;
		IntPtr id_setHoles_Ljava_util_List_;
		/// <summary>
		/// Each inner list is one hole given as a list of LatLng points. Both getter and setter use
		/// the java.util.List signature.
		/// </summary>
		public unsafe System.Collections.Generic.IList<System.Collections.Generic.IList<Android.Gms.Maps.Model.LatLng>> Holes {
			get {
				if (id_getHoles == IntPtr.Zero)
					id_getHoles = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getHoles", "()Ljava/util/List;");
				// The list reference returned by getHoles is handed to the JavaList wrapper with
				// TransferLocalRef, so the wrapper owns it.
				return Android.Runtime.JavaList<System.Collections.Generic.IList<Android.Gms.Maps.Model.LatLng>>.FromJniHandle (Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_getHoles), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
			set  {
				if (id_setHoles_Ljava_util_List_ == IntPtr.Zero)
					id_setHoles_Ljava_util_List_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setHoles", "(Ljava/util/List;)V");
				// ToLocalJniHandle produces a local reference to a Java list for value. This
				// method creates it and releases it itself.
				IntPtr native_value = Android.Runtime.JavaList<System.Collections.Generic.IList<Android.Gms.Maps.Model.LatLng>>.ToLocalJniHandle (value);
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (native_value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setHoles_Ljava_util_List_, __args);
				// The list reference is deleted only after CallVoidMethod returns, so Java has
				// already received it. Deleting it here keeps repeated sets from using up local
				// reference slots.
				Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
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

		/// <summary>
		/// Called from Java for getId. NewString creates a Java string from the managed Id and
		/// returns it as a local reference to the caller.
		/// </summary>
		static IntPtr n_GetId (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return Android.Runtime.JNIEnv.NewString (__this.Id);
		}
#pragma warning restore 0169

		IntPtr id_getId;
		/// <summary>
		/// Read-only: there is no setter here, so there is no setId method ID and no matching
		/// incoming callback.
		/// </summary>
		public string Id {
			get {
				if (id_getId == IntPtr.Zero)
					id_getId = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getId", "()Ljava/lang/String;");
				// GetString copies the Java string into a managed string. TransferLocalRef lets it
				// release the local reference that getId returned.
				return Android.Runtime.JNIEnv.GetString (Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_getId), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getPoints;
#pragma warning disable 0169
		static Delegate GetGetPointsHandler ()
		{
			if (cb_getPoints == null)
				cb_getPoints = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPoints);
			return cb_getPoints;
		}

		/// <summary>
		/// Called from Java for getPoints. The managed point list is returned as a new local
		/// reference to a Java list.
		/// </summary>
		static IntPtr n_GetPoints (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return Android.Runtime.JavaList<Android.Gms.Maps.Model.LatLng>.ToLocalJniHandle (__this.Points);
		}
#pragma warning restore 0169

		static Delegate cb_setPoints_Ljava_util_List_;
#pragma warning disable 0169
		static Delegate GetSetPoints_Ljava_util_List_Handler ()
		{
			if (cb_setPoints_Ljava_util_List_ == null)
				cb_setPoints_Ljava_util_List_ = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPoints_Ljava_util_List_);
			return cb_setPoints_Ljava_util_List_;
		}

		static void n_SetPoints_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// Wraps the incoming Java list without taking over the caller's reference, then
			// assigns it to Points.
			System.Collections.Generic.IList<Android.Gms.Maps.Model.LatLng> p0 = Android.Runtime.JavaList<Android.Gms.Maps.Model.LatLng>.FromJniHandle (native_p0, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Points = p0;
		}
#pragma warning restore 0169

		IntPtr id_getPoints;
		IntPtr id_setPoints_Ljava_util_List_;
		/// <summary>
		/// Same list handling as Holes, with one level of nesting: the getter wraps the returned
		/// reference with TransferLocalRef, and the setter creates a temporary local reference that
		/// it deletes after the call.
		/// </summary>
		public unsafe System.Collections.Generic.IList<Android.Gms.Maps.Model.LatLng> Points {
			get {
				if (id_getPoints == IntPtr.Zero)
					id_getPoints = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getPoints", "()Ljava/util/List;");
				return Android.Runtime.JavaList<Android.Gms.Maps.Model.LatLng>.FromJniHandle (Android.Runtime.JNIEnv.CallObjectMethod (Handle, id_getPoints), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
			set  {
				if (id_setPoints_Ljava_util_List_ == IntPtr.Zero)
					id_setPoints_Ljava_util_List_ = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setPoints", "(Ljava/util/List;)V");
				// This temporary reference is released after the call, so it must stay alive until
				// CallVoidMethod returns.
				IntPtr native_value = Android.Runtime.JavaList<Android.Gms.Maps.Model.LatLng>.ToLocalJniHandle (value);
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (native_value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setPoints_Ljava_util_List_, __args);
				Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
			}
		}

		static Delegate cb_getStrokeColor;
#pragma warning disable 0169
		static Delegate GetGetStrokeColorHandler ()
		{
			if (cb_getStrokeColor == null)
				cb_getStrokeColor = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetStrokeColor);
			return cb_getStrokeColor;
		}

		/// <summary>
		/// Called from Java for getStrokeColor. It returns the managed StrokeColor int unchanged.
		/// </summary>
		static int n_GetStrokeColor (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.StrokeColor;
		}
#pragma warning restore 0169

		static Delegate cb_setStrokeColor_I;
#pragma warning disable 0169
		static Delegate GetSetStrokeColor_IHandler ()
		{
			if (cb_setStrokeColor_I == null)
				cb_setStrokeColor_I = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetStrokeColor_I);
			return cb_setStrokeColor_I;
		}

		static void n_SetStrokeColor_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.StrokeColor = p0;
		}
#pragma warning restore 0169

		IntPtr id_getStrokeColor;
		IntPtr id_setStrokeColor_I;
		/// <summary>
		/// Int property read with "()I" and written with "(I)V", following the same pattern as
		/// FillColor.
		/// </summary>
		public unsafe int StrokeColor {
			get {
				if (id_getStrokeColor == IntPtr.Zero)
					id_getStrokeColor = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getStrokeColor", "()I");
				return Android.Runtime.JNIEnv.CallIntMethod (Handle, id_getStrokeColor);
			}
			set  {
				if (id_setStrokeColor_I == IntPtr.Zero)
					id_setStrokeColor_I = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setStrokeColor", "(I)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setStrokeColor_I, __args);
			}
		}

		static Delegate cb_getStrokeWidth;
#pragma warning disable 0169
		static Delegate GetGetStrokeWidthHandler ()
		{
			if (cb_getStrokeWidth == null)
				cb_getStrokeWidth = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetStrokeWidth);
			return cb_getStrokeWidth;
		}

		/// <summary>
		/// Called from Java for getStrokeWidth. The managed float value is returned unchanged.
		/// </summary>
		static float n_GetStrokeWidth (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.StrokeWidth;
		}
#pragma warning restore 0169

		static Delegate cb_setStrokeWidth_F;
#pragma warning disable 0169
		static Delegate GetSetStrokeWidth_FHandler ()
		{
			if (cb_setStrokeWidth_F == null)
				cb_setStrokeWidth_F = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float>) n_SetStrokeWidth_F);
			return cb_setStrokeWidth_F;
		}

		static void n_SetStrokeWidth_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.StrokeWidth = p0;
		}
#pragma warning restore 0169

		IntPtr id_getStrokeWidth;
		IntPtr id_setStrokeWidth_F;
		/// <summary>
		/// "()F" means no arguments and a float result, read with CallFloatMethod. The setter
		/// passes one float through "(F)V".
		/// </summary>
		public unsafe float StrokeWidth {
			get {
				if (id_getStrokeWidth == IntPtr.Zero)
					id_getStrokeWidth = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getStrokeWidth", "()F");
				return Android.Runtime.JNIEnv.CallFloatMethod (Handle, id_getStrokeWidth);
			}
			set  {
				if (id_setStrokeWidth_F == IntPtr.Zero)
					id_setStrokeWidth_F = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setStrokeWidth", "(F)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setStrokeWidth_F, __args);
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

		/// <summary>
		/// Called from Java for isVisible. It returns the managed Visible flag unchanged.
		/// </summary>
		static bool n_IsVisible (IntPtr jnienv, IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer).Visible;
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
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Visible = p0;
		}
#pragma warning restore 0169

		IntPtr id_isVisible;
		IntPtr id_setVisible_Z;
		/// <summary>
		/// Boolean pair isVisible "()Z" and setVisible "(Z)V", each with its own cached method ID.
		/// </summary>
		public unsafe bool Visible {
			get {
				if (id_isVisible == IntPtr.Zero)
					id_isVisible = Android.Runtime.JNIEnv.GetMethodID (class_ref, "isVisible", "()Z");
				return Android.Runtime.JNIEnv.CallBooleanMethod (Handle, id_isVisible);
			}
			set  {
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

		/// <summary>
		/// Called from Java for getZIndex. It returns the managed ZIndex float unchanged.
		/// </summary>
		static float n_GetZIndex (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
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
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.ZIndex = p0;
		}
#pragma warning restore 0169

		IntPtr id_getZIndex;
		IntPtr id_setZIndex_F;
		/// <summary>
		/// Float pair getZIndex "()F" and setZIndex "(F)V". The value is passed through with no
		/// range check on this side.
		/// </summary>
		public unsafe float ZIndex {
			get {
				if (id_getZIndex == IntPtr.Zero)
					id_getZIndex = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getZIndex", "()F");
				return Android.Runtime.JNIEnv.CallFloatMethod (Handle, id_getZIndex);
			}
			set  {
				if (id_setZIndex_F == IntPtr.Zero)
					id_setZIndex_F = Android.Runtime.JNIEnv.GetMethodID (class_ref, "setZIndex", "(F)V");
				Android.Runtime.JValue* __args = stackalloc Android.Runtime.JValue [1];
				__args [0] = new Android.Runtime.JValue (value);
				Android.Runtime.JNIEnv.CallVoidMethod (Handle, id_setZIndex_F, __args);
			}
		}

		static Delegate cb_remove;
#pragma warning disable 0169
		static Delegate GetRemoveHandler ()
		{
			if (cb_remove == null)
				cb_remove = Android.Runtime.JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Remove);
			return cb_remove;
		}

		/// <summary>
		/// Called from Java for remove. It resolves the managed target without taking ownership and
		/// forwards the call.
		/// </summary>
		static void n_Remove (IntPtr jnienv, IntPtr native__this)
		{
			Com.Androidmapsextensions.IPolygon __this = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IPolygon> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Remove ();
		}
#pragma warning restore 0169

		IntPtr id_remove;
		/// <summary>
		/// Signature "()V" means no arguments and no result, so no JValue array is built. The
		/// CallVoidMethod overload without an argument array is used.
		/// </summary>
		public void Remove ()
		{
			if (id_remove == IntPtr.Zero)
				id_remove = Android.Runtime.JNIEnv.GetMethodID (class_ref, "remove", "()V");
			Android.Runtime.JNIEnv.CallVoidMethod  (Handle, id_remove);
		}

	}

}
