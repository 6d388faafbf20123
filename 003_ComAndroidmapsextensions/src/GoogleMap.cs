/*
 * Lets managed code call Java listener objects of the extension's GoogleMap, and lets Java call
 * back into managed implementations of the same interfaces. Each invoker class checks an incoming
 * handle against its Java interface class and keeps a global reference to the object's runtime
 * class. It looks up each Java method ID on first use and passes arguments through a
 * stack-allocated JValue buffer. The static n_ methods run the other way: they take raw JNI
 * handles, find the managed object and dispatch to its interface method, through delegates built
 * once and cached by the Get...Handler methods. The event-args classes carry the marker argument
 * for managed events, and marker click adds a writable Handled flag.
 */
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Runtime;
using Com.Androidmapsextensions;
using System;
using System.Runtime.CompilerServices;
using Type = System.Type;


#region GenPath #0
namespace Com.Androidmapsextensions
{
#region GenPath #0
    /// <summary>
    /// Wraps an existing Java object that implements the map click listener. DoNotGenerateAcw means
    /// no Java-side wrapper class is produced for this type, because it only fronts Java instances.
    /// It also implements the Google Maps click listener interface, so one wrapper serves both
    /// interfaces.
    /// </summary>
    [Register("com/androidmapsextensions/GoogleMap$OnMapClickListener", DoNotGenerateAcw = true)]
    internal class IGoogleMapOnMapClickListenerInvoker : Java.Lang.Object, IGoogleMapOnMapClickListener, Android.Gms.Maps.GoogleMap.IOnMapClickListener, IJavaObject, IDisposable
    {
        #region static delegate cache
        /// <summary>
        /// Built on the first request and then shared by every instance, because the field is
        /// static.
        /// </summary>
        static System.Delegate cb_onMapClick_Lcom_google_android_gms_maps_model_LatLng_;
        #endregion
        /// <summary>
        /// Global reference to the wrapped object's runtime Java class. Method IDs are resolved
        /// against it. Dispose deletes it, and zero means released.
        /// </summary>
        nint class_ref;

