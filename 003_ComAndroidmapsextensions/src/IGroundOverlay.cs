/*
 * Binds the Java interface com/androidmapsextensions/GroundOverlay to a managed interface. Each
 * accessor and method is tied by its Register attribute to a Java member, a JNI signature and a
 * handler on IGroundOverlayInvoker, which is how calls cross between C# and Java. Bounds, Height,
 * Width and Id have getters only; the remaining state is read and written through paired accessors
 * or the set-style methods at the end.
 */
using System;
using Java.Interop;
using Android.Runtime;
using Android.Gms.Maps.Model;

namespace Com.Androidmapsextensions {
	[Register("com/androidmapsextensions/GroundOverlay", "", "Com.Androidmapsextensions.IGroundOverlayInvoker")]
	public interface IGroundOverlay : IJavaObject, IDisposable {

		/// <summary>
		/// Accessors map to getBearing and setBearing; F in the signature is a Java float.
		/// </summary>
		float Bearing {
			[Register("getBearing", "()F", "GetGetBearingHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			get;
			[Register("setBearing", "(F)V", "GetSetBearing_FHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			set;
		}

		/// <summary>
		/// Getter only: there is no setBounds mapping, and SetPositionFromBounds is the method that
		/// takes a LatLngBounds.
		/// </summary>
		LatLngBounds Bounds {
			[Register("getBounds", "()Lcom/google/android/gms/maps/model/LatLngBounds;", "GetGetBoundsHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			get;
		}

		/// <summary>
		/// Java names use the is prefix for boolean getters, hence isClickable rather than
		/// getClickable.
		/// </summary>
		bool Clickable {
			[Register("isClickable", "()Z", "GetIsClickableHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			get;
			[Register("setClickable", "(Z)V", "GetSetClickable_ZHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			set;
		}

		/// <summary>
		/// Java getData is generic in T, recorded by JavaTypeParametersAttribute; the managed side
		/// sees plain Java.Lang.Object, so callers must cast the result themselves.
		/// </summary>
		Java.Lang.Object Data {
			[Java.Interop.JavaTypeParametersAttribute(new[] {
				"T"
			})]
			[Register("getData", "()Ljava/lang/Object;", "GetGetDataHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			get;
			[Register("setData", "(Ljava/lang/Object;)V", "GetSetData_Ljava_lang_Object_Handler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			set;
		}

		/// <summary>
		/// Read-only here; no setHeight is mapped.
		/// </summary>
		float Height {
			[Register("getHeight", "()F", "GetGetHeightHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			get;
		}

		string Id {
			[Register("getId", "()Ljava/lang/String;", "GetGetIdHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			get;
		}

		/// <summary>
		/// Getter and setter both use the Play services LatLng type.
		/// </summary>
		LatLng Position {
			[Register("getPosition", "()Lcom/google/android/gms/maps/model/LatLng;", "GetGetPositionHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			get;
			[Register("setPosition", "(Lcom/google/android/gms/maps/model/LatLng;)V", "GetSetPosition_Lcom_google_android_gms_maps_model_LatLng_Handler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			set;
		}

		/// <summary>
		/// Mapped to getTransparency and setTransparency, a Java float both ways.
		/// </summary>
		float Transparency {
			[Register("getTransparency", "()F", "GetGetTransparencyHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			get;
			[Register("setTransparency", "(F)V", "GetSetTransparency_FHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			set;
		}

		bool Visible {
			[Register("isVisible", "()Z", "GetIsVisibleHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			get;
			[Register("setVisible", "(Z)V", "GetSetVisible_ZHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			set;
		}

		float Width {
			[Register("getWidth", "()F", "GetGetWidthHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			get;
		}

		float ZIndex {
			[Register("getZIndex", "()F", "GetGetZIndexHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			get;
			[Register("setZIndex", "(F)V", "GetSetZIndex_FHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
			set;
		}

		/// <summary>
		/// Maps to Java remove, taking nothing and returning void.
		/// </summary>
		[Register("remove", "()V", "GetRemoveHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
		void Remove ();

		/// <summary>
		/// Overloads on setDimensions are told apart by JNI signature, (F)V here and (FF)V below,
		/// and by distinct handler names ending _F and _FF.
		/// </summary>
		[Register("setDimensions", "(F)V", "GetSetDimensions_FHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
		void SetDimensions (float p0);

		[Register("setDimensions", "(FF)V", "GetSetDimensions_FFHandler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
		void SetDimensions (float p0, float p1);

		/// <summary>
		/// Takes a Play services BitmapDescriptor; there is no image getter.
		/// </summary>
		[Register("setImage", "(Lcom/google/android/gms/maps/model/BitmapDescriptor;)V", "GetSetImage_Lcom_google_android_gms_maps_model_BitmapDescriptor_Handler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
		void SetImage (BitmapDescriptor p0);

		/// <summary>
		/// The only member that takes a LatLngBounds.
		/// </summary>
		[Register("setPositionFromBounds", "(Lcom/google/android/gms/maps/model/LatLngBounds;)V", "GetSetPositionFromBounds_Lcom_google_android_gms_maps_model_LatLngBounds_Handler:Com.Androidmapsextensions.IGroundOverlayInvoker, GoogleMapsExtensions")]
		void SetPositionFromBounds (LatLngBounds p0);

	}
}
