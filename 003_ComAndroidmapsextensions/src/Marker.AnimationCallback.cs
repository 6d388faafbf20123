/*
 * Maps the Java nested interface Marker$AnimationCallback onto a managed interface with two void
 * callbacks, both receiving a Marker; an implementer passed to IMarker.AnimatePosition must supply
 * both.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	[Register ("com/androidmapsextensions/Marker$AnimationCallback", "", "Com.Androidmapsextensions.IMarkerAnimationCallbackInvoker")]
	public interface IMarkerAnimationCallback : IJavaObject, IDisposable {

		/// <summary>
		/// OnCancel also receives the Java type Marker$AnimationCallback$CancelReason, bound as
		/// MarkerAnimationCallbackCancelReason.
		/// </summary>
		[Register("onCancel", "(Lcom/androidmapsextensions/Marker;Lcom/androidmapsextensions/Marker$AnimationCallback$CancelReason;)V", "GetOnCancel_Lcom_androidmapsextensions_Marker_Lcom_androidmapsextensions_Marker_AnimationCallback_CancelReason_Handler:Com.Androidmapsextensions.IMarkerAnimationCallbackInvoker, GoogleMapsExtensions")]
		void OnCancel (IMarker p0, MarkerAnimationCallbackCancelReason p1);

		[Register("onFinish", "(Lcom/androidmapsextensions/Marker;)V", "GetOnFinish_Lcom_androidmapsextensions_Marker_Handler:Com.Androidmapsextensions.IMarkerAnimationCallbackInvoker, GoogleMapsExtensions")]
		void OnFinish (IMarker p0);

	}
}