        /// <summary>
        /// The Java.Lang.Object base uses this class and ThresholdType to decide how to resolve
        /// calls. This class returns the wrapped object's own class, not the interface class.
        /// </summary>
        protected override nint ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(IGoogleMapOnMapClickListenerInvoker); }
        }

        /// <summary>
        /// Returns the managed object for a Java handle. The transfer value says whether the
        /// caller's JNI reference is taken over or left alone.
        /// </summary>
        public static IGoogleMapOnMapClickListener GetObject(nint handle, JniHandleOwnership transfer)
        {
            return GetObject<IGoogleMapOnMapClickListener>(handle, transfer);
        }

        /// <summary>
        /// Runs inside the base-constructor argument list, so a handle of the wrong Java type
        /// throws InvalidCastException before any wrapper state exists. The message names the
        /// actual Java class.
        /// </summary>
        static nint Validate(nint handle)
        {
            if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance(handle), "com.androidmapsextensions.GoogleMap.OnMapClickListener"));
            return handle;
        }
        /// <summary>
        /// Deletes the class reference only if it is set, then zeroes it, so a second Dispose skips
        /// the delete. Base disposal runs last, after the handle-dependent cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.class_ref != System.IntPtr.Zero)
                JNIEnv.DeleteGlobalRef(this.class_ref);
            this.class_ref = System.IntPtr.Zero;
            base.Dispose (disposing);
        }
        public IGoogleMapOnMapClickListenerInvoker(nint handle, JniHandleOwnership transfer)
            : base(Validate(handle), transfer)
        {
            // GetObjectClass returns a local reference, which is valid only in the current JNI
            // frame. It is promoted to a global reference so it can be kept across calls. The
            // local one is then freed so it does not hold a slot in the local reference table.
            nint local_ref = JNIEnv.GetObjectClass(((Java.Lang.Object)(this)).Handle);
            this.class_ref = JNIEnv.NewGlobalRef(local_ref);
            JNIEnv.DeleteLocalRef(local_ref);
        }
        #region static callback
        /// <summary>
        /// Builds the delegate on first request. The Action shape (env, this, argument) must match
        /// the Java method's one object parameter and void return.
        /// </summary>
        static System.Delegate GetOnMapClick_Lcom_google_android_gms_maps_model_LatLng_Handler()
        {
            if (cb_onMapClick_Lcom_google_android_gms_maps_model_LatLng_ == null)
                cb_onMapClick_Lcom_google_android_gms_maps_model_LatLng_ = JNINativeWrapper.CreateDelegate((System.Action<nint, nint, nint>)n_OnMapClick_Lcom_google_android_gms_maps_model_LatLng_);
            return cb_onMapClick_Lcom_google_android_gms_maps_model_LatLng_;
        }

        /// <summary>
        /// Entry point for calls from Java. Both handles are borrowed (DoNotTransfer), so no JNI
        /// references are released here. The Java object is mapped to its managed implementation,
        /// the LatLng handle is wrapped, and OnMapClick on that implementation does the work.
        /// </summary>
        static void n_OnMapClick_Lcom_google_android_gms_maps_model_LatLng_(nint jnienv, nint native__this, nint native_p0)
        {
            var __this = Java.Lang.Object.GetObject<IGoogleMapOnMapClickListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = Java.Lang.Object.GetObject<LatLng>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnMapClick(p0);
        }
        #endregion
        /// <summary>
        /// Cached per instance. IntPtr.Zero means the ID has not been looked up yet, so the first
        /// call pays for GetMethodID and later calls reuse it.
        /// </summary>
        IntPtr id_onMapClick_Lcom_google_android_gms_maps_model_LatLng_;
        /// <summary>
        /// Calls onMapClick on the wrapped Java object. The signature string says it takes one
        /// LatLng and returns void, and it must match the Java declaration exactly or the lookup
        /// fails.
        /// </summary>
        public unsafe void OnMapClick(LatLng p0)
        {
            if (id_onMapClick_Lcom_google_android_gms_maps_model_LatLng_ == IntPtr.Zero)
                id_onMapClick_Lcom_google_android_gms_maps_model_LatLng_ = JNIEnv.GetMethodID(class_ref, "onMapClick", "(Lcom/google/android/gms/maps/model/LatLng;)V");
            // The buffer lives only for this call and needs no heap allocation. It has one slot
            // because the signature has one parameter.
            JValue* __args = stackalloc JValue[1];
            __args [0] = new JValue (p0);
            JNIEnv.CallVoidMethod(((Java.Lang.Object)(this)).Handle, id_onMapClick_Lcom_google_android_gms_maps_model_LatLng_, __args);
        }

        /// <summary>
        /// Static initializer that finds the interface class once. Validate tests every incoming
        /// handle against it.
        /// </summary>
        static nint java_class_ref = JNIEnv.FindClass("com/androidmapsextensions/GoogleMap$OnMapClickListener");
    }
    /// <summary>
    /// Same pattern as the click invoker, for a callback that takes no arguments and returns void.
    /// </summary>
    [Register("com/androidmapsextensions/GoogleMap$OnMapLoadedCallback", DoNotGenerateAcw = true)]
    internal class IGoogleMapOnMapLoadedCallbackInvoker : Java.Lang.Object, IGoogleMapOnMapLoadedCallback, Android.Gms.Maps.GoogleMap.IOnMapLoadedCallback, IJavaObject, IDisposable
    {
        #region static delegate cache
        static System.Delegate cb_onMapLoaded;
        #endregion
        nint class_ref;

        protected override nint ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(IGoogleMapOnMapLoadedCallbackInvoker); }
        }

        public static IGoogleMapOnMapLoadedCallback GetObject(nint handle, JniHandleOwnership transfer)
        {
            return GetObject<IGoogleMapOnMapLoadedCallback>(handle, transfer);
        }

        static nint Validate(nint handle)
        {
            if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance(handle), "com.androidmapsextensions.GoogleMap.OnMapLoadedCallback"));
            return handle;
        }
        protected override void Dispose(bool disposing)
        {
            if (this.class_ref != System.IntPtr.Zero)
                JNIEnv.DeleteGlobalRef(this.class_ref);
            this.class_ref = System.IntPtr.Zero;
            base.Dispose (disposing);
        }
        public IGoogleMapOnMapLoadedCallbackInvoker(nint handle, JniHandleOwnership transfer)
            : base(Validate(handle), transfer)
        {
            nint local_ref = JNIEnv.GetObjectClass(((Java.Lang.Object)(this)).Handle);
            this.class_ref = JNIEnv.NewGlobalRef(local_ref);
            JNIEnv.DeleteLocalRef(local_ref);
        }
        #region static callback
        /// <summary>
        /// Uses the two-argument Action (env, this), because onMapLoaded has no parameters to
        /// convert.
        /// </summary>
        static System.Delegate GetOnMapLoadedHandler()
        {
            if (cb_onMapLoaded == null)
                cb_onMapLoaded = JNINativeWrapper.CreateDelegate((System.Action<nint, nint>)n_OnMapLoaded);
            return cb_onMapLoaded;
        }

        /// <summary>
        /// The only work is mapping the borrowed Java handle to its managed implementation and
        /// calling OnMapLoaded.
        /// </summary>
        static void n_OnMapLoaded(nint jnienv, nint native__this)
        {
            var __this = Java.Lang.Object.GetObject<IGoogleMapOnMapLoadedCallback>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnMapLoaded();
        }
        #endregion
        IntPtr id_onMapLoaded;
        /// <summary>
        /// Uses signature "()V" and passes no argument buffer, so no stackalloc is needed.
        /// </summary>
        public void OnMapLoaded()
        {
            if (id_onMapLoaded == IntPtr.Zero)
                id_onMapLoaded = JNIEnv.GetMethodID(class_ref, "onMapLoaded", "()V");
            JNIEnv.CallVoidMethod(((Java.Lang.Object)(this)).Handle, id_onMapLoaded);
        }

        static nint java_class_ref = JNIEnv.FindClass("com/androidmapsextensions/GoogleMap$OnMapLoadedCallback");
    }
    /// <summary>
    /// Same shape as the click invoker, but for long clicks. It also implements the Google Maps
    /// long-click interface.
    /// </summary>
    [Register("com/androidmapsextensions/GoogleMap$OnMapLongClickListener", DoNotGenerateAcw = true)]
    internal class IGoogleMapOnMapLongClickListenerInvoker : Java.Lang.Object, IGoogleMapOnMapLongClickListener, Android.Gms.Maps.GoogleMap.IOnMapLongClickListener, IJavaObject, IDisposable
    {
        #region static delegate cache
        static System.Delegate cb_onMapLongClick_Lcom_google_android_gms_maps_model_LatLng_;
        #endregion
        nint class_ref;

        protected override nint ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(IGoogleMapOnMapLongClickListenerInvoker); }
        }

        public static IGoogleMapOnMapLongClickListener GetObject(nint handle, JniHandleOwnership transfer)
        {
            return GetObject<IGoogleMapOnMapLongClickListener>(handle, transfer);
        }

        static nint Validate(nint handle)
        {
            if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance(handle), "com.androidmapsextensions.GoogleMap.OnMapLongClickListener"));
            return handle;
        }
        protected override void Dispose(bool disposing)
        {
            if (this.class_ref != System.IntPtr.Zero)
                JNIEnv.DeleteGlobalRef(this.class_ref);
            this.class_ref = System.IntPtr.Zero;
            base.Dispose (disposing);
        }
        public IGoogleMapOnMapLongClickListenerInvoker(nint handle, JniHandleOwnership transfer)
            : base(Validate(handle), transfer)
        {
            nint local_ref = JNIEnv.GetObjectClass(((Java.Lang.Object)(this)).Handle);
            this.class_ref = JNIEnv.NewGlobalRef(local_ref);
            JNIEnv.DeleteLocalRef(local_ref);
        }
        #region static callback
        static System.Delegate GetOnMapLongClick_Lcom_google_android_gms_maps_model_LatLng_Handler()
        {
            if (cb_onMapLongClick_Lcom_google_android_gms_maps_model_LatLng_ == null)
                cb_onMapLongClick_Lcom_google_android_gms_maps_model_LatLng_ = JNINativeWrapper.CreateDelegate((System.Action<nint, nint, nint>)n_OnMapLongClick_Lcom_google_android_gms_maps_model_LatLng_);
            return cb_onMapLongClick_Lcom_google_android_gms_maps_model_LatLng_;
        }

        /// <summary>
        /// Wraps both borrowed handles without taking ownership, then forwards the LatLng to the
        /// managed OnMapLongClick.
        /// </summary>
        static void n_OnMapLongClick_Lcom_google_android_gms_maps_model_LatLng_(nint jnienv, nint native__this, nint native_p0)
        {
            var __this = Java.Lang.Object.GetObject<IGoogleMapOnMapLongClickListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = Java.Lang.Object.GetObject<LatLng>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnMapLongClick(p0);
        }
        #endregion
        IntPtr id_onMapLongClick_Lcom_google_android_gms_maps_model_LatLng_;
        /// <summary>
        /// Looks up onMapLongClick lazily, then passes the LatLng in a one-slot JValue buffer.
        /// </summary>
        public unsafe void OnMapLongClick(LatLng p0)
        {
            if (id_onMapLongClick_Lcom_google_android_gms_maps_model_LatLng_ == IntPtr.Zero)
                id_onMapLongClick_Lcom_google_android_gms_maps_model_LatLng_ = JNIEnv.GetMethodID(class_ref, "onMapLongClick", "(Lcom/google/android/gms/maps/model/LatLng;)V");
            JValue* __args = stackalloc JValue[1];
            __args [0] = new JValue (p0);
            JNIEnv.CallVoidMethod(((Java.Lang.Object)(this)).Handle, id_onMapLongClick_Lcom_google_android_gms_maps_model_LatLng_, __args);
        }

        static nint java_class_ref = JNIEnv.FindClass("com/androidmapsextensions/GoogleMap$OnMapLongClickListener");
    }
