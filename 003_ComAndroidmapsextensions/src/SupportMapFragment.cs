/*
 * Wraps a Java map fragment class for C# code through JNI. The Java class reference and each
 * method ID are looked up on first use and kept in static fields, and later calls are forwarded to
 * the Java object behind Handle. Instance members make a virtual call when the runtime type is
 * exactly this class, and a nonvirtual call on ThresholdClass when a C# subclass is involved. The
 * n_ methods carry calls the other way: Java reaches them through delegates from the Get...Handler
 * methods, and they find the managed wrapper and call its virtual member. The static NewInstance
 * methods call Java factories and wrap the object each one returns.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[global::Android.Runtime.Register ("com/androidmapsextensions/SupportMapFragment", DoNotGenerateAcw=true)]
	public class SupportMapFragment : global::Android.Gms.Maps.SupportMapFragment {
		/// <summary>
		/// Starts as zero; FindClass fills it through the ref argument on the first read of
		/// class_ref and returns the stored reference on later reads.
		/// </summary>
		internal 	new 	static	nint 		java_class_handle;
		internal 	new 	static 	nint			class_ref {
			get {
				return global::Android.Runtime.JNIEnv.FindClass ("com/androidmapsextensions/SupportMapFragment", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType are compared with GetType() in every instance member to
		/// choose between virtual and nonvirtual calls.
		/// </summary>
		protected override nint ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (SupportMapFragment); }
		}

		/// <summary>
		/// Used when an existing Java object must be wrapped; transfer decides whether this wrapper
		/// takes over the passed reference.
		/// </summary>
		protected SupportMapFragment (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.androidmapsextensions']/class[@name='SupportMapFragment']/constructor[@name='SupportMapFragment' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public SupportMapFragment () : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A set Handle means a Java object is already attached, so creating a second one here
			// would leave the first without a wrapper.
			if (Handle != IntPtr.Zero)
				return;

			// A C# subclass needs a Java object of its own peer type, so creation goes by the
			// managed type and signature instead of the cached id_ctor of this class.
			if (GetType () != typeof (SupportMapFragment)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			if (id_ctor == IntPtr.Zero)
				id_ctor = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// TransferLocalRef hands the local reference from StartCreateInstance to this wrapper;
			// FinishCreateInstance then runs the Java constructor on it.
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		/// <summary>
		/// Holds the delegate once it is made, so each request for the handler returns the same
		/// object and it stays referenced while Java may call it.
		/// </summary>
		static Delegate cb_getExtendedMap;
		#pragma warning disable 0169
		static Delegate GetGetExtendedMapHandler ()
		{
			if (cb_getExtendedMap == null)
				cb_getExtendedMap = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExtendedMap);
			return cb_getExtendedMap;
		}

		/// <summary>
		/// Java calls this when its getExtendedMap reaches managed code; the result has to leave as
		/// a raw handle.
		/// </summary>
		static IntPtr n_GetExtendedMap (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because the reference to the Java object belongs to the calling Java
			// frame, not to this wrapper.
			global::Com.Androidmapsextensions.SupportMapFragment __this = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.SupportMapFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads the virtual ExtendedMap so a C# override runs, then returns a new local
			// reference that Java can use.
			return JNIEnv.ToLocalJniHandle (__this.ExtendedMap);
		}
#pragma warning restore 0169

		static IntPtr id_getExtendedMap;
		public virtual unsafe global::Com.Androidmapsextensions.IGoogleMap ExtendedMap {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/class[@name='SupportMapFragment']/method[@name='getExtendedMap' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getExtendedMap", "()Lcom/androidmapsextensions/GoogleMap;", "GetGetExtendedMapHandler")]
			get {
				// The lookup matches both the name and the JNI signature, and only runs while the
				// cached ID is still zero.
				if (id_getExtendedMap == IntPtr.Zero)
					id_getExtendedMap = JNIEnv.GetMethodID (class_ref, "getExtendedMap", "()Lcom/androidmapsextensions/GoogleMap;");
				// Example: a subclass overrides ExtendedMap and calls base; GetType() then
				// differs, and the nonvirtual call runs the Java method of this class. A virtual
				// call would reach the override again. Unlike the cached branch, this one looks up
				// its method ID on every call.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IGoogleMap> (JNIEnv.CallObjectMethod  (Handle, id_getExtendedMap), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IGoogleMap> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExtendedMap", "()Lcom/androidmapsextensions/GoogleMap;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getExtendedMapAsync_Lcom_androidmapsextensions_OnMapReadyCallback_;
#pragma warning disable 0169
		static Delegate GetGetExtendedMapAsync_Lcom_androidmapsextensions_OnMapReadyCallback_Handler ()
		{
			if (cb_getExtendedMapAsync_Lcom_androidmapsextensions_OnMapReadyCallback_ == null)
				cb_getExtendedMapAsync_Lcom_androidmapsextensions_OnMapReadyCallback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_GetExtendedMapAsync_Lcom_androidmapsextensions_OnMapReadyCallback_);
			return cb_getExtendedMapAsync_Lcom_androidmapsextensions_OnMapReadyCallback_;
		}

		/// <summary>
		/// Wraps both incoming handles without taking ownership, then calls the virtual method so a
		/// C# override handles the request.
		/// </summary>
		static void n_GetExtendedMapAsync_Lcom_androidmapsextensions_OnMapReadyCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Androidmapsextensions.SupportMapFragment __this = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.SupportMapFragment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Androidmapsextensions.IOnMapReadyCallback p0 = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.IOnMapReadyCallback> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.GetExtendedMapAsync (p0);
		}
#pragma warning restore 0169

		static IntPtr id_getExtendedMapAsync_Lcom_androidmapsextensions_OnMapReadyCallback_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/class[@name='SupportMapFragment']/method[@name='getExtendedMapAsync' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.OnMapReadyCallback']]"
		[global::Android.Runtime.Register ("getExtendedMapAsync", "(Lcom/androidmapsextensions/OnMapReadyCallback;)V", "GetGetExtendedMapAsync_Lcom_androidmapsextensions_OnMapReadyCallback_Handler")]
		public virtual unsafe void GetExtendedMapAsync (global::Com.Androidmapsextensions.IOnMapReadyCallback p0)
		{
			if (id_getExtendedMapAsync_Lcom_androidmapsextensions_OnMapReadyCallback_ == IntPtr.Zero)
				id_getExtendedMapAsync_Lcom_androidmapsextensions_OnMapReadyCallback_ = JNIEnv.GetMethodID (class_ref, "getExtendedMapAsync", "(Lcom/androidmapsextensions/OnMapReadyCallback;)V");
			// The array size matches the single parameter in the JNI signature; JValue carries p0
			// as its Java handle.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Makes the same virtual or nonvirtual choice as ExtendedMap, for the same reason.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_getExtendedMapAsync_Lcom_androidmapsextensions_OnMapReadyCallback_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExtendedMapAsync", "(Lcom/androidmapsextensions/OnMapReadyCallback;)V"), __args);
		}

		static IntPtr id_newInstance;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/class[@name='SupportMapFragment']/method[@name='newInstance' and count(parameter)=0]"
		[global::Android.Runtime.Register ("newInstance", "()Lcom/androidmapsextensions/SupportMapFragment;", "")]
		public static unsafe global::Com.Androidmapsextensions.SupportMapFragment NewInstance ()
		{
			// Static methods need GetStaticMethodID; this ID is cached the same way as the
			// instance ones.
			if (id_newInstance == IntPtr.Zero)
				id_newInstance = JNIEnv.GetStaticMethodID (class_ref, "newInstance", "()Lcom/androidmapsextensions/SupportMapFragment;");
			// TransferLocalRef lets the wrapper take over the local reference returned by the Java
			// factory.
			return global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.SupportMapFragment> (JNIEnv.CallStaticObjectMethod  (class_ref, id_newInstance), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_newInstance_Lcom_google_android_gms_maps_GoogleMapOptions_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/class[@name='SupportMapFragment']/method[@name='newInstance' and count(parameter)=1 and parameter[1][@type='com.google.android.gms.maps.GoogleMapOptions']]"
		[global::Android.Runtime.Register ("newInstance", "(Lcom/google/android/gms/maps/GoogleMapOptions;)Lcom/androidmapsextensions/SupportMapFragment;", "")]
		public static unsafe global::Com.Androidmapsextensions.SupportMapFragment NewInstance (global::Android.Gms.Maps.GoogleMapOptions p0)
		{
			if (id_newInstance_Lcom_google_android_gms_maps_GoogleMapOptions_ == IntPtr.Zero)
				id_newInstance_Lcom_google_android_gms_maps_GoogleMapOptions_ = JNIEnv.GetStaticMethodID (class_ref, "newInstance", "(Lcom/google/android/gms/maps/GoogleMapOptions;)Lcom/androidmapsextensions/SupportMapFragment;");
			// One stack slot for the options argument, as the signature declares one parameter.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The call goes to class_ref directly because a static factory has no instance to
			// dispatch through.
			return global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.SupportMapFragment> (JNIEnv.CallStaticObjectMethod  (class_ref, id_newInstance_Lcom_google_android_gms_maps_GoogleMapOptions_, __args), JniHandleOwnership.TransferLocalRef);
		}

	}

}
