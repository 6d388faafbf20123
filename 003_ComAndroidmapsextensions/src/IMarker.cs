/*
 * Binds the Java interface com/androidmapsextensions/Marker to a managed interface, tying each
 * property accessor and method through its Register attribute to a Java method and a handler on
 * IMarkerInvoker. Besides plain marker state it exposes clustering through ClusterGroup, IsCluster
 * and Markers, which returns a list of IMarker. Position can be set directly or changed through
 * four AnimatePosition overloads that add an AnimationSettings, an IMarkerAnimationCallback, or
 * both. Data and Tag both hold an untyped Java object, Data's Java getter being generic in T.
 */
using System;
using System.Collections.Generic;
using Java.Interop;
using Android.Runtime;
using Android.Locations;
using Android.Gms.Maps.Model;

namespace Com.Androidmapsextensions {
	[Register("com/androidmapsextensions/Marker", "", "Com.Androidmapsextensions.IMarkerInvoker")]
	public interface IMarker : IJavaObject, IDisposable {

		/// <summary>
		/// F marks a Java float for both accessors.
		/// </summary>
		float Alpha {
			[Register("getAlpha", "()F", "GetGetAlphaHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
			[Register("setAlpha", "(F)V", "GetSetAlpha_FHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			set;
		}

		int ClusterGroup {
			[Register("getClusterGroup", "()I", "GetGetClusterGroupHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
			[Register("setClusterGroup", "(I)V", "GetSetClusterGroup_IHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			set;
		}

		/// <summary>
		/// Java getData is generic in T, noted by JavaTypeParametersAttribute, but the managed type
		/// is plain Java.Lang.Object, so callers cast.
		/// </summary>
		Java.Lang.Object Data {
			[Java.Interop.JavaTypeParametersAttribute(new[] {
				"T"
			})]
			[Register("getData", "()Ljava/lang/Object;", "GetGetDataHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
			[Register("setData", "(Ljava/lang/Object;)V", "GetSetData_Ljava_lang_Object_Handler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			set;
		}

		/// <summary>
		/// Boolean getters map to is-prefixed Java names such as isDraggable.
		/// </summary>
		bool Draggable {
			[Register("isDraggable", "()Z", "GetIsDraggableHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
			[Register("setDraggable", "(Z)V", "GetSetDraggable_ZHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			set;
		}

		bool Flat {
			[Register("isFlat", "()Z", "GetIsFlatHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
			[Register("setFlat", "(Z)V", "GetSetFlat_ZHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			set;
		}

		/// <summary>
		/// Read-only; getId has no setter here.
		/// </summary>
		string Id {
			[Register("getId", "()Ljava/lang/String;", "GetGetIdHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
		}

		/// <summary>
		/// Read-only flag from isCluster; no Java setter is mapped.
		/// </summary>
		bool IsCluster {
			[Register("isCluster", "()Z", "GetIsClusterHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
		}

		/// <summary>
		/// Read-only; the info window is shown or hidden through ShowInfoWindow and HideInfoWindow,
		/// not a setter.
		/// </summary>
		bool IsInfoWindowShown {
			[Register("isInfoWindowShown", "()Z", "GetIsInfoWindowShownHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
		}

		/// <summary>
		/// The JNI signature returns java.util.List, which the binding presents as
		/// IList&lt;IMarker&gt;.
		/// </summary>
		IList<IMarker> Markers {
			[Register("getMarkers", "()Ljava/util/List;", "GetGetMarkersHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
		}

		/// <summary>
		/// Setting Position takes a Play services LatLng, the same type AnimatePosition takes as
		/// its first argument.
		/// </summary>
		LatLng Position {
			[Register("getPosition", "()Lcom/google/android/gms/maps/model/LatLng;", "GetGetPositionHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
			[Register("setPosition", "(Lcom/google/android/gms/maps/model/LatLng;)V", "GetSetPosition_Lcom_google_android_gms_maps_model_LatLng_Handler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			set;
		}

		float Rotation {
			[Register("getRotation", "()F", "GetGetRotationHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
			[Register("setRotation", "(F)V", "GetSetRotation_FHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			set;
		}

		string Snippet {
			[Register("getSnippet", "()Ljava/lang/String;", "GetGetSnippetHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
			[Register("setSnippet", "(Ljava/lang/String;)V", "GetSetSnippet_Ljava_lang_String_Handler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			set;
		}

		/// <summary>
		/// A second untyped object slot, mapped to getTag and setTag, with no generic marker on its
		/// getter, unlike Data.
		/// </summary>
		Java.Lang.Object Tag {
			[Register("getTag", "()Ljava/lang/Object;", "GetGetTagHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
			[Register("setTag", "(Ljava/lang/Object;)V", "GetSetTag_Ljava_lang_Object_Handler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			set;
		}

		string Title {
			[Register("getTitle", "()Ljava/lang/String;", "GetGetTitleHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
			[Register("setTitle", "(Ljava/lang/String;)V", "GetSetTitle_Ljava_lang_String_Handler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			set;
		}

		bool Visible {
			[Register("isVisible", "()Z", "GetIsVisibleHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
			[Register("setVisible", "(Z)V", "GetSetVisible_ZHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			set;
		}

		float ZIndex {
			[Register("getZIndex", "()F", "GetGetZIndexHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			get;
			[Register("setZIndex", "(F)V", "GetSetZIndex_FHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
			set;
		}

		/// <summary>
		/// Four AnimatePosition overloads share the Java name animatePosition and are told apart
		/// only by JNI signature and handler name; each takes the LatLng first.
		/// </summary>
		[Register("animatePosition", "(Lcom/google/android/gms/maps/model/LatLng;)V", "GetAnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Handler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
		void AnimatePosition (LatLng p0);

		/// <summary>
		/// Adds an AnimationSettings as second argument.
		/// </summary>
		[Register("animatePosition", "(Lcom/google/android/gms/maps/model/LatLng;Lcom/androidmapsextensions/AnimationSettings;)V", "GetAnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Handler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
		void AnimatePosition (LatLng p0, AnimationSettings p1);

		/// <summary>
		/// Takes both AnimationSettings and the callback, in that order.
		/// </summary>
		[Register("animatePosition", "(Lcom/google/android/gms/maps/model/LatLng;Lcom/androidmapsextensions/AnimationSettings;Lcom/androidmapsextensions/Marker$AnimationCallback;)V", "GetAnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_AnimationSettings_Lcom_androidmapsextensions_Marker_AnimationCallback_Handler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
		void AnimatePosition (LatLng p0, AnimationSettings p1, IMarkerAnimationCallback p2);

		/// <summary>
		/// Callback without AnimationSettings; the callback type is Marker$AnimationCallback on the
		/// Java side.
		/// </summary>
		[Register("animatePosition", "(Lcom/google/android/gms/maps/model/LatLng;Lcom/androidmapsextensions/Marker$AnimationCallback;)V", "GetAnimatePosition_Lcom_google_android_gms_maps_model_LatLng_Lcom_androidmapsextensions_Marker_AnimationCallback_Handler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
		void AnimatePosition (LatLng p0, IMarkerAnimationCallback p1);

		/// <summary>
		/// Paired with ShowInfoWindow; both take and return nothing.
		/// </summary>
		[Register("hideInfoWindow", "()V", "GetHideInfoWindowHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
		void HideInfoWindow ();

		[Register("remove", "()V", "GetRemoveHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
		void Remove ();

		/// <summary>
		/// Two floats, mapped to setAnchor(FF)V; there is no anchor getter.
		/// </summary>
		[Register("setAnchor", "(FF)V", "GetSetAnchor_FFHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
		void SetAnchor (float p0, float p1);

		[Register("setIcon", "(Lcom/google/android/gms/maps/model/BitmapDescriptor;)V", "GetSetIcon_Lcom_google_android_gms_maps_model_BitmapDescriptor_Handler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
		void SetIcon (BitmapDescriptor p0);

		/// <summary>
		/// Same (FF)V shape as SetAnchor but a separate Java method.
		/// </summary>
		[Register("setInfoWindowAnchor", "(FF)V", "GetSetInfoWindowAnchor_FFHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
		void SetInfoWindowAnchor (float p0, float p1);

		/// <summary>
		/// Read the resulting state through IsInfoWindowShown.
		/// </summary>
		[Register("showInfoWindow", "()V", "GetShowInfoWindowHandler:Com.Androidmapsextensions.IMarkerInvoker, GoogleMapsExtensions")]
		void ShowInfoWindow ();

	}
}