#endregion

#region GenPath #0
    /// <summary>
    /// Implements only the extension's listener interface. Its callback takes the extension's own
    /// Marker type, not a Google Maps one.
    /// </summary>
    [Register("com/androidmapsextensions/GoogleMap$OnMarkerClickListener", DoNotGenerateAcw = true)]
    internal class IGoogleMapOnMarkerClickListenerInvoker : Java.Lang.Object, IGoogleMapOnMarkerClickListener, IJavaObject, IDisposable
    {
        #region static delegate cache
        static System.Delegate cb_onMarkerClick_Lcom_androidmapsextensions_Marker_;
        #endregion
        nint class_ref;

        protected override nint ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(IGoogleMapOnMarkerClickListenerInvoker); }
        }

        public static IGoogleMapOnMarkerClickListener GetObject(nint handle, JniHandleOwnership transfer)
        {
            return GetObject<IGoogleMapOnMarkerClickListener>(handle, transfer);
        }

        static nint Validate(nint handle)
        {
            if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance(handle), "com.androidmapsextensions.GoogleMap.OnMarkerClickListener"));
            return handle;
        }
        protected override void Dispose(bool disposing)
        {
            if (this.class_ref != System.IntPtr.Zero)
                JNIEnv.DeleteGlobalRef(this.class_ref);
            this.class_ref = System.IntPtr.Zero;
            base.Dispose (disposing);
        }
        public IGoogleMapOnMarkerClickListenerInvoker(nint handle, JniHandleOwnership transfer)
            : base(Validate(handle), transfer)
        {
            nint local_ref = JNIEnv.GetObjectClass(((Java.Lang.Object)(this)).Handle);
            this.class_ref = JNIEnv.NewGlobalRef(local_ref);
            JNIEnv.DeleteLocalRef(local_ref);
        }
        #region static callback
        static System.Delegate GetOnMarkerClick_Lcom_androidmapsextensions_Marker_Handler()
        {
            // A Func with a bool result, unlike the void listeners, so the managed answer can go
            // back to the Java caller.
            if (cb_onMarkerClick_Lcom_androidmapsextensions_Marker_ == null)
                cb_onMarkerClick_Lcom_androidmapsextensions_Marker_ = JNINativeWrapper.CreateDelegate((System.Func<nint, nint, nint, bool>)n_OnMarkerClick_Lcom_androidmapsextensions_Marker_);
            return cb_onMarkerClick_Lcom_androidmapsextensions_Marker_;
        }

        /// <summary>
        /// Wraps the marker handle as the extension's IMarker interface and returns the managed
        /// handler's result unchanged to Java.
        /// </summary>
        static bool n_OnMarkerClick_Lcom_androidmapsextensions_Marker_(nint jnienv, nint native__this, nint native_p0)
        {
            var __this = Java.Lang.Object.GetObject<IGoogleMapOnMarkerClickListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = Java.Lang.Object.GetObject<IMarker>(native_p0, JniHandleOwnership.DoNotTransfer);
            var __ret = __this.OnMarkerClick(p0);
            return __ret;
        }
        #endregion
        IntPtr id_onMarkerClick_Lcom_androidmapsextensions_Marker_;
        /// <summary>
        /// The signature ends in Z (boolean), so the call goes through CallBooleanMethod. Its
        /// result is passed straight back to the caller.
        /// </summary>
        public unsafe bool OnMarkerClick(IMarker p0)
        {
            if (id_onMarkerClick_Lcom_androidmapsextensions_Marker_ == IntPtr.Zero)
                id_onMarkerClick_Lcom_androidmapsextensions_Marker_ = JNIEnv.GetMethodID(class_ref, "onMarkerClick", "(Lcom/androidmapsextensions/Marker;)Z");
            JValue* __args = stackalloc JValue[1];
            __args [0] = new JValue (p0);
            bool __ret = JNIEnv.CallBooleanMethod(((Java.Lang.Object)(this)).Handle, id_onMarkerClick_Lcom_androidmapsextensions_Marker_, __args);
            return __ret;
        }

        static nint java_class_ref = JNIEnv.FindClass("com/androidmapsextensions/GoogleMap$OnMarkerClickListener");
    }
