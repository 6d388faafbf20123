/*
 * Binds a Java interface for .NET: each Register attribute ties a member to its Java method name
 * and JNI signature, and calls on objects created on the Java side go through the named invoker
 * type.
 */
using Android.Runtime;

namespace Com.Androidmapsextensions {
	/// <java-name>com/androidmapsextensions/MapHolderDelegate</java-name>
	[global::Android.Runtime.Register ("com/androidmapsextensions/MapHolderDelegate", "", "Com.Androidmapsextensions.IMapHolderDelegateInvoker")]
	public partial interface IMapHolderDelegate : global::Android.Runtime.IJavaObject {
		/// <java-name>getContext</java-name>
		global::Android.Content.Context Context {
			// The signature "()Landroid/content/Context;" means no arguments and a Context result,
			// and the connector string names the invoker's handler getter.
			[global::Android.Runtime.Register ("getContext", "()Landroid/content/Context;", "GetGetContextHandler:Com.Androidmapsextensions.IMapHolderDelegateInvoker, GoogleMapsExtensions")]
			get;
		}

		/// <java-name>getMap</java-name>
		global::Android.Gms.Maps.GoogleMap Map {
			// This getter returns the map directly, whereas GetMapAsync returns void and takes an
			// IOnMapReadyCallback instead.
			[global::Android.Runtime.Register ("getMap", "()Lcom/google/android/gms/maps/GoogleMap;", "GetGetMapHandler:Com.Androidmapsextensions.IMapHolderDelegateInvoker, GoogleMapsExtensions")]
			get;
		}

		/// <java-name>getMapAsync</java-name>
		[global::Android.Runtime.Register ("getMapAsync", "(Lcom/google/android/gms/maps/OnMapReadyCallback;)V", "GetGetMapAsync_Lcom_google_android_gms_maps_OnMapReadyCallback_Handler:Com.Androidmapsextensions.IMapHolderDelegateInvoker, GoogleMapsExtensions")]
		void GetMapAsync (global::Android.Gms.Maps.IOnMapReadyCallback p0);

	}
}
