/*
 * Wraps a Java clustering settings object so C# can create one and read its cluster size, minimum
 * marker count, enabled and dynamic-marker flags and options provider. Each of these can also be
 * set through a method that returns a ClusteringSettings. Every member looks up its JNI method ID
 * on first use, stores it in a static field, then calls Java through the object's Handle. Each
 * member also has a static n_ callback and a Get...Handler factory, named in its Register
 * attribute, that let Java calls on a managed subclass reach the C# override. The ID and delegate
 * caches are static and shared by all instances.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions
{
    [Register("com/androidmapsextensions/ClusteringSettings", DoNotGenerateAcw = true)]
    public class ClusteringSettings : Java.Lang.Object
    {
        [Register("DEFAULT_CLUSTER_SIZE")]
        public const double DefaultClusterSize = 180.0;

        /// <summary>
        /// Cache slot for the Java class reference. FindClass fills it on the first read of
        /// class_ref, and every method ID lookup below goes through class_ref.
        /// </summary>
        internal static nint java_class_handle;
        internal static nint class_ref => JNIEnv.FindClass("com/androidmapsextensions/ClusteringSettings", ref java_class_handle);

        /// <summary>
        /// ThresholdClass and ThresholdType name the type whose Java methods this wrapper binds.
        /// Members compare GetType() with ThresholdType to choose between a virtual and a
        /// nonvirtual Java call.
        /// </summary>
        protected override nint ThresholdClass => class_ref;

        protected override Type ThresholdType => typeof(ClusteringSettings);

        /// <summary>
        /// Used to wrap a Java object that already exists; transfer says whether the wrapper takes
        /// over the given reference or only borrows it.
        /// </summary>
        protected ClusteringSettings(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// No-argument constructor ID, resolved once on the first construction of an exact
        /// ClusteringSettings.
        /// </summary>
        static IntPtr id_ctor;

        [Register(".ctor", "()V", "")]
        public ClusteringSettings() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // The base constructor was given IntPtr.Zero, so a non-zero Handle means a Java peer
            // is already attached; returning here keeps a second one from being made.
            if (Handle != IntPtr.Zero)
                return;

            // A managed subclass is created from the Java type mapped to its own C# type rather
            // than from class_ref, so the Java object matches the subclass.
            if (GetType() != typeof(ClusteringSettings))
            {
                // The object is allocated first and its constructor runs in FinishCreateInstance
                // after SetHandle, so the handle is attached while the Java constructor executes.
                // TransferLocalRef makes this wrapper the owner of the new reference.
                SetHandle(
                    JNIEnv.StartCreateInstance(GetType(), "()V"),
                    JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance(Handle, "()V");
                return;
            }
            // Exact ClusteringSettings path: the constructor ID of class_ref is looked up once and
            // reused afterwards.
            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID(class_ref, "<init>", "()V");
            SetHandle(
                JNIEnv.StartCreateInstance(class_ref, id_ctor),
                JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor);
        }

        /// <summary>
        /// Delegate handed to Java for getClusterOptionsProvider. It is built once and held in this
        /// static field, so the same delegate stays reachable and is returned on every request.
        /// </summary>
        static Delegate cb_getClusterOptionsProvider;

        static IntPtr id_getClusterOptionsProvider;
        /// <summary>
        /// Named as the third argument of the getter's Register attribute. It wraps
        /// n_GetClusterOptionsProvider with JNINativeWrapper.CreateDelegate only on the first call.
        /// </summary>
        static Delegate GetGetClusterOptionsProviderHandler()
        {
            if (cb_getClusterOptionsProvider == null)
                cb_getClusterOptionsProvider = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetClusterOptionsProvider);
            return cb_getClusterOptionsProvider;
        }

        /// <summary>
        /// Entry point from Java. It borrows native__this with DoNotTransfer because the JNI caller
        /// keeps that reference. It then reads the virtual property so a C# override answers, and
        /// returns the result as a new local JNI handle.
        /// </summary>
        static IntPtr n_GetClusterOptionsProvider(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<ClusteringSettings>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.ClusterOptionsProvider);
        }

        /// <summary>
        /// Reads Java getClusterOptionsProvider; the returned reference is wrapped with
        /// TransferLocalRef, so the wrapper owns it.
        /// </summary>
        public virtual IClusterOptionsProvider ClusterOptionsProvider
        {
            [Register("getClusterOptionsProvider", "()Lcom/androidmapsextensions/ClusterOptionsProvider;", "GetGetClusterOptionsProviderHandler")]
            get
            {
                if (id_getClusterOptionsProvider == IntPtr.Zero)
                    id_getClusterOptionsProvider = JNIEnv.GetMethodID(class_ref, "getClusterOptionsProvider", "()Lcom/androidmapsextensions/ClusterOptionsProvider;");

                // The exact type makes a virtual Java call with the cached ID. For a subclass, the
                // nonvirtual call runs ClusteringSettings' own Java code. If an override calls
                // base here, a virtual call would reach n_GetClusterOptionsProvider and the
                // override again, without end. This path looks up the method ID on every call
                // instead of caching it.
                if (GetType() == ThresholdType)
                    return Java.Lang.Object.GetObject<IClusterOptionsProvider>(JNIEnv.CallObjectMethod(Handle, id_getClusterOptionsProvider), JniHandleOwnership.TransferLocalRef);
                else
                    return Java.Lang.Object.GetObject<IClusterOptionsProvider>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getClusterOptionsProvider", "()Lcom/androidmapsextensions/ClusterOptionsProvider;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_getClusterSize;

        static IntPtr id_getClusterSize;
        /// <summary>
        /// Same lazy pattern as the other handler factories; the double result crosses JNI
        /// directly, with no handle conversion.
        /// </summary>
        static Delegate GetGetClusterSizeHandler()
        {
            if (cb_getClusterSize == null)
                cb_getClusterSize = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, double>)n_GetClusterSize);
            return cb_getClusterSize;
        }

        /// <summary>
        /// Returns the managed ClusterSize to Java, so Java sees the value of any C# override.
        /// </summary>
        static double n_GetClusterSize(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<ClusteringSettings>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.ClusterSize;
        }

        /// <summary>
        /// Reads Java getClusterSize as a plain double. For example, a subclass whose override
        /// returns base.ClusterSize * 2 gets the Java value through the nonvirtual branch and
        /// doubles it, instead of looping back through n_GetClusterSize.
        /// </summary>
        public virtual double ClusterSize
        {
            [Register("getClusterSize", "()D", "GetGetClusterSizeHandler")]
            get
            {
                if (id_getClusterSize == IntPtr.Zero)
                    id_getClusterSize = JNIEnv.GetMethodID(class_ref, "getClusterSize", "()D");

                if (GetType() == ThresholdType)
                    return JNIEnv.CallDoubleMethod(Handle, id_getClusterSize);
                else
                    return JNIEnv.CallNonvirtualDoubleMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getClusterSize", "()D"));
            }
        }

        static Delegate cb_isAddMarkersDynamically;

        static IntPtr id_isAddMarkersDynamically;
        static Delegate GetIsAddMarkersDynamicallyHandler()
        {
            if (cb_isAddMarkersDynamically == null)
                cb_isAddMarkersDynamically = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, bool>)n_IsAddMarkersDynamically);
            return cb_isAddMarkersDynamically;
        }

        /// <summary>
        /// The bool maps directly to a JNI boolean, and only the managed property decides the
        /// value.
        /// </summary>
        static bool n_IsAddMarkersDynamically(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<ClusteringSettings>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsAddMarkersDynamically;
        }

        /// <summary>
        /// Reads Java isAddMarkersDynamically through the same exact-type check as the other
        /// getters.
        /// </summary>
        public virtual bool IsAddMarkersDynamically
        {
            [Register("isAddMarkersDynamically", "()Z", "GetIsAddMarkersDynamicallyHandler")]
            get
            {
                if (id_isAddMarkersDynamically == IntPtr.Zero)
                    id_isAddMarkersDynamically = JNIEnv.GetMethodID(class_ref, "isAddMarkersDynamically", "()Z");

                if (GetType() == ThresholdType)
                    return JNIEnv.CallBooleanMethod(Handle, id_isAddMarkersDynamically);
                else
                    return JNIEnv.CallNonvirtualBooleanMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "isAddMarkersDynamically", "()Z"));
            }
        }

        static Delegate cb_isEnabled;

        static IntPtr id_isEnabled;
        static Delegate GetIsEnabledHandler()
        {
            if (cb_isEnabled == null)
                cb_isEnabled = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, bool>)n_IsEnabled);
            return cb_isEnabled;
        }

        static bool n_IsEnabled(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<ClusteringSettings>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsEnabled;
        }

        /// <summary>
        /// Reads Java isEnabled; same ID cache and branch as IsAddMarkersDynamically, with its own
        /// id_isEnabled slot.
        /// </summary>
        public virtual bool IsEnabled
        {
            [Register("isEnabled", "()Z", "GetIsEnabledHandler")]
            get
            {
                if (id_isEnabled == IntPtr.Zero)
                    id_isEnabled = JNIEnv.GetMethodID(class_ref, "isEnabled", "()Z");

                if (GetType() == ThresholdType)
                    return JNIEnv.CallBooleanMethod(Handle, id_isEnabled);
                else
                    return JNIEnv.CallNonvirtualBooleanMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "isEnabled", "()Z"));
            }
        }

        static Delegate cb_getMinMarkersCount;

        static IntPtr id_getMinMarkersCount;
        static Delegate GetGetMinMarkersCountHandler()
        {
            if (cb_getMinMarkersCount == null)
                cb_getMinMarkersCount = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int>)n_GetMinMarkersCount);
            return cb_getMinMarkersCount;
        }

        static int n_GetMinMarkersCount(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<ClusteringSettings>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.MinMarkersCount;
        }

        /// <summary>
        /// Returns Java's int as is; the C# side checks no range, so any value Java returns is
        /// passed through.
        /// </summary>
        public virtual int MinMarkersCount
        {
            [Register("getMinMarkersCount", "()I", "GetGetMinMarkersCountHandler")]
            get
            {
                if (id_getMinMarkersCount == IntPtr.Zero)
                    id_getMinMarkersCount = JNIEnv.GetMethodID(class_ref, "getMinMarkersCount", "()I");

                if (GetType() == ThresholdType)
                    return JNIEnv.CallIntMethod(Handle, id_getMinMarkersCount);
                else
                    return JNIEnv.CallNonvirtualIntMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getMinMarkersCount", "()I"));
            }
        }

        /// <summary>
        /// Cached delegate for the chainable addMarkersDynamically(boolean) setter.
        /// </summary>
        static Delegate cb_addMarkersDynamically_Z;

        static IntPtr id_addMarkersDynamically_Z;
        static Delegate GetAddMarkersDynamically_ZHandler()
        {
            if (cb_addMarkersDynamically_Z == null)
                cb_addMarkersDynamically_Z = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, bool, IntPtr>)n_AddMarkersDynamically_Z);
            return cb_addMarkersDynamically_Z;
        }

        /// <summary>
        /// Reached from Java when the subclass's setter runs. The returned wrapper is converted
        /// back to a local JNI handle for the Java caller.
        /// </summary>
        static IntPtr n_AddMarkersDynamically_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            var __this = Java.Lang.Object.GetObject<ClusteringSettings>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.AddMarkersDynamically(p0));
        }

        /// <summary>
        /// Passes p0 to Java addMarkersDynamically and wraps the ClusteringSettings that Java
        /// returns, so calls can be chained. Whether that is this same object is up to the Java
        /// side.
        /// </summary>
        [Register("addMarkersDynamically", "(Z)Lcom/androidmapsextensions/ClusteringSettings;", "GetAddMarkersDynamically_ZHandler")]
        public virtual unsafe ClusteringSettings AddMarkersDynamically(bool p0)
        {
            if (id_addMarkersDynamically_Z == IntPtr.Zero)
                id_addMarkersDynamically_Z = JNIEnv.GetMethodID(class_ref, "addMarkersDynamically", "(Z)Lcom/androidmapsextensions/ClusteringSettings;");

            // The single argument sits in a stack buffer that lasts only for this call, which is
            // why the method is unsafe; JValue(p0) packs the bool as a JNI boolean.
            var __args = stackalloc JValue[1];
            __args[0] = new JValue(p0);

            if (GetType() == ThresholdType)
                return Java.Lang.Object.GetObject<ClusteringSettings>(JNIEnv.CallObjectMethod(Handle, id_addMarkersDynamically_Z, __args), JniHandleOwnership.TransferLocalRef);
            else
                return Java.Lang.Object.GetObject<ClusteringSettings>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "addMarkersDynamically", "(Z)Lcom/androidmapsextensions/ClusteringSettings;"), __args), JniHandleOwnership.TransferLocalRef);
        }

        static Delegate cb_clusterOptionsProvider_Lcom_androidmapsextensions_ClusterOptionsProvider_;

        static IntPtr id_clusterOptionsProvider_Lcom_androidmapsextensions_ClusterOptionsProvider_;
        static Delegate GetInvokeClusterOptionsProvider_Lcom_androidmapsextensions_ClusterOptionsProvider_Handler()
        {
            if (cb_clusterOptionsProvider_Lcom_androidmapsextensions_ClusterOptionsProvider_ == null)
                cb_clusterOptionsProvider_Lcom_androidmapsextensions_ClusterOptionsProvider_ = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, IntPtr>)n_InvokeClusterOptionsProvider_Lcom_androidmapsextensions_ClusterOptionsProvider_);
            return cb_clusterOptionsProvider_Lcom_androidmapsextensions_ClusterOptionsProvider_;
        }

        /// <summary>
        /// Both the settings wrapper and the provider argument are borrowed with DoNotTransfer,
        /// since those references belong to the Java caller.
        /// </summary>
        static IntPtr n_InvokeClusterOptionsProvider_Lcom_androidmapsextensions_ClusterOptionsProvider_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<ClusteringSettings>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = Java.Lang.Object.GetObject<Com.Androidmapsextensions.IClusterOptionsProvider>(native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.InvokeClusterOptionsProvider(p0));
        }

        [Register("clusterOptionsProvider", "(Lcom/androidmapsextensions/ClusterOptionsProvider;)Lcom/androidmapsextensions/ClusteringSettings;", "GetInvokeClusterOptionsProvider_Lcom_androidmapsextensions_ClusterOptionsProvider_Handler")]
        public virtual unsafe ClusteringSettings InvokeClusterOptionsProvider(Com.Androidmapsextensions.IClusterOptionsProvider p0)
        {
            if (id_clusterOptionsProvider_Lcom_androidmapsextensions_ClusterOptionsProvider_ == IntPtr.Zero)
                id_clusterOptionsProvider_Lcom_androidmapsextensions_ClusterOptionsProvider_ = JNIEnv.GetMethodID(class_ref, "clusterOptionsProvider", "(Lcom/androidmapsextensions/ClusterOptionsProvider;)Lcom/androidmapsextensions/ClusteringSettings;");

            var __args = stackalloc JValue[1];
            __args[0] = new JValue(p0);

            ClusteringSettings __rm;
            if (GetType() == ThresholdType)
                __rm = Java.Lang.Object.GetObject<ClusteringSettings>(JNIEnv.CallObjectMethod(Handle, id_clusterOptionsProvider_Lcom_androidmapsextensions_ClusterOptionsProvider_, __args), JniHandleOwnership.TransferLocalRef);
            else
                __rm = Java.Lang.Object.GetObject<ClusteringSettings>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "clusterOptionsProvider", "(Lcom/androidmapsextensions/ClusterOptionsProvider;)Lcom/androidmapsextensions/ClusteringSettings;"), __args), JniHandleOwnership.TransferLocalRef);

            return __rm;
        }

        static Delegate cb_clusterSize_D;

        static IntPtr id_clusterSize_D;
        static Delegate GetInvokeClusterSize_DHandler()
        {
            if (cb_clusterSize_D == null)
                cb_clusterSize_D = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, double, IntPtr>)n_InvokeClusterSize_D);
            return cb_clusterSize_D;
        }

        /// <summary>
        /// Java's double argument arrives unconverted and is handed to the virtual
        /// InvokeClusterSize.
        /// </summary>
        static IntPtr n_InvokeClusterSize_D(IntPtr jnienv, IntPtr native__this, double p0)
        {
            var __this = Java.Lang.Object.GetObject<ClusteringSettings>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.InvokeClusterSize(p0));
        }

        /// <summary>
        /// Sets Java clusterSize. For example, InvokeClusterSize(180.0).Enabled(true) sends 180.0
        /// as the one JValue and wraps the returned object. It then calls enabled on that wrapper.
        /// </summary>
        [Register("clusterSize", "(D)Lcom/androidmapsextensions/ClusteringSettings;", "GetInvokeClusterSize_DHandler")]
        public virtual unsafe ClusteringSettings InvokeClusterSize(double p0)
        {
            if (id_clusterSize_D == IntPtr.Zero)
                id_clusterSize_D = JNIEnv.GetMethodID(class_ref, "clusterSize", "(D)Lcom/androidmapsextensions/ClusteringSettings;");

            var __args = stackalloc JValue[1];
            __args[0] = new JValue(p0);

            if (GetType() == ThresholdType)
                return Java.Lang.Object.GetObject<ClusteringSettings>(JNIEnv.CallObjectMethod(Handle, id_clusterSize_D, __args), JniHandleOwnership.TransferLocalRef);
            else
                return Java.Lang.Object.GetObject<ClusteringSettings>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "clusterSize", "(D)Lcom/androidmapsextensions/ClusteringSettings;"), __args), JniHandleOwnership.TransferLocalRef);
        }

        static Delegate cb_enabled_Z;

        static IntPtr id_enabled_Z;
        static Delegate GetEnabled_ZHandler()
        {
            if (cb_enabled_Z == null)
                cb_enabled_Z = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, bool, IntPtr>)n_Enabled_Z);
            return cb_enabled_Z;
        }

        static IntPtr n_Enabled_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            var __this = Java.Lang.Object.GetObject<ClusteringSettings>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.Enabled(p0));
        }

        /// <summary>
        /// Unlike IsEnabled, which only reads, this sets the flag on the Java object and returns a
        /// ClusteringSettings for chaining.
        /// </summary>
        [Register("enabled", "(Z)Lcom/androidmapsextensions/ClusteringSettings;", "GetEnabled_ZHandler")]
        public virtual unsafe ClusteringSettings Enabled(bool p0)
        {
            if (id_enabled_Z == IntPtr.Zero)
                id_enabled_Z = JNIEnv.GetMethodID(class_ref, "enabled", "(Z)Lcom/androidmapsextensions/ClusteringSettings;");

            var __args = stackalloc JValue[1];
            __args[0] = new JValue(p0);

            if (GetType() == ThresholdType)
                return Java.Lang.Object.GetObject<ClusteringSettings>(JNIEnv.CallObjectMethod(Handle, id_enabled_Z, __args), JniHandleOwnership.TransferLocalRef);
            else
                return Java.Lang.Object.GetObject<ClusteringSettings>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "enabled", "(Z)Lcom/androidmapsextensions/ClusteringSettings;"), __args), JniHandleOwnership.TransferLocalRef);
        }

        static Delegate cb_minMarkersCount_I;

        static IntPtr id_minMarkersCount_I;
        static Delegate GetInvokeMinMarkersCount_IHandler()
        {
            if (cb_minMarkersCount_I == null)
                cb_minMarkersCount_I = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int, IntPtr>)n_InvokeMinMarkersCount_I);
            return cb_minMarkersCount_I;
        }

        /// <summary>
        /// The int from Java is passed straight to the virtual InvokeMinMarkersCount, so an
        /// override can change it before any base call.
        /// </summary>
        static IntPtr n_InvokeMinMarkersCount_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            var __this = Java.Lang.Object.GetObject<ClusteringSettings>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.InvokeMinMarkersCount(p0));
        }

        /// <summary>
        /// Sets Java minMarkersCount with p0 as a JNI int. C# checks no range, so zero or negative
        /// values reach Java unchanged.
        /// </summary>
        [Register("minMarkersCount", "(I)Lcom/androidmapsextensions/ClusteringSettings;", "GetInvokeMinMarkersCount_IHandler")]
        public virtual unsafe ClusteringSettings InvokeMinMarkersCount(int p0)
        {
            if (id_minMarkersCount_I == IntPtr.Zero)
                id_minMarkersCount_I = JNIEnv.GetMethodID(class_ref, "minMarkersCount", "(I)Lcom/androidmapsextensions/ClusteringSettings;");

            var __args = stackalloc JValue[1];
            __args[0] = new JValue(p0);

            // As in every member here, the subclass branch looks up the method ID again on each
            // call rather than using id_minMarkersCount_I.
            if (GetType() == ThresholdType)
                return Java.Lang.Object.GetObject<ClusteringSettings>(JNIEnv.CallObjectMethod(Handle, id_minMarkersCount_I, __args), JniHandleOwnership.TransferLocalRef);
            else
                return Java.Lang.Object.GetObject<ClusteringSettings>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "minMarkersCount", "(I)Lcom/androidmapsextensions/ClusteringSettings;"), __args), JniHandleOwnership.TransferLocalRef);
        }
    }
}