#endregion

#region GenPath #0
    /// <summary>
    /// Carries a clicked marker for a managed event. P0 is fixed at construction, while Handled
    /// stays writable afterwards.
    /// </summary>
    public class GoogleMapOnMarkerClickEventArgs : EventArgs
    {
        public GoogleMapOnMarkerClickEventArgs(bool handled, IMarker p0)
        {
            this.handled = handled;
            this.p0 = p0;
        }
        
        bool handled;
        /// <summary>
        /// The setter lets code that receives these args change the value given to the constructor.
        /// </summary>
        public bool Handled
        {
            get { return handled; }
            set { this.handled = value; }
        }
        
        IMarker p0;
        public IMarker P0
        {
            get { return p0; }
        }
    }
#endregion

#region GenPath #0
    /// <summary>
    /// Wraps the Java drag listener. It has three independent callbacks: start, drag and end. Each
    /// has its own delegate cache, method ID and n_ entry point, and this class does not enforce
    /// any order among them.
    /// </summary>
    [Register("com/androidmapsextensions/GoogleMap$OnMarkerDragListener", DoNotGenerateAcw = true)]
    internal class IGoogleMapOnMarkerDragListenerInvoker : Java.Lang.Object, IGoogleMapOnMarkerDragListener, IJavaObject, IDisposable
    {
        #region static delegate cache
        /// <summary>
        /// One static cache per callback. Each is filled on its own first request.
        /// </summary>
        static System.Delegate cb_onMarkerDrag_Lcom_androidmapsextensions_Marker_;
        static System.Delegate cb_onMarkerDragEnd_Lcom_androidmapsextensions_Marker_;
        static System.Delegate cb_onMarkerDragStart_Lcom_androidmapsextensions_Marker_;
        #endregion
        nint class_ref;

        protected override nint ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(IGoogleMapOnMarkerDragListenerInvoker); }
        }

        public static IGoogleMapOnMarkerDragListener GetObject(nint handle, JniHandleOwnership transfer)
        {
            return GetObject<IGoogleMapOnMarkerDragListener>(handle, transfer);
        }

        static nint Validate(nint handle)
        {
            if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance(handle), "com.androidmapsextensions.GoogleMap.OnMarkerDragListener"));
            return handle;
        }
        protected override void Dispose(bool disposing)
        {
            if (this.class_ref != System.IntPtr.Zero)
                JNIEnv.DeleteGlobalRef(this.class_ref);
            this.class_ref = System.IntPtr.Zero;
            base.Dispose (disposing);
        }
        public IGoogleMapOnMarkerDragListenerInvoker(nint handle, JniHandleOwnership transfer)
            : base(Validate(handle), transfer)
        {
            nint local_ref = JNIEnv.GetObjectClass(((Java.Lang.Object)(this)).Handle);
            this.class_ref = JNIEnv.NewGlobalRef(local_ref);
            JNIEnv.DeleteLocalRef(local_ref);
        }
        #region static callback
        static System.Delegate GetOnMarkerDrag_Lcom_androidmapsextensions_Marker_Handler()
        {
            if (cb_onMarkerDrag_Lcom_androidmapsextensions_Marker_ == null)
                cb_onMarkerDrag_Lcom_androidmapsextensions_Marker_ = JNINativeWrapper.CreateDelegate((System.Action<nint, nint, nint>)n_OnMarkerDrag_Lcom_androidmapsextensions_Marker_);
            return cb_onMarkerDrag_Lcom_androidmapsextensions_Marker_;
        }

        /// <summary>
        /// Forwards each drag update from Java to the managed OnMarkerDrag. Both handles are
        /// borrowed.
        /// </summary>
        static void n_OnMarkerDrag_Lcom_androidmapsextensions_Marker_(nint jnienv, nint native__this, nint native_p0)
        {
            var __this = Java.Lang.Object.GetObject<IGoogleMapOnMarkerDragListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = Java.Lang.Object.GetObject<IMarker>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnMarkerDrag(p0);
        }
        #endregion
        IntPtr id_onMarkerDrag_Lcom_androidmapsextensions_Marker_;
        /// <summary>
        /// Looks up onMarkerDrag with a Marker parameter and void return, then calls it on the
        /// wrapped object.
        /// </summary>
        public unsafe void OnMarkerDrag(IMarker p0)
        {
            if (id_onMarkerDrag_Lcom_androidmapsextensions_Marker_ == IntPtr.Zero)
                id_onMarkerDrag_Lcom_androidmapsextensions_Marker_ = JNIEnv.GetMethodID(class_ref, "onMarkerDrag", "(Lcom/androidmapsextensions/Marker;)V");
            JValue* __args = stackalloc JValue[1];
            __args [0] = new JValue (p0);
            JNIEnv.CallVoidMethod(((Java.Lang.Object)(this)).Handle, id_onMarkerDrag_Lcom_androidmapsextensions_Marker_, __args);
        }
        #region static callback
        static System.Delegate GetOnMarkerDragEnd_Lcom_androidmapsextensions_Marker_Handler()
        {
            if (cb_onMarkerDragEnd_Lcom_androidmapsextensions_Marker_ == null)
                cb_onMarkerDragEnd_Lcom_androidmapsextensions_Marker_ = JNINativeWrapper.CreateDelegate((System.Action<nint, nint, nint>)n_OnMarkerDragEnd_Lcom_androidmapsextensions_Marker_);
            return cb_onMarkerDragEnd_Lcom_androidmapsextensions_Marker_;
        }

        /// <summary>
        /// Forwards the end of a drag to the managed OnMarkerDragEnd, wrapping the marker handle as
        /// IMarker without taking ownership.
        /// </summary>
        static void n_OnMarkerDragEnd_Lcom_androidmapsextensions_Marker_(nint jnienv, nint native__this, nint native_p0)
        {
            var __this = Java.Lang.Object.GetObject<IGoogleMapOnMarkerDragListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = Java.Lang.Object.GetObject<IMarker>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnMarkerDragEnd(p0);
        }
        #endregion
        IntPtr id_onMarkerDragEnd_Lcom_androidmapsextensions_Marker_;
        /// <summary>
        /// Looks up onMarkerDragEnd on first use, caches its ID, and passes the marker as the
        /// single argument.
        /// </summary>
        public unsafe void OnMarkerDragEnd(IMarker p0)
        {
            if (id_onMarkerDragEnd_Lcom_androidmapsextensions_Marker_ == IntPtr.Zero)
                id_onMarkerDragEnd_Lcom_androidmapsextensions_Marker_ = JNIEnv.GetMethodID(class_ref, "onMarkerDragEnd", "(Lcom/androidmapsextensions/Marker;)V");
            JValue* __args = stackalloc JValue[1];
            __args [0] = new JValue (p0);
            JNIEnv.CallVoidMethod(((Java.Lang.Object)(this)).Handle, id_onMarkerDragEnd_Lcom_androidmapsextensions_Marker_, __args);
        }
        #region static callback
        static System.Delegate GetOnMarkerDragStart_Lcom_androidmapsextensions_Marker_Handler()
        {
            if (cb_onMarkerDragStart_Lcom_androidmapsextensions_Marker_ == null)
                cb_onMarkerDragStart_Lcom_androidmapsextensions_Marker_ = JNINativeWrapper.CreateDelegate((System.Action<nint, nint, nint>)n_OnMarkerDragStart_Lcom_androidmapsextensions_Marker_);
            return cb_onMarkerDragStart_Lcom_androidmapsextensions_Marker_;
        }

        /// <summary>
        /// Forwards the start of a drag to the managed OnMarkerDragStart, the same way as the other
        /// two drag entry points.
        /// </summary>
        static void n_OnMarkerDragStart_Lcom_androidmapsextensions_Marker_(nint jnienv, nint native__this, nint native_p0)
        {
            var __this = Java.Lang.Object.GetObject<IGoogleMapOnMarkerDragListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = Java.Lang.Object.GetObject<IMarker>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnMarkerDragStart(p0);
        }
        #endregion
        IntPtr id_onMarkerDragStart_Lcom_androidmapsextensions_Marker_;
        /// <summary>
        /// Calls onMarkerDragStart on the wrapped Java object with the marker in a one-slot
        /// argument buffer.
        /// </summary>
        public unsafe void OnMarkerDragStart(IMarker p0)
        {
            if (id_onMarkerDragStart_Lcom_androidmapsextensions_Marker_ == IntPtr.Zero)
                id_onMarkerDragStart_Lcom_androidmapsextensions_Marker_ = JNIEnv.GetMethodID(class_ref, "onMarkerDragStart", "(Lcom/androidmapsextensions/Marker;)V");
            JValue* __args = stackalloc JValue[1];
            __args [0] = new JValue (p0);
            JNIEnv.CallVoidMethod(((Java.Lang.Object)(this)).Handle, id_onMarkerDragStart_Lcom_androidmapsextensions_Marker_, __args);
        }

        /// <summary>
        /// Found once when the class initializes. Validate uses it for every handle passed to the
        /// constructor.
        /// </summary>
        static nint java_class_ref = JNIEnv.FindClass("com/androidmapsextensions/GoogleMap$OnMarkerDragListener");
    }
