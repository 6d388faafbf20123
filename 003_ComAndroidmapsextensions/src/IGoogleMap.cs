/*
 * Declares the managed face of a Java map object from the com.androidmapsextensions package,
 * together with the callback and listener interfaces that its setter methods accept. Callers work
 * through IGoogleMap: the Add methods take an options object and return a handle to the shape or
 * overlay they create, the camera methods move or animate the view, and the properties read or
 * change map state. Each binding rests on Register attributes, which tie a member to a Java method
 * name and JNI signature and name a handler getter on an Invoker type in the GoogleMapsExtensions
 * assembly. Listener implementations go into the Set...Listener methods, and the camera listeners
 * extend the matching Google Play services maps interfaces, so one object can satisfy both.
 */
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Androidmapsextensions {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']"
	[Register ("com/androidmapsextensions/GoogleMap", "", "Com.Androidmapsextensions.IGoogleMapInvoker")]
	public interface IGoogleMap : global::Android.Runtime.IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='addCircle' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.CircleOptions']]"
		[Register ("addCircle", "(Lcom/androidmapsextensions/CircleOptions;)Lcom/androidmapsextensions/Circle;", "GetAddCircle_Lcom_androidmapsextensions_CircleOptions_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		ICircle AddCircle (global::Com.Androidmapsextensions.CircleOptions p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='addGroundOverlay' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GroundOverlayOptions']]"
		[Register ("addGroundOverlay", "(Lcom/androidmapsextensions/GroundOverlayOptions;)Lcom/androidmapsextensions/GroundOverlay;", "GetAddGroundOverlay_Lcom_androidmapsextensions_GroundOverlayOptions_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		IGroundOverlay AddGroundOverlay (global::Com.Androidmapsextensions.GroundOverlayOptions p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='addMarker' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.MarkerOptions']]"
		[Register ("addMarker", "(Lcom/androidmapsextensions/MarkerOptions;)Lcom/androidmapsextensions/Marker;", "GetAddMarker_Lcom_androidmapsextensions_MarkerOptions_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		IMarker AddMarker (global::Com.Androidmapsextensions.MarkerOptions p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='addPolygon' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.PolygonOptions']]"
		[Register ("addPolygon", "(Lcom/androidmapsextensions/PolygonOptions;)Lcom/androidmapsextensions/Polygon;", "GetAddPolygon_Lcom_androidmapsextensions_PolygonOptions_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		IPolygon AddPolygon (global::Com.Androidmapsextensions.PolygonOptions p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='addPolyline' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.PolylineOptions']]"
		[Register ("addPolyline", "(Lcom/androidmapsextensions/PolylineOptions;)Lcom/androidmapsextensions/Polyline;", "GetAddPolyline_Lcom_androidmapsextensions_PolylineOptions_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		IPolyline AddPolyline (global::Com.Androidmapsextensions.PolylineOptions p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='addTileOverlay' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.TileOverlayOptions']]"
		[Register ("addTileOverlay", "(Lcom/androidmapsextensions/TileOverlayOptions;)Lcom/androidmapsextensions/TileOverlay;", "GetAddTileOverlay_Lcom_androidmapsextensions_TileOverlayOptions_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		ITileOverlay AddTileOverlay (global::Com.Androidmapsextensions.TileOverlayOptions p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='animateCamera' and count(parameter)=1 and parameter[1][@type='CameraUpdate']]"
		[Register ("animateCamera", "(Lcom/google/android/gms/maps/CameraUpdate;)V", "GetAnimateCamera_Lcom_google_android_gms_maps_CameraUpdate_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void AnimateCamera (global::Android.Gms.Maps.CameraUpdate p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='animateCamera' and count(parameter)=2 and parameter[1][@type='CameraUpdate'] and parameter[2][@type='com.androidmapsextensions.GoogleMap.CancelableCallback']]"
		[Register ("animateCamera", "(Lcom/google/android/gms/maps/CameraUpdate;Lcom/androidmapsextensions/GoogleMap$CancelableCallback;)V", "GetAnimateCamera_Lcom_google_android_gms_maps_CameraUpdate_Lcom_androidmapsextensions_GoogleMap_CancelableCallback_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void AnimateCamera (global::Android.Gms.Maps.CameraUpdate p0, IGoogleMapCancelableCallback p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='animateCamera' and count(parameter)=3 and parameter[1][@type='CameraUpdate'] and parameter[2][@type='int'] and parameter[3][@type='com.androidmapsextensions.GoogleMap.CancelableCallback']]"
		[Register ("animateCamera", "(Lcom/google/android/gms/maps/CameraUpdate;ILcom/androidmapsextensions/GoogleMap$CancelableCallback;)V", "GetAnimateCamera_Lcom_google_android_gms_maps_CameraUpdate_ILcom_androidmapsextensions_GoogleMap_CancelableCallback_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void AnimateCamera (global::Android.Gms.Maps.CameraUpdate p0, int p1, IGoogleMapCancelableCallback p2);

		/// <summary>
		/// The two accessors are bound separately. The getter maps to Java isBuildingsEnabled with
		/// signature ()Z, which takes no arguments and returns a boolean. The setter maps to
		/// setBuildingsEnabled with (Z)V, which takes a boolean and returns void. The text before
		/// the colon in each connector string must match a handler getter on IGoogleMapInvoker.
		/// Renaming the C# property leaves the Java side untouched. Changing a Java name or
		/// signature string here points the runtime lookup at a method that has to exist with
		/// exactly that name and shape.
		/// </summary>
		bool BuildingsEnabled {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='isBuildingsEnabled' and count(parameter)=0]"
			[Register ("isBuildingsEnabled", "()Z", "GetIsBuildingsEnabledHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setBuildingsEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setBuildingsEnabled", "(Z)V", "GetSetBuildingsEnabled_ZHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			set;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getCameraPosition' and count(parameter)=0]"
		global::Android.Gms.Maps.Model.CameraPosition CameraPosition {
			// This property is read-only because only getCameraPosition is registered. Its
			// signature returns com/google/android/gms/maps/model/CameraPosition, so the value
			// comes back as the Google Play services model type rather than a type from this
			// package. The camera is changed through MoveCamera or the AnimateCamera overloads,
			// not through this property.
			[Register ("getCameraPosition", "()Lcom/google/android/gms/maps/model/CameraPosition;", "GetGetCameraPositionHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='clear' and count(parameter)=0]"
		[Register ("clear", "()V", "GetClearHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void Clear ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getCircles' and count(parameter)=0]"
		IList<ICircle> Circles {
			// The JNI signature ()Ljava/util/List; carries no element type, because Java generics
			// are erased. The ICircle element type exists only on the managed side, and each
			// element is read as a wrapper over a com.androidmapsextensions Circle. The other list
			// properties below follow the same pattern and are all getter-only. The element type
			// matches the ICircle handle returned by AddCircle.
			[Register ("getCircles", "()Ljava/util/List;", "GetGetCirclesHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getDisplayedMarkers' and count(parameter)=0]"
		IList<IMarker> DisplayedMarkers {
			// This property is bound to getDisplayedMarkers, a Java method distinct from
			// getMarkers, which the Markers property binds further down. The two lists come from
			// separate Java calls, and nothing in this interface ties their contents together. As
			// with Circles, the value is a raw java.util.List on the Java side, and IMarker is
			// applied only in managed code.
			[Register ("getDisplayedMarkers", "()Ljava/util/List;", "GetGetDisplayedMarkersHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getGroundOverlays' and count(parameter)=0]"
		IList<IGroundOverlay> GroundOverlays {
			// This getter-only binding uses getGroundOverlays, again through an untyped
			// java.util.List that managed code sees as IList<IGroundOverlay>. There is no setter.
			// The adding member declared for this kind is AddGroundOverlay, which returns the same
			// IGroundOverlay handle type found in this list.
			[Register ("getGroundOverlays", "()Ljava/util/List;", "GetGetGroundOverlaysHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getMarkerShowingInfoWindow' and count(parameter)=0]"
		IMarker MarkerShowingInfoWindow {
			// Unlike the list properties, the signature ()Lcom/androidmapsextensions/Marker;
			// returns a single object, surfaced as IMarker. The marker type is this package's
			// Marker, not the Google Play services one. That matches the IMarker parameter taken
			// by GetMinZoomLevelNotClustered and by both info window adapter methods.
			[Register ("getMarkerShowingInfoWindow", "()Lcom/androidmapsextensions/Marker;", "GetGetMarkerShowingInfoWindowHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getMarkers' and count(parameter)=0]"
		IList<IMarker> Markers {
			// This property is bound to getMarkers with signature ()Ljava/util/List;. The separate
			// getDisplayedMarkers call is bound by DisplayedMarkers above. Markers are created
			// through AddMarker from a MarkerOptions, and the IMarker it returns is the same
			// element type used in this list.
			[Register ("getMarkers", "()Ljava/util/List;", "GetGetMarkersHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getMinZoomLevelNotClustered' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.Marker']]"
		[Register ("getMinZoomLevelNotClustered", "(Lcom/androidmapsextensions/Marker;)F", "GetGetMinZoomLevelNotClustered_Lcom_androidmapsextensions_Marker_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		float GetMinZoomLevelNotClustered (global::Com.Androidmapsextensions.IMarker p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getPolygons' and count(parameter)=0]"
		IList<IPolygon> Polygons {
			// This getter-only binding uses getPolygons. The IPolygon element type matches what
			// AddPolygon returns, and the Java list carries no element type of its own. The
			// managed IList typing is therefore the only place the element kind is stated.
			[Register ("getPolygons", "()Ljava/util/List;", "GetGetPolygonsHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getPolylines' and count(parameter)=0]"
		IList<IPolyline> Polylines {
			// This getter-only binding uses getPolylines, which returns a raw java.util.List that
			// managed code exposes as IList<IPolyline>. IPolyline is also what AddPolyline
			// returns, so handles from either source share one interface.
			[Register ("getPolylines", "()Ljava/util/List;", "GetGetPolylinesHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getTileOverlays' and count(parameter)=0]"
		IList<ITileOverlay> TileOverlays {
			// This getter-only binding uses getTileOverlays, exposed as IList<ITileOverlay>. The
			// element type matches what AddTileOverlay returns from a TileOverlayOptions. Like the
			// other lists, the Java signature names only java.util.List.
			[Register ("getTileOverlays", "()Ljava/util/List;", "GetGetTileOverlaysHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='isIndoorEnabled' and count(parameter)=0]"
		bool IsIndoorEnabled {
			// Only the getter is a property here. The matching Java setter, setIndoorEnabled, has
			// signature (Z)Z and returns a boolean, and a C# property setter cannot return a
			// value. That call is therefore declared separately as the SetIndoorEnabled method
			// further down. Reading this property and calling SetIndoorEnabled reach two different
			// Java methods.
			[Register ("isIndoorEnabled", "()Z", "GetIsIndoorEnabledHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		/// <summary>
		/// The getter and setter bind isMyLocationEnabled ()Z and setMyLocationEnabled (Z)V.
		/// Related members declared here are SetLocationSource, which takes a Google Play services
		/// ILocationSource, and the read-only MyLocation property, which returns an
		/// android.location.Location.
		/// </summary>
		bool MyLocationEnabled {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='isMyLocationEnabled' and count(parameter)=0]"
			[Register ("isMyLocationEnabled", "()Z", "GetIsMyLocationEnabledHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setMyLocationEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setMyLocationEnabled", "(Z)V", "GetSetMyLocationEnabled_ZHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			set;
		}

		/// <summary>
		/// The getter and setter bind isTrafficEnabled ()Z and setTrafficEnabled (Z)V. Each
		/// accessor carries its own Register attribute and connector, because a C# property cannot
		/// hold one attribute covering two Java methods with different names.
		/// </summary>
		bool TrafficEnabled {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='isTrafficEnabled' and count(parameter)=0]"
			[Register ("isTrafficEnabled", "()Z", "GetIsTrafficEnabledHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setTrafficEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setTrafficEnabled", "(Z)V", "GetSetTrafficEnabled_ZHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			set;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='moveCamera' and count(parameter)=1 and parameter[1][@type='CameraUpdate']]"
		[Register ("moveCamera", "(Lcom/google/android/gms/maps/CameraUpdate;)V", "GetMoveCamera_Lcom_google_android_gms_maps_CameraUpdate_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void MoveCamera (global::Android.Gms.Maps.CameraUpdate p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='resetMinMaxZoomPreference' and count(parameter)=0]"
		[Register ("resetMinMaxZoomPreference", "()V", "GetResetMinMaxZoomPreferenceHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void ResetMinMaxZoomPreference ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setClustering' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.ClusteringSettings']]"
		[Register ("setClustering", "(Lcom/androidmapsextensions/ClusteringSettings;)V", "GetSetClustering_Lcom_androidmapsextensions_ClusteringSettings_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetClustering (global::Com.Androidmapsextensions.ClusteringSettings p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setIndoorEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setIndoorEnabled", "(Z)Z", "GetSetIndoorEnabled_ZHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		bool SetIndoorEnabled (bool p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setInfoWindowAdapter' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.InfoWindowAdapter']]"
		[Register ("setInfoWindowAdapter", "(Lcom/androidmapsextensions/GoogleMap$InfoWindowAdapter;)V", "GetSetInfoWindowAdapter_Lcom_androidmapsextensions_GoogleMap_InfoWindowAdapter_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetInfoWindowAdapter (IGoogleMapInfoWindowAdapter p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setLatLngBoundsForCameraTarget' and count(parameter)=1 and parameter[1][@type='LatLngBounds']]"
		[Register ("setLatLngBoundsForCameraTarget", "(Lcom/google/android/gms/maps/model/LatLngBounds;)V", "GetSetLatLngBoundsForCameraTarget_Lcom_google_android_gms_maps_model_LatLngBounds_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetLatLngBoundsForCameraTarget (global::Android.Gms.Maps.Model.LatLngBounds p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setLocationSource' and count(parameter)=1 and parameter[1][@type='LocationSource']]"
		[Register ("setLocationSource", "(Lcom/google/android/gms/maps/LocationSource;)V", "GetSetLocationSource_Lcom_google_android_gms_maps_LocationSource_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetLocationSource (global::Android.Gms.Maps.ILocationSource p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setMaxZoomPreference' and count(parameter)=1 and parameter[1][@type='float']]"
		[Register ("setMaxZoomPreference", "(F)V", "GetSetMaxZoomPreference_FHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetMaxZoomPreference (float p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setMinZoomPreference' and count(parameter)=1 and parameter[1][@type='float']]"
		[Register ("setMinZoomPreference", "(F)V", "GetSetMinZoomPreference_FHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetMinZoomPreference (float p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnCameraChangeListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnCameraChangeListener']]"
		[Register ("setOnCameraChangeListener", "(Lcom/androidmapsextensions/GoogleMap$OnCameraChangeListener;)V", "GetSetOnCameraChangeListener_Lcom_androidmapsextensions_GoogleMap_OnCameraChangeListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnCameraChangeListener (IGoogleMapOnCameraChangeListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnCameraIdleListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnCameraIdleListener']]"
		[Register ("setOnCameraIdleListener", "(Lcom/androidmapsextensions/GoogleMap$OnCameraIdleListener;)V", "GetSetOnCameraIdleListener_Lcom_androidmapsextensions_GoogleMap_OnCameraIdleListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnCameraIdleListener (IGoogleMapOnCameraIdleListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnCameraMoveCanceledListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnCameraMoveCanceledListener']]"
		[Register ("setOnCameraMoveCanceledListener", "(Lcom/androidmapsextensions/GoogleMap$OnCameraMoveCanceledListener;)V", "GetSetOnCameraMoveCanceledListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveCanceledListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnCameraMoveCanceledListener (IGoogleMapOnCameraMoveCanceledListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnCameraMoveListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnCameraMoveListener']]"
		[Register ("setOnCameraMoveListener", "(Lcom/androidmapsextensions/GoogleMap$OnCameraMoveListener;)V", "GetSetOnCameraMoveListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnCameraMoveListener (IGoogleMapOnCameraMoveListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnCameraMoveStartedListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnCameraMoveStartedListener']]"
		[Register ("setOnCameraMoveStartedListener", "(Lcom/androidmapsextensions/GoogleMap$OnCameraMoveStartedListener;)V", "GetSetOnCameraMoveStartedListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveStartedListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnCameraMoveStartedListener (IGoogleMapOnCameraMoveStartedListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnCircleClickListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnCircleClickListener']]"
		[Register ("setOnCircleClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnCircleClickListener;)V", "GetSetOnCircleClickListener_Lcom_androidmapsextensions_GoogleMap_OnCircleClickListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnCircleClickListener (IGoogleMapOnCircleClickListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnGroundOverlayClickListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnGroundOverlayClickListener']]"
		[Register ("setOnGroundOverlayClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnGroundOverlayClickListener;)V", "GetSetOnGroundOverlayClickListener_Lcom_androidmapsextensions_GoogleMap_OnGroundOverlayClickListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnGroundOverlayClickListener (IGoogleMapOnGroundOverlayClickListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnInfoWindowClickListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnInfoWindowClickListener']]"
		[Register ("setOnInfoWindowClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnInfoWindowClickListener;)V", "GetSetOnInfoWindowClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowClickListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnInfoWindowClickListener (IGoogleMapOnInfoWindowClickListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnInfoWindowCloseListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnInfoWindowCloseListener']]"
		[Register ("setOnInfoWindowCloseListener", "(Lcom/androidmapsextensions/GoogleMap$OnInfoWindowCloseListener;)V", "GetSetOnInfoWindowCloseListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowCloseListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnInfoWindowCloseListener (IGoogleMapOnInfoWindowCloseListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnInfoWindowLongClickListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnInfoWindowLongClickListener']]"
		[Register ("setOnInfoWindowLongClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnInfoWindowLongClickListener;)V", "GetSetOnInfoWindowLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowLongClickListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnInfoWindowLongClickListener (IGoogleMapOnInfoWindowLongClickListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnMapClickListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnMapClickListener']]"
		[Register ("setOnMapClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnMapClickListener;)V", "GetSetOnMapClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapClickListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnMapClickListener (IGoogleMapOnMapClickListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnMapLoadedCallback' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnMapLoadedCallback']]"
		[Register ("setOnMapLoadedCallback", "(Lcom/androidmapsextensions/GoogleMap$OnMapLoadedCallback;)V", "GetSetOnMapLoadedCallback_Lcom_androidmapsextensions_GoogleMap_OnMapLoadedCallback_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnMapLoadedCallback (IGoogleMapOnMapLoadedCallback p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnMapLongClickListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnMapLongClickListener']]"
		[Register ("setOnMapLongClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnMapLongClickListener;)V", "GetSetOnMapLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapLongClickListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnMapLongClickListener (IGoogleMapOnMapLongClickListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnMarkerClickListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnMarkerClickListener']]"
		[Register ("setOnMarkerClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnMarkerClickListener;)V", "GetSetOnMarkerClickListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerClickListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnMarkerClickListener (IGoogleMapOnMarkerClickListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnMarkerDragListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnMarkerDragListener']]"
		[Register ("setOnMarkerDragListener", "(Lcom/androidmapsextensions/GoogleMap$OnMarkerDragListener;)V", "GetSetOnMarkerDragListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerDragListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnMarkerDragListener (IGoogleMapOnMarkerDragListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnMyLocationButtonClickListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnMyLocationButtonClickListener']]"
		[Register ("setOnMyLocationButtonClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnMyLocationButtonClickListener;)V", "GetSetOnMyLocationButtonClickListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationButtonClickListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnMyLocationButtonClickListener (IGoogleMapOnMyLocationButtonClickListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnMyLocationChangeListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnMyLocationChangeListener']]"
		[Register ("setOnMyLocationChangeListener", "(Lcom/androidmapsextensions/GoogleMap$OnMyLocationChangeListener;)V", "GetSetOnMyLocationChangeListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationChangeListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnMyLocationChangeListener (IGoogleMapOnMyLocationChangeListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnPolygonClickListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnPolygonClickListener']]"
		[Register ("setOnPolygonClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnPolygonClickListener;)V", "GetSetOnPolygonClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolygonClickListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnPolygonClickListener (IGoogleMapOnPolygonClickListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setOnPolylineClickListener' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.OnPolylineClickListener']]"
		[Register ("setOnPolylineClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnPolylineClickListener;)V", "GetSetOnPolylineClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolylineClickListener_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetOnPolylineClickListener (IGoogleMapOnPolylineClickListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setPadding' and count(parameter)=4 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		[Register ("setPadding", "(IIII)V", "GetSetPadding_IIIIHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void SetPadding (int p0, int p1, int p2, int p3);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='snapshot' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.GoogleMap.SnapshotReadyCallback']]"
		[Register ("snapshot", "(Lcom/androidmapsextensions/GoogleMap$SnapshotReadyCallback;)V", "GetSnapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void Snapshot (IGoogleMapSnapshotReadyCallback p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='snapshot' and count(parameter)=2 and parameter[1][@type='com.androidmapsextensions.GoogleMap.SnapshotReadyCallback'] and parameter[2][@type='Bitmap']]"
		[Register ("snapshot", "(Lcom/androidmapsextensions/GoogleMap$SnapshotReadyCallback;Landroid/graphics/Bitmap;)V", "GetSnapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Landroid_graphics_Bitmap_Handler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void Snapshot (IGoogleMapSnapshotReadyCallback p0, global::Android.Graphics.Bitmap p1);

		int MapType {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getMapType' and count(parameter)=0]"
			[Register ("getMapType", "()I", "GetGetMapTypeHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='setMapType' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setMapType", "(I)V", "GetSetMapType_IHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			set;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getMaxZoomLevel' and count(parameter)=0]"
		float MaxZoomLevel {
			// This is a read-only float from getMaxZoomLevel with signature ()F. The zoom limits
			// are adjusted through the separate methods SetMaxZoomPreference, SetMinZoomPreference
			// and ResetMinMaxZoomPreference. Those are distinct Java calls, and this interface
			// does not tie this getter's result to any value passed to them.
			[Register ("getMaxZoomLevel", "()F", "GetGetMaxZoomLevelHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getMinZoomLevel' and count(parameter)=0]"
		float MinZoomLevel {
			// This is a read-only float from getMinZoomLevel with signature ()F.
			// GetMinZoomLevelNotClustered also returns a float, but it takes a specific IMarker
			// and binds a different Java method. The two should not be treated as interchangeable.
			[Register ("getMinZoomLevel", "()F", "GetGetMinZoomLevelHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getMyLocation' and count(parameter)=0]"
		global::Android.Locations.Location MyLocation {
			// This getter returns android.location.Location through getMyLocation. The JNI
			// signature names the platform class android/location/Location directly, so the value
			// is the standard Android location type rather than a Google Play services or
			// package-specific one.
			[Register ("getMyLocation", "()Landroid/location/Location;", "GetGetMyLocationHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getProjection' and count(parameter)=0]"
		global::Android.Gms.Maps.Projection Projection {
			// This getter returns the Google Play services Projection class from
			// com.google.android.gms.maps. Although this package supplies its own marker and shape
			// types, the projection keeps Google's type, as the signature
			// ()Lcom/google/android/gms/maps/Projection; shows.
			[Register ("getProjection", "()Lcom/google/android/gms/maps/Projection;", "GetGetProjectionHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='getUiSettings' and count(parameter)=0]"
		global::Android.Gms.Maps.UiSettings UiSettings {
			// This getter returns the Google Play services UiSettings type through getUiSettings.
			// There is no setter, so changes go through the methods of the returned object rather
			// than by assigning a new value to this property.
			[Register ("getUiSettings", "()Lcom/google/android/gms/maps/UiSettings;", "GetGetUiSettingsHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap']/method[@name='stopAnimation' and count(parameter)=0]"
		[Register ("stopAnimation", "()V", "GetStopAnimationHandler:Com.Androidmapsextensions.IGoogleMapInvoker, GoogleMapsExtensions")]
		void StopAnimation ();
	}

	/// <summary>
	/// This interface extends Google's GoogleMap.ICancelableCallback, so an implementation passed
	/// to the two- and three-argument AnimateCamera overloads also fits that interface. OnCancel
	/// and OnFinish are redeclared here with Register attributes that name the
	/// com/androidmapsextensions/GoogleMap$CancelableCallback Java type. The $ marks a nested Java
	/// interface. The third Register argument names IGoogleMapCancelableCallbackInvoker, the
	/// wrapper used when a Java instance must be viewed as this interface.
	/// </summary>
	[global::Android.Runtime.Register ("com/androidmapsextensions/GoogleMap$CancelableCallback", "", "Com.Androidmapsextensions.IGoogleMapCancelableCallbackInvoker")]
	public interface IGoogleMapCancelableCallback : global::Android.Gms.Maps.GoogleMap.ICancelableCallback {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.CancelableCallback']/method[@name='onCancel' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onCancel", "()V", "GetOnCancelHandler:Com.Androidmapsextensions.IGoogleMapCancelableCallbackInvoker, GoogleMapsExtensions")]
		void OnCancel ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.CancelableCallback']/method[@name='onFinish' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onFinish", "()V", "GetOnFinishHandler:Com.Androidmapsextensions.IGoogleMapCancelableCallbackInvoker, GoogleMapsExtensions")]
		void OnFinish ();
	}

	/// <summary>
	/// This interface derives only from IJavaObject, not from a Google Play services interface, and
	/// both of its methods take this package's IMarker. GetInfoWindow and GetInfoContents each map
	/// a marker to an Android View with signature
	/// (Lcom/androidmapsextensions/Marker;)Landroid/view/View;. An implementation is passed in
	/// through SetInfoWindowAdapter on IGoogleMap.
	/// </summary>
	[global::Android.Runtime.Register ("com/androidmapsextensions/GoogleMap$InfoWindowAdapter", "", "Com.Androidmapsextensions.IGoogleMapInfoWindowAdapterInvoker")]
	public interface IGoogleMapInfoWindowAdapter : global::Android.Runtime.IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.InfoWindowAdapter']/method[@name='getInfoContents' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.Marker']]"
		[Register ("getInfoContents", "(Lcom/androidmapsextensions/Marker;)Landroid/view/View;", "GetGetInfoContents_Lcom_androidmapsextensions_Marker_Handler:Com.Androidmapsextensions.IGoogleMapInfoWindowAdapterInvoker, GoogleMapsExtensions")]
		global::Android.Views.View GetInfoContents (global::Com.Androidmapsextensions.IMarker p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.InfoWindowAdapter']/method[@name='getInfoWindow' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.Marker']]"
		[Register ("getInfoWindow", "(Lcom/androidmapsextensions/Marker;)Landroid/view/View;", "GetGetInfoWindow_Lcom_androidmapsextensions_Marker_Handler:Com.Androidmapsextensions.IGoogleMapInfoWindowAdapterInvoker, GoogleMapsExtensions")]
		global::Android.Views.View GetInfoWindow (global::Com.Androidmapsextensions.IMarker p0);
	}

	/// <summary>
	/// This interface extends Google's IOnCameraChangeListener and redeclares OnCameraChange with
	/// the same Google CameraPosition parameter type. It is bound to the
	/// com/androidmapsextensions/GoogleMap$OnCameraChangeListener Java interface. Implementations
	/// are passed to SetOnCameraChangeListener, and the same object also satisfies the Google
	/// listener type.
	/// </summary>
	[global::Android.Runtime.Register ("com/androidmapsextensions/GoogleMap$OnCameraChangeListener", "", "Com.Androidmapsextensions.IGoogleMapOnCameraChangeListenerInvoker")]
	public interface IGoogleMapOnCameraChangeListener : global::Android.Gms.Maps.GoogleMap.IOnCameraChangeListener {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.OnCameraChangeListener']/method[@name='onCameraChange' and count(parameter)=1 and parameter[1][@type='com.google.android.gms.maps.model.CameraPosition']]"
		[Register ("onCameraChange", "(Lcom/google/android/gms/maps/model/CameraPosition;)V", "GetOnCameraChange_Lcom_google_android_gms_maps_model_CameraPosition_Handler:Com.Androidmapsextensions.IGoogleMapOnCameraChangeListenerInvoker, GoogleMapsExtensions")]
		void OnCameraChange (global::Android.Gms.Maps.Model.CameraPosition p0);
	}

	/// <summary>
	/// OnCameraIdle takes no arguments, with signature ()V. Like the other camera listeners here,
	/// this interface extends its Google Play services counterpart. One object can therefore be
	/// passed to SetOnCameraIdleListener and still satisfy Google's IOnCameraIdleListener type.
	/// </summary>
	[global::Android.Runtime.Register ("com/androidmapsextensions/GoogleMap$OnCameraIdleListener", "", "Com.Androidmapsextensions.IGoogleMapOnCameraIdleListenerInvoker")]
	public interface IGoogleMapOnCameraIdleListener : global::Android.Gms.Maps.GoogleMap.IOnCameraIdleListener {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.OnCameraIdleListener']/method[@name='onCameraIdle' and count(parameter)=0]"
		[Register ("onCameraIdle", "()V", "GetOnCameraIdleHandler:Com.Androidmapsextensions.IGoogleMapOnCameraIdleListenerInvoker, GoogleMapsExtensions")]
		void OnCameraIdle ();
	}

	/// <summary>
	/// OnCameraMoveCanceled takes no arguments, with signature ()V, and is bound to the
	/// com/androidmapsextensions/GoogleMap$OnCameraMoveCanceledListener Java interface. Through
	/// inheritance it also satisfies Google's IOnCameraMoveCanceledListener. Implementations are
	/// passed to SetOnCameraMoveCanceledListener.
	/// </summary>
	[global::Android.Runtime.Register ("com/androidmapsextensions/GoogleMap$OnCameraMoveCanceledListener", "", "Com.Androidmapsextensions.IGoogleMapOnCameraMoveCanceledListenerInvoker")]
	public interface IGoogleMapOnCameraMoveCanceledListener : global::Android.Gms.Maps.GoogleMap.IOnCameraMoveCanceledListener {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.OnCameraMoveCanceledListener']/method[@name='onCameraMoveCanceled' and count(parameter)=0]"
		[Register ("onCameraMoveCanceled", "()V", "GetOnCameraMoveCanceledHandler:Com.Androidmapsextensions.IGoogleMapOnCameraMoveCanceledListenerInvoker, GoogleMapsExtensions")]
		void OnCameraMoveCanceled ();
	}

	/// <summary>
	/// OnCameraMove takes no arguments, with signature ()V. This interface extends Google's
	/// IOnCameraMoveListener and is passed to SetOnCameraMoveListener. The connector names
	/// IGoogleMapOnCameraMoveListenerInvoker in the GoogleMapsExtensions assembly as the handler
	/// source.
	/// </summary>
	[global::Android.Runtime.Register ("com/androidmapsextensions/GoogleMap$OnCameraMoveListener", "", "Com.Androidmapsextensions.IGoogleMapOnCameraMoveListenerInvoker")]
	public interface IGoogleMapOnCameraMoveListener : global::Android.Gms.Maps.GoogleMap.IOnCameraMoveListener {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.OnCameraMoveListener']/method[@name='onCameraMove' and count(parameter)=0]"
		[Register ("onCameraMove", "()V", "GetOnCameraMoveHandler:Com.Androidmapsextensions.IGoogleMapOnCameraMoveListenerInvoker, GoogleMapsExtensions")]
		void OnCameraMove ();
	}

	/// <summary>
	/// OnCameraMoveStarted receives a single Java int as p0, with signature (I)V, and nothing in
	/// this binding names or limits its values. This is the last listener here that extends a
	/// Google interface. The circle click listener that follows derives only from IJavaObject, and
	/// its parameter is this package's ICircle rather than a Google type.
	/// </summary>
	[global::Android.Runtime.Register ("com/androidmapsextensions/GoogleMap$OnCameraMoveStartedListener", "", "Com.Androidmapsextensions.IGoogleMapOnCameraMoveStartedListenerInvoker")]
	public interface IGoogleMapOnCameraMoveStartedListener : global::Android.Gms.Maps.GoogleMap.IOnCameraMoveStartedListener {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.OnCameraMoveStartedListener']/method[@name='onCameraMoveStarted' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onCameraMoveStarted", "(I)V", "GetOnCameraMoveStarted_IHandler:Com.Androidmapsextensions.IGoogleMapOnCameraMoveStartedListenerInvoker, GoogleMapsExtensions")]
		void OnCameraMoveStarted (int p0);
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.OnCircleClickListener']"
	[Register ("com/androidmapsextensions/GoogleMap$OnCircleClickListener", "", "Com.Androidmapsextensions.IGoogleMapOnCircleClickListenerInvoker")]
	public interface IGoogleMapOnCircleClickListener : global::Android.Runtime.IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.androidmapsextensions']/interface[@name='GoogleMap.OnCircleClickListener']/method[@name='onCircleClick' and count(parameter)=1 and parameter[1][@type='com.androidmapsextensions.Circle']]"
		[Register ("onCircleClick", "(Lcom/androidmapsextensions/Circle;)V", "GetOnCircleClick_Lcom_androidmapsextensions_Circle_Handler:Com.Androidmapsextensions.IGoogleMapOnCircleClickListenerInvoker, GoogleMapsExtensions")]
		void OnCircleClick (global::Com.Androidmapsextensions.ICircle p0);
	}

}
