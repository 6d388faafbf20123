/*
 * Binds GoogleMap$SnapshotReadyCallback to a managed interface extending the Play services
 * ISnapshotReadyCallback, so an implementer can be passed where either is expected.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/GoogleMap$SnapshotReadyCallback", "", "Com.Androidmapsextensions.IGoogleMapSnapshotReadyCallbackInvoker")]
	public interface IGoogleMapSnapshotReadyCallback : global::Android.Gms.Maps.GoogleMap.ISnapshotReadyCallback, IJavaObject, IDisposable {

		/// <summary>
		/// Hidden with new to carry this library's mapping; receives an Android Bitmap.
		/// </summary>
		[Register("onSnapshotReady", "(Landroid/graphics/Bitmap;)V", "GetOnSnapshotReady_Landroid_graphics_Bitmap_Handler:Com.Androidmapsextensions.IGoogleMapSnapshotReadyCallbackInvoker, GoogleMapsExtensions")]
		new void OnSnapshotReady (global::Android.Graphics.Bitmap p0);

	}
}