#endregion

#region GenPath #0
    /// <summary>
    /// Carries the marker for a drag update. P0 is read-only once constructed.
    /// </summary>
    public class MarkerDragEventArgs : EventArgs
    {
        public MarkerDragEventArgs(IMarker p0)
        {
            this.p0 = p0;
        }
        
        IMarker p0;
        public IMarker P0
        {
            get { return p0; }
        }
    }
#endregion


#region GenPath #0
    /// <summary>
    /// Carries the marker for the end of a drag. Like the other drag args, it has no Handled flag.
    /// </summary>
    public class MarkerDragEndEventArgs : EventArgs
    {
        public MarkerDragEndEventArgs(IMarker p0)
        {
            this.p0 = p0;
        }
        
        IMarker p0;
        public IMarker P0
        {
            get { return p0; }
        }
    }
#endregion


#region GenPath #0
    /// <summary>
    /// Carries the marker for the start of a drag. P0 has no setter, so the marker cannot be
    /// replaced after construction.
    /// </summary>
    public class MarkerDragStartEventArgs : EventArgs
    {
        public MarkerDragStartEventArgs(IMarker p0)
        {
            this.p0 = p0;
        }
        
        IMarker p0;
        public IMarker P0
        {
            get { return p0; }
        }
    }
#endregion
}
#endregion
