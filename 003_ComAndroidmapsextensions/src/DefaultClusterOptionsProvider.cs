/*
 * Binds a Java class to .NET through JNI, so that it can be used as an IClusterOptionsProvider.
 * The constructor creates the Java peer from a Resources argument. GetClusterOptions turns a
 * marker list into a Java list, calls the Java method and wraps the returned object. The class
 * handle and method IDs are looked up lazily and cached in static fields shared by all instances.
 * A registered callback lets Java's getClusterOptions calls reach a managed override.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.androidmapsextensions']/class[@name='DefaultClusterOptionsProvider']"
	[global::Android.Runtime.Register ("com/androidmapsextensions/DefaultClusterOptionsProvider", DoNotGenerateAcw=true)]
	public class DefaultClusterOptionsProvider : global::Java.Lang.Object, global::Com.Androidmapsextensions.IClusterOptionsProvider {
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// The handle field is passed by ref so the class lookup is stored there and reused
				// on later reads.
				return JNIEnv.FindClass ("com/androidmapsextensions/DefaultClusterOptionsProvider", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (DefaultClusterOptionsProvider); }
		}

		protected DefaultClusterOptionsProvider (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor_Landroid_content_res_Resources_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.androidmapsextensions']/class[@name='DefaultClusterOptionsProvider']/constructor[@name='DefaultClusterOptionsProvider' and count(parameter)=1 and parameter[1][@type='android.content.res.Resources']]"
		[Register (".ctor", "(Landroid/content/res/Resources;)V", "")]
		public unsafe DefaultClusterOptionsProvider (global::Android.Content.Res.Resources p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java object is already attached to this instance, so no
			// second Java object is created.
			if (Handle != IntPtr.Zero)
				return;

			JValue *__args = stackalloc JValue [1];
			__args [0] = new JValue (p0);

			// For a managed subclass, the Java object is created from the subclass's own type, so
			// that Java calls can be routed to its overrides.
			if (GetType () != typeof (DefaultClusterOptionsProvider)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/res/Resources;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/res/Resources;)V", __args);
				return;
			}

			// The constructor ID is looked up only once and then reused by every later
			// construction.
			if (id_ctor_Landroid_content_res_Resources_ == IntPtr.Zero)
				id_ctor_Landroid_content_res_Resources_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/res/Resources;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_res_Resources_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_res_Resources_, __args);
		}

		static Delegate cb_getClusterOptions_Ljava_util_List_;
#pragma warning disable 0169
		/// <summary>
		/// Creates the wrapper delegate on first request and caches it; the Register attribute on
		/// GetClusterOptions names this method.
		/// </summary>
		static Delegate GetGetClusterOptions_Ljava_util_List_Handler ()
		{
			if (cb_getClusterOptions_Ljava_util_List_ == null)
				cb_getClusterOptions_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetClusterOptions_Ljava_util_List_);
			return cb_getClusterOptions_Ljava_util_List_;
		}

		static IntPtr n_GetClusterOptions_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer leaves the handles owned by the Java caller, so the wrappers do not
			// free them.
			DefaultClusterOptionsProvider __this = global::Java.Lang.Object.GetObject<DefaultClusterOptionsProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<global::Com.Androidmapsextensions.IMarker> p0 = global::Android.Runtime.JavaList<global::Com.Androidmapsextensions.IMarker>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			// The managed result goes back to Java as a new local reference.
			return JNIEnv.ToLocalJniHandle (__this.GetClusterOptions (p0));
		}
#pragma warning restore 0169

		static IntPtr id_getClusterOptions_Ljava_util_List_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/class[@name='DefaultClusterOptionsProvider']/method[@name='getClusterOptions' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.androidmapsextensions.Marker&gt;']]"
		[Register ("getClusterOptions", "(Ljava/util/List;)Lcom/androidmapsextensions/ClusterOptions;", "GetGetClusterOptions_Ljava_util_List_Handler")]
		public virtual unsafe global::Com.Androidmapsextensions.ClusterOptions GetClusterOptions (global::System.Collections.Generic.IList<global::Com.Androidmapsextensions.IMarker> p0)
		{
			if (id_getClusterOptions_Ljava_util_List_ == IntPtr.Zero)
				id_getClusterOptions_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "getClusterOptions", "(Ljava/util/List;)Lcom/androidmapsextensions/ClusterOptions;");
			// Copies the managed list into a Java list local reference, which the finally block
			// deletes.
			IntPtr native_p0 = global::Android.Runtime.JavaList<global::Com.Androidmapsextensions.IMarker>.ToLocalJniHandle (p0);
			try {
				JValue *__args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				global::Com.Androidmapsextensions.ClusterOptions __ret;
				// On the exact bound type a normal virtual call is made. On a subclass a
				// nonvirtual call runs the Java implementation directly, so a managed override
				// that calls base does not route back into itself.
				if (GetType () == ThresholdType)
					__ret = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.ClusterOptions> (JNIEnv.CallObjectMethod  (Handle, id_getClusterOptions_Ljava_util_List_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Java.Lang.Object.GetObject<global::Com.Androidmapsextensions.ClusterOptions> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getClusterOptions", "(Ljava/util/List;)Lcom/androidmapsextensions/ClusterOptions;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				// Frees the list reference even when the Java call throws.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

	}
}
