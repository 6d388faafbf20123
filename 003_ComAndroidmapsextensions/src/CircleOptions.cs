/*
 * Exposes the Java class com/androidmapsextensions/CircleOptions to .NET code as a wrapper around
 * a Java object reached through Handle. Each getter, setter-style method and the Real field
 * accessor looks up its JNI field or method ID on first use, stores it in a static field and
 * reuses it afterwards. The getters read the circle's center, data, colors, radius, stroke width,
 * z-index, clickable and visible state. The Invoke*, Clickable and Visible methods pass one
 * argument to the Java method of the same name and wrap the CircleOptions it returns, so calls can
 * be chained. The static n_* methods and their Get*Handler factories carry calls the other way:
 * they let Java code reach .NET overrides of these members on subclasses.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	/// <summary>
	/// The attribute binds this type to the Java class name given. DoNotGenerateAcw=true stops the
	/// build from emitting a Java wrapper class for this type, because the Java class itself
	/// already exists.
	/// </summary>
	[Android.Runtime.RegisterAttribute ("com/androidmapsextensions/CircleOptions", DoNotGenerateAcw=true)]
	public class CircleOptions : Java.Lang.Object {
		/// <summary>
		/// Cached JNI reference to the Java class. It starts at zero, and FindClass fills it
		/// through the ref parameter on the first lookup.
		/// </summary>
		static System.IntPtr java_class_handle;
		/// <summary>
		/// Resolves the Java class lazily. Every ID lookup below goes through this property, so the
		/// class is looked up at most once and then reused.
		/// </summary>
		internal static System.IntPtr class_ref {
			get {
				return Android.Runtime.JNIEnv.FindClass ("com/androidmapsextensions/CircleOptions", ref java_class_handle);
			}
		}
		/// <summary>
		/// ThresholdClass and ThresholdType let the getters and chaining methods tell whether the
		/// instance is exactly CircleOptions or a .NET subclass. That choice decides between a
		/// normal virtual Java call and a nonvirtual call to this class's own Java implementation.
		/// </summary>
		protected override System.IntPtr ThresholdClass { get { return class_ref; } }
		protected override System.Type ThresholdType { get { return typeof (CircleOptions); } }
	

		/// <summary>
		/// Cached JNI field ID for the Java field "real". The getter and the setter share it, and
		/// whichever runs first fills it.
		/// </summary>
		static System.IntPtr id_Real;
		[Android.Runtime.RegisterAttribute ("real")]
		public Android.Gms.Maps.Model.CircleOptions Real {
			get {
				                                // The type signature must match the Java field's
				                                // declared type exactly, or GetFieldID fails to find
				                                // the field.
				                                if (id_Real == System.IntPtr.Zero) {
				                                        id_Real = Android.Runtime.JNIEnv.GetFieldID (class_ref, "real", "Lcom/google/android/gms/maps/model/CircleOptions;");
				                                }
                                // GetObjectField returns a new local reference. TransferLocalRef
                                // hands that reference to the returned wrapper, so this getter
                                // does not delete it itself.
                                return global::Java.Lang.Object.GetObject<Android.Gms.Maps.Model.CircleOptions> (Android.Runtime.JNIEnv.GetObjectField (Handle, id_Real), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
			set {
				                                if (id_Real == System.IntPtr.Zero) {
				                                        id_Real = Android.Runtime.JNIEnv.GetFieldID (class_ref, "real", "Lcom/google/android/gms/maps/model/CircleOptions;");
				                                }
				                                // Turns the managed value into a new local JNI
				                                // reference that SetField can store into the Java
				                                // field.
				                                System.IntPtr native_value = Android.Runtime.JNIEnv.ToLocalJniHandle (value);
				                                try {
                                                Android.Runtime.JNIEnv.SetField (Handle, id_Real, native_value);
				                                } finally {
				                                        // Deleting the local reference in finally releases
				                                        // it even when SetField throws. The Java field keeps
				                                        // its own reference to the stored object, so this
				                                        // does not clear the field.
				                                        Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				                                }
			}
		}

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists. transfer says whether
		/// this wrapper takes over the given reference or leaves it with the caller.
		/// </summary>
		protected CircleOptions (System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached method ID of the Java no-argument constructor. It is used only when the object
		/// being built is exactly CircleOptions.
		/// </summary>
		static System.IntPtr id_ctor;
		[Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public unsafe CircleOptions ()
			: base (System.IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java peer is already attached to this object, so no second
			// Java instance is created.
			if (Handle != System.IntPtr.Zero)
				return;

			try {
                        // For a .NET subclass, the Java object is created from the Java class
                        // registered for that subclass. Java-side calls then dispatch into the
                        // subclass's overrides. The "()V" signature means that class must have a
                        // no-argument constructor.
                        if (GetType () != typeof (CircleOptions)) {
					// Creation is split into two steps. StartCreateInstance allocates the Java
					// object, and SetHandle attaches it to this wrapper before any constructor
					// code runs.
					SetHandle (Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"), Android.Runtime.JniHandleOwnership.TransferLocalRef);
					// The Java constructor runs only after the handle is attached. Any callbacks
					// made during construction can therefore find this .NET object.
					Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
                       }


                       // Exact-type path: the constructor ID is looked up on the first
                       // construction and reused on later ones.
                       if (id_ctor == System.IntPtr.Zero)
                               id_ctor = Android.Runtime.JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                       // Same allocate-then-construct order as the subclass path, but with the
                       // cached constructor ID of this class.
                       SetHandle (Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor), Android.Runtime.JniHandleOwnership.TransferLocalRef);
                       Android.Runtime.JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
               } finally {
               }
	}

		/// <summary>
		/// Cached delegate for the Java-to-.NET getCenter callback. It is built once by the handler
		/// factory below.
		/// </summary>
		static System.Delegate cb_getCenter;
		#pragma warning disable 0169
		/// <summary>
		/// The RegisterAttribute on Center names this method. The runtime calls it by that name
		/// when it registers native methods for a Java class that backs a .NET subclass.
		/// </summary>
		static System.Delegate GetGetCenterHandler ()
		{
			if (cb_getCenter == null)
				cb_getCenter = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<System.IntPtr, System.IntPtr, System.IntPtr>) n_GetCenter);
			return cb_getCenter;
		}

		/// <summary>
		/// Callback entry from Java. It finds the .NET object behind native__this, using
		/// DoNotTransfer because the Java caller still owns that reference. It then reads the
		/// virtual Center, so a subclass override runs, and returns a new local reference for Java
		/// to consume.
		/// </summary>
		static System.IntPtr n_GetCenter (System.IntPtr jnienv, System.IntPtr native__this)
		{
			return Android.Runtime.JNIEnv.ToLocalJniHandle (Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer).Center);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for getCenter, shared by all instances.
		/// </summary>
		static System.IntPtr id_getCenter;
		/// <summary>
		/// Returns a fresh wrapper for the LatLng that the Java getter hands back. The local
		/// reference it receives is transferred into that wrapper.
		/// </summary>
		public virtual unsafe Android.Gms.Maps.Model.LatLng Center {
			[Android.Runtime.RegisterAttribute ("getCenter", "()Lcom/google/android/gms/maps/model/LatLng;", "GetGetCenterHandler")]
			get {
				if (id_getCenter == IntPtr.Zero)
					id_getCenter = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getCenter", "()Lcom/google/android/gms/maps/model/LatLng;");
                        	// For an exact CircleOptions, an ordinary virtual call is correct. For
                        	// a subclass, a virtual call would land on the Java override, which
                        	// routes back into the .NET override; if that override calls base, the
                        	// two would recurse. The nonvirtual call on ThresholdClass runs this
                        	// class's Java implementation instead. That branch looks up the method
                        	// ID on each call rather than caching it.
                        	if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<Android.Gms.Maps.Model.LatLng> (Android.Runtime.JNIEnv.CallObjectMethod  (Handle, id_getCenter), Android.Runtime.JniHandleOwnership.TransferLocalRef);
	                else
				return global::Java.Lang.Object.GetObject<Android.Gms.Maps.Model.LatLng> (Android.Runtime.JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "getCenter", "()Lcom/google/android/gms/maps/model/LatLng;")), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET getData callback.
		/// </summary>
		static System.Delegate cb_getData;
		#pragma warning disable 0169
		static System.Delegate GetGetDataHandler ()
		{
			if (cb_getData == null)
				cb_getData = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<System.IntPtr, System.IntPtr, System.IntPtr>) n_GetData);
			return cb_getData;
		}

		/// <summary>
		/// Forwards a Java call of getData to the .NET Data property of the wrapped object and
		/// returns the result as a new local reference.
		/// </summary>
		static System.IntPtr n_GetData (System.IntPtr jnienv, System.IntPtr native__this)
		{
			return Android.Runtime.JNIEnv.ToLocalJniHandle (Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer).Data);
		}
#pragma warning restore 0169

		static System.IntPtr id_getData;
		/// <summary>
		/// Data comes back typed as Java.Lang.Object, so callers have to convert it to the Java
		/// type that was stored.
		/// </summary>
		public virtual unsafe Java.Lang.Object Data {
			[Android.Runtime.RegisterAttribute ("getData", "()Ljava/lang/Object;", "GetGetDataHandler")]
			get {
				if (id_getData == IntPtr.Zero)
					id_getData = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getData", "()Ljava/lang/Object;");
                        	if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<Java.Lang.Object> (Android.Runtime.JNIEnv.CallObjectMethod  (Handle, id_getData), Android.Runtime.JniHandleOwnership.TransferLocalRef);
	                else
				return global::Java.Lang.Object.GetObject<Java.Lang.Object> (Android.Runtime.JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "getData", "()Ljava/lang/Object;")), Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET getFillColor callback. Its delegate type returns an
		/// Int32 directly.
		/// </summary>
		static System.Delegate cb_getFillColor;
		#pragma warning disable 0169
		static System.Delegate GetGetFillColorHandler ()
		{
			if (cb_getFillColor == null)
				cb_getFillColor = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<System.IntPtr, System.IntPtr, System.Int32>) n_GetFillColor);
			return cb_getFillColor;
		}

		/// <summary>
		/// A primitive int crosses JNI by value, so no reference has to be created or released on
		/// return.
		/// </summary>
		static int n_GetFillColor (System.IntPtr jnienv, System.IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer).FillColor;
		}
#pragma warning restore 0169

		static System.IntPtr id_getFillColor;
		/// <summary>
		/// Reads the fill color as the raw int returned by the Java getter. Because it is a
		/// primitive, no wrapper or handle ownership is involved.
		/// </summary>
		public virtual unsafe int FillColor {
			[Android.Runtime.RegisterAttribute ("getFillColor", "()I", "GetGetFillColorHandler")]
			get {
				if (id_getFillColor == IntPtr.Zero)
					id_getFillColor = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getFillColor", "()I");
                        	if (GetType () == ThresholdType)
				return Android.Runtime.JNIEnv.CallIntMethod  (Handle, id_getFillColor);
	                else
				return Android.Runtime.JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "getFillColor", "()I"));
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET isClickable callback.
		/// </summary>
		static System.Delegate cb_isClickable;
		#pragma warning disable 0169
		static System.Delegate GetIsClickableHandler ()
		{
			if (cb_isClickable == null)
				cb_isClickable = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<System.IntPtr, System.IntPtr, bool>) n_IsClickable);
			return cb_isClickable;
		}

		/// <summary>
		/// Returns the virtual IsClickable value of the .NET object behind native__this, so a
		/// subclass override decides what Java sees.
		/// </summary>
		static bool n_IsClickable (System.IntPtr jnienv, System.IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer).IsClickable;
		}
#pragma warning restore 0169

		static System.IntPtr id_isClickable;
		/// <summary>
		/// Same virtual-or-nonvirtual dispatch as Center, but the JNI boolean result is returned as
		/// a C# bool.
		/// </summary>
		public virtual unsafe bool IsClickable {
			[Android.Runtime.RegisterAttribute ("isClickable", "()Z", "GetIsClickableHandler")]
			get {
				if (id_isClickable == IntPtr.Zero)
					id_isClickable = Android.Runtime.JNIEnv.GetMethodID (class_ref, "isClickable", "()Z");
                        	if (GetType () == ThresholdType)
				return Android.Runtime.JNIEnv.CallBooleanMethod  (Handle, id_isClickable);
	                else
				return Android.Runtime.JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "isClickable", "()Z"));
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET isVisible callback.
		/// </summary>
		static System.Delegate cb_isVisible;
		#pragma warning disable 0169
		static System.Delegate GetIsVisibleHandler ()
		{
			if (cb_isVisible == null)
				cb_isVisible = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<System.IntPtr, System.IntPtr, bool>) n_IsVisible);
			return cb_isVisible;
		}

		/// <summary>
		/// Forwards a Java call of isVisible to the virtual IsVisible property of the wrapped
		/// object.
		/// </summary>
		static bool n_IsVisible (System.IntPtr jnienv, System.IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer).IsVisible;
		}
#pragma warning restore 0169

		static System.IntPtr id_isVisible;
		/// <summary>
		/// Reads the visible flag through CallBooleanMethod, or through the nonvirtual form when
		/// the instance is a subclass.
		/// </summary>
		public virtual unsafe bool IsVisible {
			[Android.Runtime.RegisterAttribute ("isVisible", "()Z", "GetIsVisibleHandler")]
			get {
				if (id_isVisible == IntPtr.Zero)
					id_isVisible = Android.Runtime.JNIEnv.GetMethodID (class_ref, "isVisible", "()Z");
                        	if (GetType () == ThresholdType)
				return Android.Runtime.JNIEnv.CallBooleanMethod  (Handle, id_isVisible);
	                else
				return Android.Runtime.JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "isVisible", "()Z"));
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET getRadius callback. The delegate type returns a
		/// Double.
		/// </summary>
		static System.Delegate cb_getRadius;
		#pragma warning disable 0169
		static System.Delegate GetGetRadiusHandler ()
		{
			if (cb_getRadius == null)
				cb_getRadius = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<System.IntPtr, System.IntPtr, System.Double>) n_GetRadius);
			return cb_getRadius;
		}

		/// <summary>
		/// Passes the .NET Radius value straight back to Java as a double.
		/// </summary>
		static double n_GetRadius (System.IntPtr jnienv, System.IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer).Radius;
		}
#pragma warning restore 0169

		static System.IntPtr id_getRadius;
		/// <summary>
		/// Radius is read as the Java double result with no conversion applied.
		/// </summary>
		public virtual unsafe double Radius {
			[Android.Runtime.RegisterAttribute ("getRadius", "()D", "GetGetRadiusHandler")]
			get {
				if (id_getRadius == IntPtr.Zero)
					id_getRadius = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getRadius", "()D");
                        	if (GetType () == ThresholdType)
				return Android.Runtime.JNIEnv.CallDoubleMethod  (Handle, id_getRadius);
	                else
				return Android.Runtime.JNIEnv.CallNonvirtualDoubleMethod  (Handle, ThresholdClass, Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "getRadius", "()D"));
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET getStrokeColor callback.
		/// </summary>
		static System.Delegate cb_getStrokeColor;
		#pragma warning disable 0169
		static System.Delegate GetGetStrokeColorHandler ()
		{
			if (cb_getStrokeColor == null)
				cb_getStrokeColor = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<System.IntPtr, System.IntPtr, System.Int32>) n_GetStrokeColor);
			return cb_getStrokeColor;
		}

		/// <summary>
		/// Forwards a Java call of getStrokeColor to the virtual StrokeColor property.
		/// </summary>
		static int n_GetStrokeColor (System.IntPtr jnienv, System.IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer).StrokeColor;
		}
#pragma warning restore 0169

		static System.IntPtr id_getStrokeColor;
		/// <summary>
		/// Reads the stroke color as a raw int, the same way FillColor is read.
		/// </summary>
		public virtual unsafe int StrokeColor {
			[Android.Runtime.RegisterAttribute ("getStrokeColor", "()I", "GetGetStrokeColorHandler")]
			get {
				if (id_getStrokeColor == IntPtr.Zero)
					id_getStrokeColor = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getStrokeColor", "()I");
                        	if (GetType () == ThresholdType)
				return Android.Runtime.JNIEnv.CallIntMethod  (Handle, id_getStrokeColor);
	                else
				return Android.Runtime.JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "getStrokeColor", "()I"));
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET getStrokeWidth callback. The delegate type returns
		/// a Single.
		/// </summary>
		static System.Delegate cb_getStrokeWidth;
		#pragma warning disable 0169
		static System.Delegate GetGetStrokeWidthHandler ()
		{
			if (cb_getStrokeWidth == null)
				cb_getStrokeWidth = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<System.IntPtr, System.IntPtr, System.Single>) n_GetStrokeWidth);
			return cb_getStrokeWidth;
		}

		/// <summary>
		/// Returns the .NET StrokeWidth to Java as a float.
		/// </summary>
		static float n_GetStrokeWidth (System.IntPtr jnienv, System.IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer).StrokeWidth;
		}
#pragma warning restore 0169

		static System.IntPtr id_getStrokeWidth;
		/// <summary>
		/// Reads the Java float stroke width through CallFloatMethod, or the nonvirtual form for
		/// subclasses.
		/// </summary>
		public virtual unsafe float StrokeWidth {
			[Android.Runtime.RegisterAttribute ("getStrokeWidth", "()F", "GetGetStrokeWidthHandler")]
			get {
				if (id_getStrokeWidth == IntPtr.Zero)
					id_getStrokeWidth = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getStrokeWidth", "()F");
                        	if (GetType () == ThresholdType)
				return Android.Runtime.JNIEnv.CallFloatMethod  (Handle, id_getStrokeWidth);
	                else
				return Android.Runtime.JNIEnv.CallNonvirtualFloatMethod  (Handle, ThresholdClass, Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "getStrokeWidth", "()F"));
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET getZIndex callback.
		/// </summary>
		static System.Delegate cb_getZIndex;
		#pragma warning disable 0169
		static System.Delegate GetGetZIndexHandler ()
		{
			if (cb_getZIndex == null)
				cb_getZIndex = Android.Runtime.JNINativeWrapper.CreateDelegate ((Func<System.IntPtr, System.IntPtr, System.Single>) n_GetZIndex);
			return cb_getZIndex;
		}

		/// <summary>
		/// Forwards a Java call of getZIndex to the virtual ZIndex property.
		/// </summary>
		static float n_GetZIndex (System.IntPtr jnienv, System.IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, Android.Runtime.JniHandleOwnership.DoNotTransfer).ZIndex;
		}
#pragma warning restore 0169

		static System.IntPtr id_getZIndex;
		/// <summary>
		/// Reads the z-index as a Java float, with the same dispatch rule as the other getters.
		/// </summary>
		public virtual unsafe float ZIndex {
			[Android.Runtime.RegisterAttribute ("getZIndex", "()F", "GetGetZIndexHandler")]
			get {
				if (id_getZIndex == IntPtr.Zero)
					id_getZIndex = Android.Runtime.JNIEnv.GetMethodID (class_ref, "getZIndex", "()F");
                        	if (GetType () == ThresholdType)
				return Android.Runtime.JNIEnv.CallFloatMethod  (Handle, id_getZIndex);
	                else
				return Android.Runtime.JNIEnv.CallNonvirtualFloatMethod  (Handle, ThresholdClass, Android.Runtime.JNIEnv.GetMethodID (ThresholdClass, "getZIndex", "()F"));
			}
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET center(LatLng) callback. Its delegate type takes
		/// the this-handle and the argument handle and returns a handle.
		/// </summary>
		static Delegate cb_center_Lcom_google_android_gms_maps_model_LatLng_;
#pragma warning disable 0169
		static Delegate GetInvokeCenter_Lcom_google_android_gms_maps_model_LatLng_Handler ()
		{
			if (cb_center_Lcom_google_android_gms_maps_model_LatLng_ == null)
				cb_center_Lcom_google_android_gms_maps_model_LatLng_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_InvokeCenter_Lcom_google_android_gms_maps_model_LatLng_);
			return cb_center_Lcom_google_android_gms_maps_model_LatLng_;
		}

		/// <summary>
		/// Wraps both the target object and the LatLng argument with DoNotTransfer, because Java
		/// keeps ownership of those references. It calls the virtual InvokeCenter and returns the
		/// resulting CircleOptions as a new local reference.
		/// </summary>
		static IntPtr n_InvokeCenter_Lcom_google_android_gms_maps_model_LatLng_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			CircleOptions __this = global::Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Gms.Maps.Model.LatLng p0 = global::Java.Lang.Object.GetObject<global::Android.Gms.Maps.Model.LatLng> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.InvokeCenter (p0));
		}
#pragma warning restore 0169

		static IntPtr id_center_Lcom_google_android_gms_maps_model_LatLng_;
		/// <summary>
		/// Sets the center by calling the Java method center and returns the CircleOptions that
		/// method gives back, so calls can be chained.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("center", "(Lcom/google/android/gms/maps/model/LatLng;)Lcom/androidmapsextensions/CircleOptions;", "GetInvokeCenter_Lcom_google_android_gms_maps_model_LatLng_Handler")]
		public virtual unsafe Com.Androidmapsextensions.CircleOptions InvokeCenter (Android.Gms.Maps.Model.LatLng p0)
		{
			if (id_center_Lcom_google_android_gms_maps_model_LatLng_ == IntPtr.Zero)
				id_center_Lcom_google_android_gms_maps_model_LatLng_ = JNIEnv.GetMethodID (class_ref, "center", "(Lcom/google/android/gms/maps/model/LatLng;)Lcom/androidmapsextensions/CircleOptions;");
			// The argument array is allocated on the stack and holds one JValue. It is valid only
			// for the duration of this call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The returned object arrives as a local reference and is transferred into the wrapper
			// from GetObject. A chained call therefore operates on whatever object the Java method
			// returned.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallObjectMethod  (Handle, id_center_Lcom_google_android_gms_maps_model_LatLng_, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "center", "(Lcom/google/android/gms/maps/model/LatLng;)Lcom/androidmapsextensions/CircleOptions;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET clickable(boolean) callback.
		/// </summary>
		static Delegate cb_clickable_Z;
#pragma warning disable 0169
		static Delegate GetClickable_ZHandler ()
		{
			if (cb_clickable_Z == null)
				cb_clickable_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_Clickable_Z);
			return cb_clickable_Z;
		}

		/// <summary>
		/// The boolean argument arrives already converted to a C# bool, so only the target object
		/// has to be looked up.
		/// </summary>
		static IntPtr n_Clickable_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			CircleOptions __this = global::Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Clickable (p0));
		}
#pragma warning restore 0169

		static IntPtr id_clickable_Z;
		/// <summary>
		/// Passes the flag to the Java method clickable and returns the CircleOptions it yields,
		/// wrapped, for chaining.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("clickable", "(Z)Lcom/androidmapsextensions/CircleOptions;", "GetClickable_ZHandler")]
		public virtual unsafe Com.Androidmapsextensions.CircleOptions Clickable (bool p0)
		{
			if (id_clickable_Z == IntPtr.Zero)
				id_clickable_Z = JNIEnv.GetMethodID (class_ref, "clickable", "(Z)Lcom/androidmapsextensions/CircleOptions;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallObjectMethod  (Handle, id_clickable_Z, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clickable", "(Z)Lcom/androidmapsextensions/CircleOptions;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET data(Object) callback.
		/// </summary>
		static Delegate cb_data_Ljava_lang_Object_;
#pragma warning disable 0169
		static Delegate GetInvokeData_Ljava_lang_Object_Handler ()
		{
			if (cb_data_Ljava_lang_Object_ == null)
				cb_data_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_InvokeData_Ljava_lang_Object_);
			return cb_data_Ljava_lang_Object_;
		}

		/// <summary>
		/// Wraps the Java argument as a plain Java.Lang.Object without taking ownership and
		/// forwards it to the virtual InvokeData.
		/// </summary>
		static IntPtr n_InvokeData_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			CircleOptions __this = global::Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Object p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.InvokeData (p0));
		}
#pragma warning restore 0169

		static IntPtr id_data_Ljava_lang_Object_;
		/// <summary>
		/// Stores an arbitrary Java object as the circle's data. A .NET value has to be a
		/// Java.Lang.Object to be passed in, and Data returns it through the same Java type.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("data", "(Ljava/lang/Object;)Lcom/androidmapsextensions/CircleOptions;", "GetInvokeData_Ljava_lang_Object_Handler")]
		public virtual unsafe Com.Androidmapsextensions.CircleOptions InvokeData (Java.Lang.Object p0)
		{
			if (id_data_Ljava_lang_Object_ == IntPtr.Zero)
				id_data_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "data", "(Ljava/lang/Object;)Lcom/androidmapsextensions/CircleOptions;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallObjectMethod  (Handle, id_data_Ljava_lang_Object_, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "data", "(Ljava/lang/Object;)Lcom/androidmapsextensions/CircleOptions;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET fillColor(int) callback.
		/// </summary>
		static Delegate cb_fillColor_I;
#pragma warning disable 0169
		static Delegate GetInvokeFillColor_IHandler ()
		{
			if (cb_fillColor_I == null)
				cb_fillColor_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_InvokeFillColor_I);
			return cb_fillColor_I;
		}

		/// <summary>
		/// Forwards the int argument unchanged to the virtual InvokeFillColor and hands the
		/// resulting wrapper's handle back to Java.
		/// </summary>
		static IntPtr n_InvokeFillColor_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			CircleOptions __this = global::Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.InvokeFillColor (p0));
		}
#pragma warning restore 0169

		static IntPtr id_fillColor_I;
		/// <summary>
		/// Passes the color as a raw int to the Java method fillColor. No conversion or range check
		/// happens on this side.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("fillColor", "(I)Lcom/androidmapsextensions/CircleOptions;", "GetInvokeFillColor_IHandler")]
		public virtual unsafe Com.Androidmapsextensions.CircleOptions InvokeFillColor (int p0)
		{
			if (id_fillColor_I == IntPtr.Zero)
				id_fillColor_I = JNIEnv.GetMethodID (class_ref, "fillColor", "(I)Lcom/androidmapsextensions/CircleOptions;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallObjectMethod  (Handle, id_fillColor_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "fillColor", "(I)Lcom/androidmapsextensions/CircleOptions;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET radius(double) callback.
		/// </summary>
		static Delegate cb_radius_D;
#pragma warning disable 0169
		static Delegate GetInvokeRadius_DHandler ()
		{
			if (cb_radius_D == null)
				cb_radius_D = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, double, IntPtr>) n_InvokeRadius_D);
			return cb_radius_D;
		}

		/// <summary>
		/// Forwards the double argument to the virtual InvokeRadius and returns a new local
		/// reference to the result.
		/// </summary>
		static IntPtr n_InvokeRadius_D (IntPtr jnienv, IntPtr native__this, double p0)
		{
			CircleOptions __this = global::Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.InvokeRadius (p0));
		}
#pragma warning restore 0169

		static IntPtr id_radius_D;
		/// <summary>
		/// Passes the radius as a double to the Java method radius. The value is not checked on
		/// this side.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("radius", "(D)Lcom/androidmapsextensions/CircleOptions;", "GetInvokeRadius_DHandler")]
		public virtual unsafe Com.Androidmapsextensions.CircleOptions InvokeRadius (double p0)
		{
			if (id_radius_D == IntPtr.Zero)
				id_radius_D = JNIEnv.GetMethodID (class_ref, "radius", "(D)Lcom/androidmapsextensions/CircleOptions;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallObjectMethod  (Handle, id_radius_D, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "radius", "(D)Lcom/androidmapsextensions/CircleOptions;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET strokeColor(int) callback.
		/// </summary>
		static Delegate cb_strokeColor_I;
#pragma warning disable 0169
		static Delegate GetInvokeStrokeColor_IHandler ()
		{
			if (cb_strokeColor_I == null)
				cb_strokeColor_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_InvokeStrokeColor_I);
			return cb_strokeColor_I;
		}

		/// <summary>
		/// Forwards the int argument to the virtual InvokeStrokeColor.
		/// </summary>
		static IntPtr n_InvokeStrokeColor_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			CircleOptions __this = global::Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.InvokeStrokeColor (p0));
		}
#pragma warning restore 0169

		static IntPtr id_strokeColor_I;
		/// <summary>
		/// Sends the stroke color as a raw int and returns the chained CircleOptions, following the
		/// same pattern as InvokeFillColor.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("strokeColor", "(I)Lcom/androidmapsextensions/CircleOptions;", "GetInvokeStrokeColor_IHandler")]
		public virtual unsafe Com.Androidmapsextensions.CircleOptions InvokeStrokeColor (int p0)
		{
			if (id_strokeColor_I == IntPtr.Zero)
				id_strokeColor_I = JNIEnv.GetMethodID (class_ref, "strokeColor", "(I)Lcom/androidmapsextensions/CircleOptions;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallObjectMethod  (Handle, id_strokeColor_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "strokeColor", "(I)Lcom/androidmapsextensions/CircleOptions;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET strokeWidth(float) callback.
		/// </summary>
		static Delegate cb_strokeWidth_F;
#pragma warning disable 0169
		static Delegate GetInvokeStrokeWidth_FHandler ()
		{
			if (cb_strokeWidth_F == null)
				cb_strokeWidth_F = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float, IntPtr>) n_InvokeStrokeWidth_F);
			return cb_strokeWidth_F;
		}

		/// <summary>
		/// Forwards the float argument to the virtual InvokeStrokeWidth.
		/// </summary>
		static IntPtr n_InvokeStrokeWidth_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			CircleOptions __this = global::Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.InvokeStrokeWidth (p0));
		}
#pragma warning restore 0169

		static IntPtr id_strokeWidth_F;
		/// <summary>
		/// Passes the stroke width as a float to the Java method strokeWidth and wraps the
		/// CircleOptions it returns.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("strokeWidth", "(F)Lcom/androidmapsextensions/CircleOptions;", "GetInvokeStrokeWidth_FHandler")]
		public virtual unsafe Com.Androidmapsextensions.CircleOptions InvokeStrokeWidth (float p0)
		{
			if (id_strokeWidth_F == IntPtr.Zero)
				id_strokeWidth_F = JNIEnv.GetMethodID (class_ref, "strokeWidth", "(F)Lcom/androidmapsextensions/CircleOptions;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallObjectMethod  (Handle, id_strokeWidth_F, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "strokeWidth", "(F)Lcom/androidmapsextensions/CircleOptions;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET visible(boolean) callback.
		/// </summary>
		static Delegate cb_visible_Z;
#pragma warning disable 0169
		static Delegate GetVisible_ZHandler ()
		{
			if (cb_visible_Z == null)
				cb_visible_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_Visible_Z);
			return cb_visible_Z;
		}

		/// <summary>
		/// Forwards the bool argument to the virtual Visible method of the wrapped object.
		/// </summary>
		static IntPtr n_Visible_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			CircleOptions __this = global::Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Visible (p0));
		}
#pragma warning restore 0169

		static IntPtr id_visible_Z;
		/// <summary>
		/// Sets visibility through the Java method visible. The name has no Invoke prefix, unlike
		/// most of the other chaining methods, but it works the same way.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("visible", "(Z)Lcom/androidmapsextensions/CircleOptions;", "GetVisible_ZHandler")]
		public virtual unsafe Com.Androidmapsextensions.CircleOptions Visible (bool p0)
		{
			if (id_visible_Z == IntPtr.Zero)
				id_visible_Z = JNIEnv.GetMethodID (class_ref, "visible", "(Z)Lcom/androidmapsextensions/CircleOptions;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallObjectMethod  (Handle, id_visible_Z, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "visible", "(Z)Lcom/androidmapsextensions/CircleOptions;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for the Java-to-.NET zIndex(float) callback.
		/// </summary>
		static Delegate cb_zIndex_F;
#pragma warning disable 0169
		static Delegate GetInvokeZIndex_FHandler ()
		{
			if (cb_zIndex_F == null)
				cb_zIndex_F = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float, IntPtr>) n_InvokeZIndex_F);
			return cb_zIndex_F;
		}

		/// <summary>
		/// Forwards the float argument to the virtual InvokeZIndex and returns the resulting
		/// wrapper's handle.
		/// </summary>
		static IntPtr n_InvokeZIndex_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			CircleOptions __this = global::Java.Lang.Object.GetObject<CircleOptions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.InvokeZIndex (p0));
		}
#pragma warning restore 0169

		static IntPtr id_zIndex_F;
		/// <summary>
		/// Passes the z-index as a float to the Java method zIndex and returns the chained
		/// CircleOptions.
		/// </summary>
		[Android.Runtime.RegisterAttribute ("zIndex", "(F)Lcom/androidmapsextensions/CircleOptions;", "GetInvokeZIndex_FHandler")]
		public virtual unsafe Com.Androidmapsextensions.CircleOptions InvokeZIndex (float p0)
		{
			if (id_zIndex_F == IntPtr.Zero)
				id_zIndex_F = JNIEnv.GetMethodID (class_ref, "zIndex", "(F)Lcom/androidmapsextensions/CircleOptions;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallObjectMethod  (Handle, id_zIndex_F, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<Com.Androidmapsextensions.CircleOptions> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "zIndex", "(F)Lcom/androidmapsextensions/CircleOptions;"), __args), JniHandleOwnership.TransferLocalRef);
		}

	}
}
