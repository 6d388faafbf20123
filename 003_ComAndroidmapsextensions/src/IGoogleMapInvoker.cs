/*
 * Exposes a Java object that implements com/androidmapsextensions/GoogleMap through the managed
 * IGoogleMap interface, and provides static entry points for calls that arrive from Java. Calls
 * from managed code go out through each member, which looks up and caches a JNI method ID on the
 * object's own class reference, packs any arguments into a stack-allocated JValue buffer, calls
 * through JNIEnv, and wraps any returned local reference with TransferLocalRef. Calls from Java
 * come in through the n_ statics, which find the managed IGoogleMap peer of native__this without
 * taking ownership, invoke the same member, and hand object results back as local JNI handles; the
 * Get…Handler methods build and cache the delegates around those statics. The static
 * java_class_ref is shared by all instances and used only for the type check, while class_ref and
 * the id_ caches belong to each instance, are filled in the constructor or on first use, and
 * class_ref is released in Dispose.
 */
using System;
using Android.Runtime;

namespace Com.Androidmapsextensions
{
	using Android.Gms.Maps;
	using Android.Gms.Maps.Model;
	using Android.Graphics;
	using Android.Locations;
	using Java.Lang;
	using System.Collections.Generic;

	/// <summary>
	/// Register ties this class to the Java name com/androidmapsextensions/GoogleMap;
	/// DoNotGenerateAcw=true asks the build not to create an Android callable wrapper for it, so
	/// the class only wraps Java objects that already exist on the Java side.
	/// </summary>
	[Register ("com/androidmapsextensions/GoogleMap", DoNotGenerateAcw=true)]
	internal class IGoogleMapInvoker : Java.Lang.Object, IGoogleMap, Android.Runtime.IJavaObject
	{
		/// <summary>
		/// Looked up once, when the type is initialised, and shared by every instance. Validate
		/// uses it only to test whether an incoming handle is an instance of the Java GoogleMap
		/// type; per-instance method lookups use class_ref instead.
		/// </summary>
		static readonly IntPtr java_class_ref = JNIEnv.FindClass ("com/androidmapsextensions/GoogleMap");

		/// <summary>
		/// Global reference to the concrete Java class of the wrapped object, taken in the
		/// constructor. Every id_ field is resolved against it, so method IDs come from the class
		/// that actually implements the interface. Dispose deletes it and sets it back to zero.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Static delegate caches, one per Java method. Each starts null, is filled by the first
		/// call to its Get…Handler method, and is then reused by all instances. The suffix mirrors
		/// the JNI parameter list: _Z is a boolean, _I an int, _F a float, _IIII four ints, and
		/// _L…_ an object type.
		/// </summary>
		static Delegate cb_isBuildingsEnabled;
		static Delegate cb_setBuildingsEnabled_Z;
		static Delegate cb_getCameraPosition;
		static Delegate cb_getCircles;
		static Delegate cb_getDisplayedMarkers;
		static Delegate cb_getGroundOverlays;
		static Delegate cb_isIndoorEnabled;
		static Delegate cb_getMapType;
		static Delegate cb_setMapType_I;
		static Delegate cb_getMarkerShowingInfoWindow;
		static Delegate cb_getMarkers;
		static Delegate cb_getMaxZoomLevel;
		static Delegate cb_getMinZoomLevel;
		static Delegate cb_getMyLocation;
		static Delegate cb_isMyLocationEnabled;
		static Delegate cb_setMyLocationEnabled_Z;
		static Delegate cb_getPolygons;
		static Delegate cb_getPolylines;
		static Delegate cb_getProjection;
		static Delegate cb_getTileOverlays;
		static Delegate cb_isTrafficEnabled;
		static Delegate cb_setTrafficEnabled_Z;
		static Delegate cb_getUiSettings;
		/// <summary>
		/// The add… caches take an options object and return the newly created map object, so their
		/// delegates are Func types whose last type argument is IntPtr for the returned reference.
		/// </summary>
		static Delegate cb_addCircle_Lcom_androidmapsextensions_CircleOptions_;
		static Delegate cb_addGroundOverlay_Lcom_androidmapsextensions_GroundOverlayOptions_;
		static Delegate cb_addMarker_Lcom_androidmapsextensions_MarkerOptions_;
		static Delegate cb_addPolygon_Lcom_androidmapsextensions_PolygonOptions_;
		static Delegate cb_addPolyline_Lcom_androidmapsextensions_PolylineOptions_;
		static Delegate cb_addTileOverlay_Lcom_androidmapsextensions_TileOverlayOptions_;
		/// <summary>
		/// Three animateCamera entries share one Java name. Each signature needs its own delegate
		/// and its own method ID, which is why the suffix spells out the full parameter list rather
		/// than just the method name.
		/// </summary>
		static Delegate cb_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_;
		static Delegate cb_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_Lcom_androidmapsextensions_GoogleMap_CancelableCallback_;
		static Delegate cb_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_ILcom_androidmapsextensions_GoogleMap_CancelableCallback_;
		/// <summary>
		/// Entries with no suffix beyond the name, such as clear, take no Java arguments and wrap
		/// an Action with only the two JNI pointers.
		/// </summary>
		static Delegate cb_clear;
		static Delegate cb_getMinZoomLevelNotClustered_Lcom_androidmapsextensions_Marker_;
		static Delegate cb_moveCamera_Lcom_google_android_gms_maps_CameraUpdate_;
		static Delegate cb_resetMinMaxZoomPreference;
		static Delegate cb_setClustering_Lcom_androidmapsextensions_ClusteringSettings_;
		static Delegate cb_setIndoorEnabled_Z;
		static Delegate cb_setInfoWindowAdapter_Lcom_androidmapsextensions_GoogleMap_InfoWindowAdapter_;
		static Delegate cb_setLatLngBoundsForCameraTarget_Lcom_google_android_gms_maps_model_LatLngBounds_;
		static Delegate cb_setLocationSource_Lcom_google_android_gms_maps_LocationSource_;
		static Delegate cb_setMaxZoomPreference_F;
		static Delegate cb_setMinZoomPreference_F;
		/// <summary>
		/// The listener setters from here down to the polyline click listener each take one object
		/// and return nothing, so every one of them wraps an Action with three IntPtr parameters.
		/// </summary>
		static Delegate cb_setOnCameraChangeListener_Lcom_androidmapsextensions_GoogleMap_OnCameraChangeListener_;
		static Delegate cb_setOnCameraIdleListener_Lcom_androidmapsextensions_GoogleMap_OnCameraIdleListener_;
		static Delegate cb_setOnCameraMoveCanceledListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveCanceledListener_;
		static Delegate cb_setOnCameraMoveListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveListener_;
		static Delegate cb_setOnCameraMoveStartedListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveStartedListener_;
		static Delegate cb_setOnCircleClickListener_Lcom_androidmapsextensions_GoogleMap_OnCircleClickListener_;
		static Delegate cb_setOnGroundOverlayClickListener_Lcom_androidmapsextensions_GoogleMap_OnGroundOverlayClickListener_;
		static Delegate cb_setOnInfoWindowClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowClickListener_;
		static Delegate cb_setOnInfoWindowCloseListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowCloseListener_;
		static Delegate cb_setOnInfoWindowLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowLongClickListener_;
		static Delegate cb_setOnMapClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapClickListener_;
		static Delegate cb_setOnMapLoadedCallback_Lcom_androidmapsextensions_GoogleMap_OnMapLoadedCallback_;
		static Delegate cb_setOnMapLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapLongClickListener_;
		static Delegate cb_setOnMarkerClickListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerClickListener_;
		static Delegate cb_setOnMarkerDragListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerDragListener_;
		static Delegate cb_setOnMyLocationButtonClickListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationButtonClickListener_;
		static Delegate cb_setOnMyLocationChangeListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationChangeListener_;
		static Delegate cb_setOnPolygonClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolygonClickListener_;
		static Delegate cb_setOnPolylineClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolylineClickListener_;
		/// <summary>
		/// setPadding is the only entry that takes four primitive parameters; its delegate carries
		/// four ints after the two JNI pointers.
		/// </summary>
		static Delegate cb_setPadding_IIII;
		/// <summary>
		/// Two snapshot overloads, told apart only by the extra Bitmap parameter in the second
		/// signature.
		/// </summary>
		static Delegate cb_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_;
		static Delegate cb_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Landroid_graphics_Bitmap_;
		static Delegate cb_stopAnimation;

		/// <summary>
		/// Hands the base class this instance's own class reference, not the shared java_class_ref,
		/// so the base sees the runtime class of the wrapped object.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Pairs with ThresholdClass: the managed type reported to the base is this wrapper type
		/// itself.
		/// </summary>
		protected override System.Type ThresholdType {
			get { return typeof (IGoogleMapInvoker); }
		}

		/// <summary>
		/// Turns a raw JNI handle into an IGoogleMap through the runtime's object lookup. transfer
		/// says whether the wrapper takes over the reference (TransferLocalRef, TransferGlobalRef)
		/// or only borrows it (DoNotTransfer).
		/// </summary>
		public static IGoogleMap GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IGoogleMap> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor argument list, so a handle whose object is not a
		/// com.androidmapsextensions.GoogleMap is rejected before the base class wraps it. The
		/// exception message names the Java class actually found on the handle, which helps to
		/// trace a bad cast.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.androidmapsextensions.GoogleMap"));
			// Returning the handle unchanged lets the check be chained straight into
			// base(Validate(handle), transfer).
			return handle;
		}

		/// <summary>
		/// Releases the per-instance class reference first, then lets the base class release the
		/// object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// The zero test means a second Dispose finds nothing to delete and skips
			// DeleteGlobalRef rather than deleting a reference twice.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			// Zeroing after the delete puts the field back in the state the test above treats as
			// "no reference held".
			class_ref = IntPtr.Zero;
			// Runs after the class reference is gone, so the base class tears down the object
			// handle last.
			base.Dispose (disposing);
		}

		/// <summary>
		/// The base constructor receives the handle only after Validate accepts it. The body needs
		/// Handle, which the base has just set, so class_ref can only be built here and not in a
		/// field initialiser.
		/// </summary>
		public IGoogleMapInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields a local reference, which is valid only within the current JNI
			// frame.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			// Promoting it to a global reference lets class_ref outlive this call, so later method
			// lookups, possibly on other threads, still see a valid class.
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is no longer needed once the global one exists; deleting it now
			// stops it from occupying a slot in the local reference table until the frame ends.
			JNIEnv.DeleteLocalRef (local_ref);
		}

#pragma warning disable 0169
		/// <summary>
		/// Returns the delegate through which a native call to isBuildingsEnabled reaches
		/// n_IsBuildingsEnabled, creating it with JNINativeWrapper.CreateDelegate only on the first
		/// request and caching it in the static field for every later one.
		/// </summary>
		static Delegate GetIsBuildingsEnabledHandler ()
		{
			// A null field means no delegate has been built yet; later calls skip creation and
			// return the same instance, so the delegate is built at most once per field value.
			if (cb_isBuildingsEnabled == null)
				cb_isBuildingsEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsBuildingsEnabled);
			return cb_isBuildingsEnabled;
		}

		/// <summary>
		/// Native-to-managed entry for isBuildingsEnabled: jnienv is the calling thread's JNI
		/// environment and native__this the Java object being called.
		/// </summary>
		static bool n_IsBuildingsEnabled (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because the Java caller still owns native__this; the lookup yields the
			// managed IGoogleMap peer without taking over or releasing the reference.
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A bool is a primitive, so it goes back to Java as is, with no handle conversion.
			return __this.BuildingsEnabled;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Same caching pattern for setBuildingsEnabled; the Action type matches a void Java method
		/// taking one boolean after the two JNI pointers.
		/// </summary>
		static Delegate GetSetBuildingsEnabled_ZHandler ()
		{
			if (cb_setBuildingsEnabled_Z == null)
				cb_setBuildingsEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetBuildingsEnabled_Z);
			return cb_setBuildingsEnabled_Z;
		}

		/// <summary>
		/// p0 is the Java boolean argument, already marshalled to a managed bool by the delegate
		/// wrapper.
		/// </summary>
		static void n_SetBuildingsEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Routed through the property setter, so a managed implementation sees a plain
			// assignment.
			__this.BuildingsEnabled = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance cache for the ID of isBuildingsEnabled; zero means it has not been looked
		/// up yet.
		/// </summary>
		IntPtr id_isBuildingsEnabled;
		/// <summary>
		/// Separate cache for the setter, because getter and setter are distinct Java methods with
		/// distinct IDs.
		/// </summary>
		IntPtr id_setBuildingsEnabled_Z;
		/// <summary>
		/// Maps to the Java getter and setter pair; unsafe is needed for the stackalloc argument
		/// buffer in the setter.
		/// </summary>
		public unsafe bool BuildingsEnabled {
			get {
				// The lookup uses the name isBuildingsEnabled and the signature "()Z", no
				// arguments and a boolean result; both must match the Java method exactly for the
				// lookup to find it.
				if (id_isBuildingsEnabled == IntPtr.Zero)
					id_isBuildingsEnabled = JNIEnv.GetMethodID (class_ref, "isBuildingsEnabled", "()Z");
				// Calls through this object's handle; only the first access pays for the method
				// lookup.
				return JNIEnv.CallBooleanMethod (Handle, id_isBuildingsEnabled);
			}
			set {
				// "(Z)V" is one boolean parameter and a void result.
				if (id_setBuildingsEnabled_Z == IntPtr.Zero)
					id_setBuildingsEnabled_Z = JNIEnv.GetMethodID (class_ref, "setBuildingsEnabled", "(Z)V");
				// One JValue slot for the single parameter; the buffer lives on the stack and only
				// for the duration of this call.
				JValue* __args = stackalloc JValue [1];
				// JValue carries the bool in the JNI argument union so the call passes it as a
				// Java boolean.
				__args [0] = new JValue (value);
				JNIEnv.CallVoidMethod (Handle, id_setBuildingsEnabled_Z, __args);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getCameraPosition. The Func returns IntPtr because an object result crosses
		/// JNI as a reference, not as a managed object.
		/// </summary>
		static Delegate GetGetCameraPositionHandler ()
		{
			if (cb_getCameraPosition == null)
				cb_getCameraPosition = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCameraPosition);
			return cb_getCameraPosition;
		}

		/// <summary>
		/// Called from Java; returns a JNI reference to the camera position reported by the managed
		/// implementation.
		/// </summary>
		static IntPtr n_GetCameraPosition (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle converts the managed CameraPosition into a local reference that the
			// Java caller receives as the method result.
			return JNIEnv.ToLocalJniHandle (__this.CameraPosition);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getCameraPosition, filled on first read of CameraPosition.
		/// </summary>
		IntPtr id_getCameraPosition;
		/// <summary>
		/// Read-only on the managed side, as there is no setter in the binding.
		/// </summary>
		public Android.Gms.Maps.Model.CameraPosition CameraPosition {
			get {
				// Signature "()Lcom/google/android/gms/maps/model/CameraPosition;": no arguments,
				// returning the Play services CameraPosition class rather than a type from the
				// extensions package.
				if (id_getCameraPosition == IntPtr.Zero)
					id_getCameraPosition = JNIEnv.GetMethodID (class_ref, "getCameraPosition", "()Lcom/google/android/gms/maps/model/CameraPosition;");
				// CallObjectMethod returns a new local reference; TransferLocalRef gives it to the
				// resulting wrapper, which takes ownership, so this code does not delete it.
				return GetObject<Android.Gms.Maps.Model.CameraPosition> (JNIEnv.CallObjectMethod (Handle, id_getCameraPosition), JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getCircles, the first of several list getters that all follow this pattern.
		/// </summary>
		static Delegate GetGetCirclesHandler ()
		{
			if (cb_getCircles == null)
				cb_getCircles = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCircles);
			return cb_getCircles;
		}

		/// <summary>
		/// Java-side entry for getCircles; the result must leave as a java.util.List reference.
		/// </summary>
		static IntPtr n_GetCircles (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JavaList<ICircle>.ToLocalJniHandle converts the managed IList into a java.util.List
			// local reference for the Java caller.
			return JavaList<ICircle>.ToLocalJniHandle (__this.Circles);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getCircles.
		/// </summary>
		IntPtr id_getCircles;
		/// <summary>
		/// The Java method returns an untyped java.util.List; the element type ICircle is applied
		/// only on the managed side.
		/// </summary>
		public IList<ICircle> Circles {
			get {
				// Signature "()Ljava/util/List;" carries no element type, so the same signature
				// serves the circle, marker, displayed-marker, ground-overlay, polygon, polyline
				// and tile-overlay getters; only the method name tells them apart.
				if (id_getCircles == IntPtr.Zero)
					id_getCircles = JNIEnv.GetMethodID (class_ref, "getCircles", "()Ljava/util/List;");
				// FromJniHandle with TransferLocalRef wraps the returned list and takes ownership
				// of its local reference.
				return JavaList<ICircle>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getCircles), JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getDisplayedMarkers, cached the same way as the other list getters.
		/// </summary>
		static Delegate GetGetDisplayedMarkersHandler ()
		{
			if (cb_getDisplayedMarkers == null)
				cb_getDisplayedMarkers = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDisplayedMarkers);
			return cb_getDisplayedMarkers;
		}

		/// <summary>
		/// Java-side entry for getDisplayedMarkers.
		/// </summary>
		static IntPtr n_GetDisplayedMarkers (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed IList<IMarker> into a java.util.List local reference for the
			// caller.
			return JavaList<IMarker>.ToLocalJniHandle (__this.DisplayedMarkers);
		}
#pragma warning restore 0169

		/// <summary>
		/// Own ID cache: getDisplayedMarkers and getMarkers are separate Java methods even though
		/// both return marker lists.
		/// </summary>
		IntPtr id_getDisplayedMarkers;
		/// <summary>
		/// Same element type as Markers, but backed by the getDisplayedMarkers method, so the two
		/// properties can return different lists.
		/// </summary>
		public IList<IMarker> DisplayedMarkers {
			get {
				// Looked up by name with the shared list signature "()Ljava/util/List;".
				if (id_getDisplayedMarkers == IntPtr.Zero)
					id_getDisplayedMarkers = JNIEnv.GetMethodID (class_ref, "getDisplayedMarkers", "()Ljava/util/List;");
				// The wrapper takes ownership of the local list reference that CallObjectMethod
				// returns.
				return JavaList<IMarker>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getDisplayedMarkers), JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getGroundOverlays.
		/// </summary>
		static Delegate GetGetGroundOverlaysHandler ()
		{
			if (cb_getGroundOverlays == null)
				cb_getGroundOverlays = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetGroundOverlays);
			return cb_getGroundOverlays;
		}

		/// <summary>
		/// Java-side entry for getGroundOverlays.
		/// </summary>
		static IntPtr n_GetGroundOverlays (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed list of IGroundOverlay goes back to Java as a java.util.List local
			// reference.
			return JavaList<IGroundOverlay>.ToLocalJniHandle (__this.GroundOverlays);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getGroundOverlays.
		/// </summary>
		IntPtr id_getGroundOverlays;
		/// <summary>
		/// Read-only list of ground overlays on the wrapped map.
		/// </summary>
		public IList<IGroundOverlay> GroundOverlays {
			get {
				// Uses the shared list signature, so a spelling error in the name is the only
				// thing that would make the lookup fail.
				if (id_getGroundOverlays == IntPtr.Zero)
					id_getGroundOverlays = JNIEnv.GetMethodID (class_ref, "getGroundOverlays", "()Ljava/util/List;");
				// TransferLocalRef: the returned JavaList owns the local reference.
				return JavaList<IGroundOverlay>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getGroundOverlays), JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for isIndoorEnabled.
		/// </summary>
		static Delegate GetIsIndoorEnabledHandler ()
		{
			if (cb_isIndoorEnabled == null)
				cb_isIndoorEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsIndoorEnabled);
			return cb_isIndoorEnabled;
		}

		/// <summary>
		/// Java-side entry for isIndoorEnabled; returns the primitive directly.
		/// </summary>
		static bool n_IsIndoorEnabled (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads IsIndoorEnabled, the get-only property; enabling goes through SetIndoorEnabled
			// instead.
			return __this.IsIndoorEnabled;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for isIndoorEnabled. Unlike the other boolean pairs there is no setter ID
		/// here, because the matching Java setter returns a value.
		/// </summary>
		IntPtr id_isIndoorEnabled;
		/// <summary>
		/// Get-only: setIndoorEnabled has the signature "(Z)Z" and returns a boolean, and a C#
		/// property setter cannot return a value, so that call is bound as the separate method
		/// SetIndoorEnabled.
		/// </summary>
		public bool IsIndoorEnabled {
			get {
				// "()Z": no arguments, boolean result.
				if (id_isIndoorEnabled == IntPtr.Zero)
					id_isIndoorEnabled = JNIEnv.GetMethodID (class_ref, "isIndoorEnabled", "()Z");
				// A boolean call needs no argument buffer, so the getter is not marked unsafe.
				return JNIEnv.CallBooleanMethod (Handle, id_isIndoorEnabled);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getMapType; the Func returns int because the map type crosses JNI as a Java
		/// int.
		/// </summary>
		static Delegate GetGetMapTypeHandler ()
		{
			if (cb_getMapType == null)
				cb_getMapType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMapType);
			return cb_getMapType;
		}

		/// <summary>
		/// Java-side entry for getMapType.
		/// </summary>
		static int n_GetMapType (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The int is returned unchanged; this code assigns no meaning to particular values.
			return __this.MapType;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Delegate for setMapType; an Action with an int after the JNI pointers.
		/// </summary>
		static Delegate GetSetMapType_IHandler ()
		{
			if (cb_setMapType_I == null)
				cb_setMapType_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetMapType_I);
			return cb_setMapType_I;
		}

		/// <summary>
		/// p0 is the Java int argument.
		/// </summary>
		static void n_SetMapType_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Assigned through the property setter of the managed implementation.
			__this.MapType = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// ID cache for the getter.
		/// </summary>
		IntPtr id_getMapType;
		/// <summary>
		/// ID cache for the setter.
		/// </summary>
		IntPtr id_setMapType_I;
		/// <summary>
		/// Int map type, passed both ways without any range check in this code; whatever int is set
		/// is handed to the Java method as is.
		/// </summary>
		public unsafe int MapType {
			get {
				if (id_getMapType == IntPtr.Zero)
					id_getMapType = JNIEnv.GetMethodID (class_ref, "getMapType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getMapType);
			}
			set {
				if (id_setMapType_I == IntPtr.Zero)
					id_setMapType_I = JNIEnv.GetMethodID (class_ref, "setMapType", "(I)V");
				// One slot for the single int argument.
				JValue* __args = stackalloc JValue [1];
				// JValue holds the int in the JNI argument union.
				__args [0] = new JValue (value);
				JNIEnv.CallVoidMethod (Handle, id_setMapType_I, __args);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getMarkerShowingInfoWindow.
		/// </summary>
		static Delegate GetGetMarkerShowingInfoWindowHandler ()
		{
			if (cb_getMarkerShowingInfoWindow == null)
				cb_getMarkerShowingInfoWindow = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMarkerShowingInfoWindow);
			return cb_getMarkerShowingInfoWindow;
		}

		/// <summary>
		/// Java-side entry for getMarkerShowingInfoWindow.
		/// </summary>
		static IntPtr n_GetMarkerShowingInfoWindow (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed IMarker goes back as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.MarkerShowingInfoWindow);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getMarkerShowingInfoWindow.
		/// </summary>
		IntPtr id_getMarkerShowingInfoWindow;
		/// <summary>
		/// Returns the marker that the Java map reports as showing an info window, wrapped as
		/// IMarker.
		/// </summary>
		public IMarker MarkerShowingInfoWindow {
			get {
				if (id_getMarkerShowingInfoWindow == IntPtr.Zero)
					id_getMarkerShowingInfoWindow = JNIEnv.GetMethodID (class_ref, "getMarkerShowingInfoWindow", "()Lcom/androidmapsextensions/Marker;");
				// GetObject<IMarker> wraps the returned reference and takes ownership of it
				// through TransferLocalRef.
				return GetObject<IMarker> (JNIEnv.CallObjectMethod (Handle, id_getMarkerShowingInfoWindow), JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getMarkers.
		/// </summary>
		static Delegate GetGetMarkersHandler ()
		{
			if (cb_getMarkers == null)
				cb_getMarkers = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMarkers);
			return cb_getMarkers;
		}

		/// <summary>
		/// Java-side entry for getMarkers.
		/// </summary>
		static IntPtr n_GetMarkers (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same conversion as DisplayedMarkers, applied to the full marker list.
			return JavaList<IMarker>.ToLocalJniHandle (__this.Markers);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getMarkers, separate from the displayed-markers ID.
		/// </summary>
		IntPtr id_getMarkers;
		/// <summary>
		/// Marker list backed by getMarkers.
		/// </summary>
		public IList<IMarker> Markers {
			get {
				// Shared list signature; the name getMarkers selects the method.
				if (id_getMarkers == IntPtr.Zero)
					id_getMarkers = JNIEnv.GetMethodID (class_ref, "getMarkers", "()Ljava/util/List;");
				// The returned JavaList owns the local reference.
				return JavaList<IMarker>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getMarkers), JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getMaxZoomLevel; the Func returns float for a Java float result.
		/// </summary>
		static Delegate GetGetMaxZoomLevelHandler ()
		{
			if (cb_getMaxZoomLevel == null)
				cb_getMaxZoomLevel = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetMaxZoomLevel);
			return cb_getMaxZoomLevel;
		}

		/// <summary>
		/// Java-side entry for getMaxZoomLevel.
		/// </summary>
		static float n_GetMaxZoomLevel (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A float is returned as is.
			return __this.MaxZoomLevel;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getMaxZoomLevel.
		/// </summary>
		IntPtr id_getMaxZoomLevel;
		/// <summary>
		/// Read-only float; the maximum zoom preference is set separately through
		/// SetMaxZoomPreference.
		/// </summary>
		public float MaxZoomLevel {
			get {
				if (id_getMaxZoomLevel == IntPtr.Zero)
					id_getMaxZoomLevel = JNIEnv.GetMethodID (class_ref, "getMaxZoomLevel", "()F");
				// CallFloatMethod matches the F return code in the signature.
				return JNIEnv.CallFloatMethod (Handle, id_getMaxZoomLevel);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getMinZoomLevel.
		/// </summary>
		static Delegate GetGetMinZoomLevelHandler ()
		{
			if (cb_getMinZoomLevel == null)
				cb_getMinZoomLevel = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetMinZoomLevel);
			return cb_getMinZoomLevel;
		}

		/// <summary>
		/// Java-side entry for getMinZoomLevel.
		/// </summary>
		static float n_GetMinZoomLevel (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Float returned unchanged.
			return __this.MinZoomLevel;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getMinZoomLevel.
		/// </summary>
		IntPtr id_getMinZoomLevel;
		/// <summary>
		/// Read-only float; the minimum zoom preference is set through SetMinZoomPreference.
		/// </summary>
		public float MinZoomLevel {
			get {
				if (id_getMinZoomLevel == IntPtr.Zero)
					id_getMinZoomLevel = JNIEnv.GetMethodID (class_ref, "getMinZoomLevel", "()F");
				return JNIEnv.CallFloatMethod (Handle, id_getMinZoomLevel);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getMyLocation.
		/// </summary>
		static Delegate GetGetMyLocationHandler ()
		{
			if (cb_getMyLocation == null)
				cb_getMyLocation = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMyLocation);
			return cb_getMyLocation;
		}

		/// <summary>
		/// Java-side entry for getMyLocation.
		/// </summary>
		static IntPtr n_GetMyLocation (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed Location is handed back as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.MyLocation);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getMyLocation.
		/// </summary>
		IntPtr id_getMyLocation;
		/// <summary>
		/// Returns an Android.Locations.Location, the binding of the platform
		/// android.location.Location class.
		/// </summary>
		public Android.Locations.Location MyLocation {
			get {
				if (id_getMyLocation == IntPtr.Zero)
					id_getMyLocation = JNIEnv.GetMethodID (class_ref, "getMyLocation", "()Landroid/location/Location;");
				// The wrapper owns the local reference through TransferLocalRef.
				return GetObject<Android.Locations.Location> (JNIEnv.CallObjectMethod (Handle, id_getMyLocation), JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for isMyLocationEnabled.
		/// </summary>
		static Delegate GetIsMyLocationEnabledHandler ()
		{
			if (cb_isMyLocationEnabled == null)
				cb_isMyLocationEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsMyLocationEnabled);
			return cb_isMyLocationEnabled;
		}

		/// <summary>
		/// Java-side entry for isMyLocationEnabled.
		/// </summary>
		static bool n_IsMyLocationEnabled (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads the managed property, whose getter and setter are both bound below.
			return __this.MyLocationEnabled;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Delegate for setMyLocationEnabled.
		/// </summary>
		static Delegate GetSetMyLocationEnabled_ZHandler ()
		{
			if (cb_setMyLocationEnabled_Z == null)
				cb_setMyLocationEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetMyLocationEnabled_Z);
			return cb_setMyLocationEnabled_Z;
		}

		/// <summary>
		/// p0 is the boolean passed from Java.
		/// </summary>
		static void n_SetMyLocationEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Assigned through the property setter.
			__this.MyLocationEnabled = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Getter ID cache.
		/// </summary>
		IntPtr id_isMyLocationEnabled;
		/// <summary>
		/// Setter ID cache.
		/// </summary>
		IntPtr id_setMyLocationEnabled_Z;
		/// <summary>
		/// Boolean pair like BuildingsEnabled; unsafe for the setter's stack buffer.
		/// </summary>
		public unsafe bool MyLocationEnabled {
			get {
				if (id_isMyLocationEnabled == IntPtr.Zero)
					id_isMyLocationEnabled = JNIEnv.GetMethodID (class_ref, "isMyLocationEnabled", "()Z");
				return JNIEnv.CallBooleanMethod (Handle, id_isMyLocationEnabled);
			}
			set {
				if (id_setMyLocationEnabled_Z == IntPtr.Zero)
					id_setMyLocationEnabled_Z = JNIEnv.GetMethodID (class_ref, "setMyLocationEnabled", "(Z)V");
				// One stack slot for the boolean.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				JNIEnv.CallVoidMethod (Handle, id_setMyLocationEnabled_Z, __args);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getPolygons.
		/// </summary>
		static Delegate GetGetPolygonsHandler ()
		{
			if (cb_getPolygons == null)
				cb_getPolygons = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPolygons);
			return cb_getPolygons;
		}

		/// <summary>
		/// Java-side entry for getPolygons.
		/// </summary>
		static IntPtr n_GetPolygons (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Managed IList<IPolygon> converted to a java.util.List local reference.
			return JavaList<IPolygon>.ToLocalJniHandle (__this.Polygons);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getPolygons.
		/// </summary>
		IntPtr id_getPolygons;
		/// <summary>
		/// Polygon list backed by getPolygons.
		/// </summary>
		public IList<IPolygon> Polygons {
			get {
				if (id_getPolygons == IntPtr.Zero)
					id_getPolygons = JNIEnv.GetMethodID (class_ref, "getPolygons", "()Ljava/util/List;");
				// The returned JavaList takes ownership of the list reference.
				return JavaList<IPolygon>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getPolygons), JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getPolylines.
		/// </summary>
		static Delegate GetGetPolylinesHandler ()
		{
			if (cb_getPolylines == null)
				cb_getPolylines = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPolylines);
			return cb_getPolylines;
		}

		/// <summary>
		/// Java-side entry for getPolylines.
		/// </summary>
		static IntPtr n_GetPolylines (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Managed IList<IPolyline> converted to a java.util.List local reference.
			return JavaList<IPolyline>.ToLocalJniHandle (__this.Polylines);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getPolylines.
		/// </summary>
		IntPtr id_getPolylines;
		/// <summary>
		/// Polyline list backed by getPolylines.
		/// </summary>
		public IList<IPolyline> Polylines {
			get {
				if (id_getPolylines == IntPtr.Zero)
					id_getPolylines = JNIEnv.GetMethodID (class_ref, "getPolylines", "()Ljava/util/List;");
				// Wrapped with ownership transfer, as for the other list getters.
				return JavaList<IPolyline>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getPolylines), JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getProjection.
		/// </summary>
		static Delegate GetGetProjectionHandler ()
		{
			if (cb_getProjection == null)
				cb_getProjection = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetProjection);
			return cb_getProjection;
		}

		/// <summary>
		/// Java-side entry for getProjection.
		/// </summary>
		static IntPtr n_GetProjection (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed Projection goes back as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.Projection);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getProjection.
		/// </summary>
		IntPtr id_getProjection;
		/// <summary>
		/// Returns the Play services Projection type, not a type from the extensions package.
		/// </summary>
		public Android.Gms.Maps.Projection Projection {
			get {
				if (id_getProjection == IntPtr.Zero)
					id_getProjection = JNIEnv.GetMethodID (class_ref, "getProjection", "()Lcom/google/android/gms/maps/Projection;");
				// Wrapped with TransferLocalRef, so the wrapper owns the returned reference.
				return GetObject<Android.Gms.Maps.Projection> (JNIEnv.CallObjectMethod (Handle, id_getProjection), JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getTileOverlays.
		/// </summary>
		static Delegate GetGetTileOverlaysHandler ()
		{
			if (cb_getTileOverlays == null)
				cb_getTileOverlays = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTileOverlays);
			return cb_getTileOverlays;
		}

		/// <summary>
		/// Java-side entry for getTileOverlays.
		/// </summary>
		static IntPtr n_GetTileOverlays (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Managed IList<ITileOverlay> converted for the Java caller.
			return JavaList<ITileOverlay>.ToLocalJniHandle (__this.TileOverlays);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getTileOverlays.
		/// </summary>
		IntPtr id_getTileOverlays;
		/// <summary>
		/// Tile overlay list backed by getTileOverlays.
		/// </summary>
		public IList<ITileOverlay> TileOverlays {
			get {
				if (id_getTileOverlays == IntPtr.Zero)
					id_getTileOverlays = JNIEnv.GetMethodID (class_ref, "getTileOverlays", "()Ljava/util/List;");
				// The JavaList owns the local reference.
				return JavaList<ITileOverlay>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getTileOverlays), JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for isTrafficEnabled.
		/// </summary>
		static Delegate GetIsTrafficEnabledHandler ()
		{
			if (cb_isTrafficEnabled == null)
				cb_isTrafficEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsTrafficEnabled);
			return cb_isTrafficEnabled;
		}

		/// <summary>
		/// Java-side entry for isTrafficEnabled.
		/// </summary>
		static bool n_IsTrafficEnabled (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads the managed TrafficEnabled property.
			return __this.TrafficEnabled;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		/// <summary>
		/// Delegate for setTrafficEnabled.
		/// </summary>
		static Delegate GetSetTrafficEnabled_ZHandler ()
		{
			if (cb_setTrafficEnabled_Z == null)
				cb_setTrafficEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetTrafficEnabled_Z);
			return cb_setTrafficEnabled_Z;
		}

		/// <summary>
		/// p0 is the boolean from Java.
		/// </summary>
		static void n_SetTrafficEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Assigned through the property setter.
			__this.TrafficEnabled = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Getter ID cache.
		/// </summary>
		IntPtr id_isTrafficEnabled;
		/// <summary>
		/// Setter ID cache.
		/// </summary>
		IntPtr id_setTrafficEnabled_Z;
		/// <summary>
		/// Boolean pair following the same shape as BuildingsEnabled and MyLocationEnabled.
		/// </summary>
		public unsafe bool TrafficEnabled {
			get {
				if (id_isTrafficEnabled == IntPtr.Zero)
					id_isTrafficEnabled = JNIEnv.GetMethodID (class_ref, "isTrafficEnabled", "()Z");
				return JNIEnv.CallBooleanMethod (Handle, id_isTrafficEnabled);
			}
			set {
				if (id_setTrafficEnabled_Z == IntPtr.Zero)
					id_setTrafficEnabled_Z = JNIEnv.GetMethodID (class_ref, "setTrafficEnabled", "(Z)V");
				// One slot for the boolean argument.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				JNIEnv.CallVoidMethod (Handle, id_setTrafficEnabled_Z, __args);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for getUiSettings.
		/// </summary>
		static Delegate GetGetUiSettingsHandler ()
		{
			if (cb_getUiSettings == null)
				cb_getUiSettings = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetUiSettings);
			return cb_getUiSettings;
		}

		/// <summary>
		/// Java-side entry for getUiSettings.
		/// </summary>
		static IntPtr n_GetUiSettings (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed UiSettings goes back as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.UiSettings);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getUiSettings.
		/// </summary>
		IntPtr id_getUiSettings;
		/// <summary>
		/// Returns the Play services UiSettings object for the wrapped map.
		/// </summary>
		public Android.Gms.Maps.UiSettings UiSettings {
			get {
				if (id_getUiSettings == IntPtr.Zero)
					id_getUiSettings = JNIEnv.GetMethodID (class_ref, "getUiSettings", "()Lcom/google/android/gms/maps/UiSettings;");
				// The wrapper owns the returned local reference.
				return GetObject<Android.Gms.Maps.UiSettings> (JNIEnv.CallObjectMethod (Handle, id_getUiSettings), JniHandleOwnership.TransferLocalRef);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate for addCircle; Func with one IntPtr parameter for the options and an IntPtr
		/// result for the created circle.
		/// </summary>
		static Delegate GetAddCircle_Lcom_androidmapsextensions_CircleOptions_Handler ()
		{
			if (cb_addCircle_Lcom_androidmapsextensions_CircleOptions_ == null)
				cb_addCircle_Lcom_androidmapsextensions_CircleOptions_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_AddCircle_Lcom_androidmapsextensions_CircleOptions_);
			return cb_addCircle_Lcom_androidmapsextensions_CircleOptions_;
		}

		/// <summary>
		/// Java-side entry for addCircle: both the map and the options arrive as references that
		/// the Java caller still owns.
		/// </summary>
		static IntPtr n_AddCircle_Lcom_androidmapsextensions_CircleOptions_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The options reference is borrowed with DoNotTransfer, the same as native__this.
			CircleOptions p0 = GetObject<CircleOptions> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The created ICircle returns to Java as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.AddCircle (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for addCircle.
		/// </summary>
		IntPtr id_addCircle_Lcom_androidmapsextensions_CircleOptions_;
		/// <summary>
		/// Sends the options to the Java map and returns the circle it creates, wrapped as ICircle.
		/// </summary>
		public unsafe ICircle AddCircle (CircleOptions p0)
		{
			if (id_addCircle_Lcom_androidmapsextensions_CircleOptions_ == IntPtr.Zero)
				id_addCircle_Lcom_androidmapsextensions_CircleOptions_ = JNIEnv.GetMethodID (class_ref, "addCircle", "(Lcom/androidmapsextensions/CircleOptions;)Lcom/androidmapsextensions/Circle;");
			// One slot for the options reference.
			JValue* __args = stackalloc JValue [1];
			// JValue takes the handle of the options object; the object itself stays with the
			// caller.
			__args [0] = new JValue (p0);
			// CallObjectMethod with the argument buffer; the returned local reference is owned by
			// the ICircle wrapper.
			return GetObject<ICircle> (JNIEnv.CallObjectMethod (Handle, id_addCircle_Lcom_androidmapsextensions_CircleOptions_, __args), JniHandleOwnership.TransferLocalRef);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for addGroundOverlay, same shape as addCircle.
		/// </summary>
		static Delegate GetAddGroundOverlay_Lcom_androidmapsextensions_GroundOverlayOptions_Handler ()
		{
			if (cb_addGroundOverlay_Lcom_androidmapsextensions_GroundOverlayOptions_ == null)
				cb_addGroundOverlay_Lcom_androidmapsextensions_GroundOverlayOptions_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_AddGroundOverlay_Lcom_androidmapsextensions_GroundOverlayOptions_);
			return cb_addGroundOverlay_Lcom_androidmapsextensions_GroundOverlayOptions_;
		}

		/// <summary>
		/// Java-side entry for addGroundOverlay.
		/// </summary>
		static IntPtr n_AddGroundOverlay_Lcom_androidmapsextensions_GroundOverlayOptions_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the options reference without taking ownership.
			GroundOverlayOptions p0 = GetObject<GroundOverlayOptions> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The new ground overlay goes back as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.AddGroundOverlay (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for addGroundOverlay.
		/// </summary>
		IntPtr id_addGroundOverlay_Lcom_androidmapsextensions_GroundOverlayOptions_;
		/// <summary>
		/// Sends ground overlay options to Java and wraps the returned GroundOverlay as
		/// IGroundOverlay.
		/// </summary>
		public unsafe IGroundOverlay AddGroundOverlay (GroundOverlayOptions p0)
		{
			if (id_addGroundOverlay_Lcom_androidmapsextensions_GroundOverlayOptions_ == IntPtr.Zero)
				id_addGroundOverlay_Lcom_androidmapsextensions_GroundOverlayOptions_ = JNIEnv.GetMethodID (class_ref, "addGroundOverlay", "(Lcom/androidmapsextensions/GroundOverlayOptions;)Lcom/androidmapsextensions/GroundOverlay;");
			// One slot for the options.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The wrapper takes ownership of the returned local reference.
			return GetObject<IGroundOverlay> (JNIEnv.CallObjectMethod (Handle, id_addGroundOverlay_Lcom_androidmapsextensions_GroundOverlayOptions_, __args), JniHandleOwnership.TransferLocalRef);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for addMarker.
		/// </summary>
		static Delegate GetAddMarker_Lcom_androidmapsextensions_MarkerOptions_Handler ()
		{
			if (cb_addMarker_Lcom_androidmapsextensions_MarkerOptions_ == null)
				cb_addMarker_Lcom_androidmapsextensions_MarkerOptions_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_AddMarker_Lcom_androidmapsextensions_MarkerOptions_);
			return cb_addMarker_Lcom_androidmapsextensions_MarkerOptions_;
		}

		/// <summary>
		/// Java-side entry for addMarker.
		/// </summary>
		static IntPtr n_AddMarker_Lcom_androidmapsextensions_MarkerOptions_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the MarkerOptions reference.
			MarkerOptions p0 = GetObject<MarkerOptions> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The new marker goes back as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.AddMarker (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for addMarker.
		/// </summary>
		IntPtr id_addMarker_Lcom_androidmapsextensions_MarkerOptions_;
		/// <summary>
		/// Sends marker options to Java and wraps the returned Marker as IMarker.
		/// </summary>
		public unsafe IMarker AddMarker (MarkerOptions p0)
		{
			if (id_addMarker_Lcom_androidmapsextensions_MarkerOptions_ == IntPtr.Zero)
				id_addMarker_Lcom_androidmapsextensions_MarkerOptions_ = JNIEnv.GetMethodID (class_ref, "addMarker", "(Lcom/androidmapsextensions/MarkerOptions;)Lcom/androidmapsextensions/Marker;");
			// One slot for the options reference.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Ownership of the returned reference moves to the IMarker wrapper.
			return GetObject<IMarker> (JNIEnv.CallObjectMethod (Handle, id_addMarker_Lcom_androidmapsextensions_MarkerOptions_, __args), JniHandleOwnership.TransferLocalRef);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for addPolygon.
		/// </summary>
		static Delegate GetAddPolygon_Lcom_androidmapsextensions_PolygonOptions_Handler ()
		{
			if (cb_addPolygon_Lcom_androidmapsextensions_PolygonOptions_ == null)
				cb_addPolygon_Lcom_androidmapsextensions_PolygonOptions_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_AddPolygon_Lcom_androidmapsextensions_PolygonOptions_);
			return cb_addPolygon_Lcom_androidmapsextensions_PolygonOptions_;
		}

		/// <summary>
		/// Java-side entry for addPolygon.
		/// </summary>
		static IntPtr n_AddPolygon_Lcom_androidmapsextensions_PolygonOptions_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the PolygonOptions reference.
			PolygonOptions p0 = GetObject<PolygonOptions> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The new polygon goes back as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.AddPolygon (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for addPolygon.
		/// </summary>
		IntPtr id_addPolygon_Lcom_androidmapsextensions_PolygonOptions_;
		/// <summary>
		/// Sends polygon options to Java and wraps the returned Polygon as IPolygon.
		/// </summary>
		public unsafe IPolygon AddPolygon (PolygonOptions p0)
		{
			if (id_addPolygon_Lcom_androidmapsextensions_PolygonOptions_ == IntPtr.Zero)
				id_addPolygon_Lcom_androidmapsextensions_PolygonOptions_ = JNIEnv.GetMethodID (class_ref, "addPolygon", "(Lcom/androidmapsextensions/PolygonOptions;)Lcom/androidmapsextensions/Polygon;");
			// One slot for the options.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The IPolygon wrapper owns the returned reference.
			return GetObject<IPolygon> (JNIEnv.CallObjectMethod (Handle, id_addPolygon_Lcom_androidmapsextensions_PolygonOptions_, __args), JniHandleOwnership.TransferLocalRef);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for addPolyline.
		/// </summary>
		static Delegate GetAddPolyline_Lcom_androidmapsextensions_PolylineOptions_Handler ()
		{
			if (cb_addPolyline_Lcom_androidmapsextensions_PolylineOptions_ == null)
				cb_addPolyline_Lcom_androidmapsextensions_PolylineOptions_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_AddPolyline_Lcom_androidmapsextensions_PolylineOptions_);
			return cb_addPolyline_Lcom_androidmapsextensions_PolylineOptions_;
		}

		/// <summary>
		/// Java-side entry for addPolyline.
		/// </summary>
		static IntPtr n_AddPolyline_Lcom_androidmapsextensions_PolylineOptions_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the PolylineOptions reference.
			PolylineOptions p0 = GetObject<PolylineOptions> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The new polyline goes back as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.AddPolyline (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for addPolyline.
		/// </summary>
		IntPtr id_addPolyline_Lcom_androidmapsextensions_PolylineOptions_;
		/// <summary>
		/// Sends polyline options to Java and wraps the returned Polyline as IPolyline.
		/// </summary>
		public unsafe IPolyline AddPolyline (PolylineOptions p0)
		{
			if (id_addPolyline_Lcom_androidmapsextensions_PolylineOptions_ == IntPtr.Zero)
				id_addPolyline_Lcom_androidmapsextensions_PolylineOptions_ = JNIEnv.GetMethodID (class_ref, "addPolyline", "(Lcom/androidmapsextensions/PolylineOptions;)Lcom/androidmapsextensions/Polyline;");
			// One slot for the options.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The IPolyline wrapper owns the returned reference.
			return GetObject<IPolyline> (JNIEnv.CallObjectMethod (Handle, id_addPolyline_Lcom_androidmapsextensions_PolylineOptions_, __args), JniHandleOwnership.TransferLocalRef);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for addTileOverlay.
		/// </summary>
		static Delegate GetAddTileOverlay_Lcom_androidmapsextensions_TileOverlayOptions_Handler ()
		{
			if (cb_addTileOverlay_Lcom_androidmapsextensions_TileOverlayOptions_ == null)
				cb_addTileOverlay_Lcom_androidmapsextensions_TileOverlayOptions_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_AddTileOverlay_Lcom_androidmapsextensions_TileOverlayOptions_);
			return cb_addTileOverlay_Lcom_androidmapsextensions_TileOverlayOptions_;
		}

		/// <summary>
		/// Java-side entry for addTileOverlay.
		/// </summary>
		static IntPtr n_AddTileOverlay_Lcom_androidmapsextensions_TileOverlayOptions_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the TileOverlayOptions reference.
			TileOverlayOptions p0 = GetObject<TileOverlayOptions> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The new tile overlay goes back as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.AddTileOverlay (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for addTileOverlay.
		/// </summary>
		IntPtr id_addTileOverlay_Lcom_androidmapsextensions_TileOverlayOptions_;
		/// <summary>
		/// Sends tile overlay options to Java and wraps the returned TileOverlay as ITileOverlay.
		/// </summary>
		public unsafe ITileOverlay AddTileOverlay (TileOverlayOptions p0)
		{
			if (id_addTileOverlay_Lcom_androidmapsextensions_TileOverlayOptions_ == IntPtr.Zero)
				id_addTileOverlay_Lcom_androidmapsextensions_TileOverlayOptions_ = JNIEnv.GetMethodID (class_ref, "addTileOverlay", "(Lcom/androidmapsextensions/TileOverlayOptions;)Lcom/androidmapsextensions/TileOverlay;");
			// One slot for the options.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The ITileOverlay wrapper owns the returned reference.
			return GetObject<ITileOverlay> (JNIEnv.CallObjectMethod (Handle, id_addTileOverlay_Lcom_androidmapsextensions_TileOverlayOptions_, __args), JniHandleOwnership.TransferLocalRef);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for the one-argument animateCamera overload; an Action because the Java method
		/// returns void.
		/// </summary>
		static Delegate GetAnimateCamera_Lcom_google_android_gms_maps_CameraUpdate_Handler ()
		{
			if (cb_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_ == null)
				cb_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AnimateCamera_Lcom_google_android_gms_maps_CameraUpdate_);
			return cb_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_;
		}

		/// <summary>
		/// Java-side entry for animateCamera with only a camera update.
		/// </summary>
		static void n_AnimateCamera_Lcom_google_android_gms_maps_CameraUpdate_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The CameraUpdate is the Play services type, borrowed without ownership.
			Android.Gms.Maps.CameraUpdate p0 = GetObject<Android.Gms.Maps.CameraUpdate> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Calls the one-argument overload of the managed implementation.
			__this.AnimateCamera (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID cache for this overload only; the other two overloads keep their own IDs because
		/// their signatures differ.
		/// </summary>
		IntPtr id_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_;
		/// <summary>
		/// Animates with a camera update alone, with no callback.
		/// </summary>
		public unsafe void AnimateCamera (Android.Gms.Maps.CameraUpdate p0)
		{
			if (id_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_ == IntPtr.Zero)
				id_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_ = JNIEnv.GetMethodID (class_ref, "animateCamera", "(Lcom/google/android/gms/maps/CameraUpdate;)V");
			// One slot for the update.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Void call, so nothing is wrapped on return.
			JNIEnv.CallVoidMethod (Handle, id_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for the two-argument overload, which adds a cancelable callback.
		/// </summary>
		static Delegate GetAnimateCamera_Lcom_google_android_gms_maps_CameraUpdate_Lcom_androidmapsextensions_GoogleMap_CancelableCallback_Handler ()
		{
			if (cb_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_Lcom_androidmapsextensions_GoogleMap_CancelableCallback_ == null)
				cb_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_Lcom_androidmapsextensions_GoogleMap_CancelableCallback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_AnimateCamera_Lcom_google_android_gms_maps_CameraUpdate_Lcom_androidmapsextensions_GoogleMap_CancelableCallback_);
			return cb_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_Lcom_androidmapsextensions_GoogleMap_CancelableCallback_;
		}

		/// <summary>
		/// Java-side entry for animateCamera with an update and a callback.
		/// </summary>
		static void n_AnimateCamera_Lcom_google_android_gms_maps_CameraUpdate_Lcom_androidmapsextensions_GoogleMap_CancelableCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// First argument: the camera update.
			Android.Gms.Maps.CameraUpdate p0 = GetObject<Android.Gms.Maps.CameraUpdate> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Second argument: the callback, bound as IGoogleMapCancelableCallback from the nested
			// Java interface GoogleMap$CancelableCallback.
			IGoogleMapCancelableCallback p1 = GetObject<IGoogleMapCancelableCallback> (native_p1, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the two-argument overload.
			__this.AnimateCamera (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID cache for the two-argument overload.
		/// </summary>
		IntPtr id_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_Lcom_androidmapsextensions_GoogleMap_CancelableCallback_;
		/// <summary>
		/// Animates the camera and passes a callback along with the update.
		/// </summary>
		public unsafe void AnimateCamera (Android.Gms.Maps.CameraUpdate p0, IGoogleMapCancelableCallback p1)
		{
			if (id_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_Lcom_androidmapsextensions_GoogleMap_CancelableCallback_ == IntPtr.Zero)
				id_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_Lcom_androidmapsextensions_GoogleMap_CancelableCallback_ = JNIEnv.GetMethodID (class_ref, "animateCamera", "(Lcom/google/android/gms/maps/CameraUpdate;Lcom/androidmapsextensions/GoogleMap$CancelableCallback;)V");
			// Two slots; the order must match the signature, update first and callback second.
			JValue* __args = stackalloc JValue [2];
			// Slot 0: the camera update's handle.
			__args [0] = new JValue (p0);
			// Slot 1: the callback's handle.
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (Handle, id_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_Lcom_androidmapsextensions_GoogleMap_CancelableCallback_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for the three-argument overload; its Action type carries an int between two
		/// IntPtr parameters.
		/// </summary>
		static Delegate GetAnimateCamera_Lcom_google_android_gms_maps_CameraUpdate_ILcom_androidmapsextensions_GoogleMap_CancelableCallback_Handler ()
		{
			if (cb_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_ILcom_androidmapsextensions_GoogleMap_CancelableCallback_ == null)
				cb_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_ILcom_androidmapsextensions_GoogleMap_CancelableCallback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, IntPtr>) n_AnimateCamera_Lcom_google_android_gms_maps_CameraUpdate_ILcom_androidmapsextensions_GoogleMap_CancelableCallback_);
			return cb_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_ILcom_androidmapsextensions_GoogleMap_CancelableCallback_;
		}

		/// <summary>
		/// Java-side entry for the three-argument overload: an update reference, a primitive int
		/// and a callback reference.
		/// </summary>
		static void n_AnimateCamera_Lcom_google_android_gms_maps_CameraUpdate_ILcom_androidmapsextensions_GoogleMap_CancelableCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, IntPtr native_p2)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The update is borrowed with DoNotTransfer.
			Android.Gms.Maps.CameraUpdate p0 = GetObject<Android.Gms.Maps.CameraUpdate> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The callback arrives third, after the int, and is borrowed the same way; the int
			// needs no conversion.
			IGoogleMapCancelableCallback p2 = GetObject<IGoogleMapCancelableCallback> (native_p2, JniHandleOwnership.DoNotTransfer);
			// Dispatches with all three values in the same order.
			__this.AnimateCamera (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID cache for the three-argument overload.
		/// </summary>
		IntPtr id_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_ILcom_androidmapsextensions_GoogleMap_CancelableCallback_;
		/// <summary>
		/// Animates with an update, an int and a callback.
		/// </summary>
		public unsafe void AnimateCamera (Android.Gms.Maps.CameraUpdate p0, int p1, IGoogleMapCancelableCallback p2)
		{
			if (id_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_ILcom_androidmapsextensions_GoogleMap_CancelableCallback_ == IntPtr.Zero)
				id_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_ILcom_androidmapsextensions_GoogleMap_CancelableCallback_ = JNIEnv.GetMethodID (class_ref, "animateCamera", "(Lcom/google/android/gms/maps/CameraUpdate;ILcom/androidmapsextensions/GoogleMap$CancelableCallback;)V");
			// Three slots, one per parameter in the signature.
			JValue* __args = stackalloc JValue [3];
			// Slot 0: update.
			__args [0] = new JValue (p0);
			// Slot 1: the int, stored as a primitive rather than a reference.
			__args [1] = new JValue (p1);
			// Slot 2: callback.
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod (Handle, id_animateCamera_Lcom_google_android_gms_maps_CameraUpdate_ILcom_androidmapsextensions_GoogleMap_CancelableCallback_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for clear; an Action with only the JNI pointers, since clear takes no
		/// arguments.
		/// </summary>
		static Delegate GetClearHandler ()
		{
			if (cb_clear == null)
				cb_clear = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Clear);
			return cb_clear;
		}

		/// <summary>
		/// Java-side entry for clear.
		/// </summary>
		static void n_Clear (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Forwards to the managed Clear.
			__this.Clear ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for clear.
		/// </summary>
		IntPtr id_clear;
		/// <summary>
		/// Invokes clear on the Java map; with no arguments there is no buffer, so the method is
		/// not unsafe.
		/// </summary>
		public void Clear ()
		{
			if (id_clear == IntPtr.Zero)
				id_clear = JNIEnv.GetMethodID (class_ref, "clear", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_clear);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for getMinZoomLevelNotClustered; a Func taking a marker reference and returning
		/// float.
		/// </summary>
		static Delegate GetGetMinZoomLevelNotClustered_Lcom_androidmapsextensions_Marker_Handler ()
		{
			if (cb_getMinZoomLevelNotClustered_Lcom_androidmapsextensions_Marker_ == null)
				cb_getMinZoomLevelNotClustered_Lcom_androidmapsextensions_Marker_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, float>) n_GetMinZoomLevelNotClustered_Lcom_androidmapsextensions_Marker_);
			return cb_getMinZoomLevelNotClustered_Lcom_androidmapsextensions_Marker_;
		}

		/// <summary>
		/// Java-side entry; the marker is the only argument.
		/// </summary>
		static float n_GetMinZoomLevelNotClustered_Lcom_androidmapsextensions_Marker_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the marker reference with DoNotTransfer.
			IMarker p0 = GetObject<IMarker> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The float result goes straight back to Java.
			return __this.GetMinZoomLevelNotClustered (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getMinZoomLevelNotClustered.
		/// </summary>
		IntPtr id_getMinZoomLevelNotClustered_Lcom_androidmapsextensions_Marker_;
		/// <summary>
		/// Asks the Java map for a float tied to the given marker and returns it unchanged.
		/// </summary>
		public unsafe float GetMinZoomLevelNotClustered (IMarker p0)
		{
			if (id_getMinZoomLevelNotClustered_Lcom_androidmapsextensions_Marker_ == IntPtr.Zero)
				id_getMinZoomLevelNotClustered_Lcom_androidmapsextensions_Marker_ = JNIEnv.GetMethodID (class_ref, "getMinZoomLevelNotClustered", "(Lcom/androidmapsextensions/Marker;)F");
			// One slot for the marker.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// CallFloatMethod with the argument buffer, matching the F return code.
			return JNIEnv.CallFloatMethod (Handle, id_getMinZoomLevelNotClustered_Lcom_androidmapsextensions_Marker_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for moveCamera.
		/// </summary>
		static Delegate GetMoveCamera_Lcom_google_android_gms_maps_CameraUpdate_Handler ()
		{
			if (cb_moveCamera_Lcom_google_android_gms_maps_CameraUpdate_ == null)
				cb_moveCamera_Lcom_google_android_gms_maps_CameraUpdate_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_MoveCamera_Lcom_google_android_gms_maps_CameraUpdate_);
			return cb_moveCamera_Lcom_google_android_gms_maps_CameraUpdate_;
		}

		/// <summary>
		/// Java-side entry for moveCamera.
		/// </summary>
		static void n_MoveCamera_Lcom_google_android_gms_maps_CameraUpdate_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the CameraUpdate reference.
			Android.Gms.Maps.CameraUpdate p0 = GetObject<Android.Gms.Maps.CameraUpdate> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the managed MoveCamera.
			__this.MoveCamera (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for moveCamera.
		/// </summary>
		IntPtr id_moveCamera_Lcom_google_android_gms_maps_CameraUpdate_;
		/// <summary>
		/// Passes a camera update to moveCamera; unlike the animateCamera overloads it takes no
		/// callback.
		/// </summary>
		public unsafe void MoveCamera (Android.Gms.Maps.CameraUpdate p0)
		{
			if (id_moveCamera_Lcom_google_android_gms_maps_CameraUpdate_ == IntPtr.Zero)
				id_moveCamera_Lcom_google_android_gms_maps_CameraUpdate_ = JNIEnv.GetMethodID (class_ref, "moveCamera", "(Lcom/google/android/gms/maps/CameraUpdate;)V");
			// One slot for the update.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_moveCamera_Lcom_google_android_gms_maps_CameraUpdate_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for resetMinMaxZoomPreference.
		/// </summary>
		static Delegate GetResetMinMaxZoomPreferenceHandler ()
		{
			if (cb_resetMinMaxZoomPreference == null)
				cb_resetMinMaxZoomPreference = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ResetMinMaxZoomPreference);
			return cb_resetMinMaxZoomPreference;
		}

		/// <summary>
		/// Java-side entry for resetMinMaxZoomPreference.
		/// </summary>
		static void n_ResetMinMaxZoomPreference (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Forwards to the managed method.
			__this.ResetMinMaxZoomPreference ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for resetMinMaxZoomPreference.
		/// </summary>
		IntPtr id_resetMinMaxZoomPreference;
		/// <summary>
		/// Calls resetMinMaxZoomPreference with no arguments, the counterpart of the two zoom
		/// preference setters further down.
		/// </summary>
		public void ResetMinMaxZoomPreference ()
		{
			if (id_resetMinMaxZoomPreference == IntPtr.Zero)
				id_resetMinMaxZoomPreference = JNIEnv.GetMethodID (class_ref, "resetMinMaxZoomPreference", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_resetMinMaxZoomPreference);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setClustering.
		/// </summary>
		static Delegate GetSetClustering_Lcom_androidmapsextensions_ClusteringSettings_Handler ()
		{
			if (cb_setClustering_Lcom_androidmapsextensions_ClusteringSettings_ == null)
				cb_setClustering_Lcom_androidmapsextensions_ClusteringSettings_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetClustering_Lcom_androidmapsextensions_ClusteringSettings_);
			return cb_setClustering_Lcom_androidmapsextensions_ClusteringSettings_;
		}

		/// <summary>
		/// Java-side entry for setClustering.
		/// </summary>
		static void n_SetClustering_Lcom_androidmapsextensions_ClusteringSettings_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the ClusteringSettings reference.
			ClusteringSettings p0 = GetObject<ClusteringSettings> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the managed SetClustering.
			__this.SetClustering (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setClustering.
		/// </summary>
		IntPtr id_setClustering_Lcom_androidmapsextensions_ClusteringSettings_;
		/// <summary>
		/// Passes a ClusteringSettings object to the Java map.
		/// </summary>
		public unsafe void SetClustering (ClusteringSettings p0)
		{
			if (id_setClustering_Lcom_androidmapsextensions_ClusteringSettings_ == IntPtr.Zero)
				id_setClustering_Lcom_androidmapsextensions_ClusteringSettings_ = JNIEnv.GetMethodID (class_ref, "setClustering", "(Lcom/androidmapsextensions/ClusteringSettings;)V");
			// One slot for the settings reference.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setClustering_Lcom_androidmapsextensions_ClusteringSettings_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setIndoorEnabled; a Func because the Java method returns a boolean, the
		/// only setter here that does.
		/// </summary>
		static Delegate GetSetIndoorEnabled_ZHandler ()
		{
			if (cb_setIndoorEnabled_Z == null)
				cb_setIndoorEnabled_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, bool>) n_SetIndoorEnabled_Z);
			return cb_setIndoorEnabled_Z;
		}

		/// <summary>
		/// Java-side entry for setIndoorEnabled; returns the result of the managed call.
		/// </summary>
		static bool n_SetIndoorEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The bool returned by the managed implementation becomes the Java return value.
			return __this.SetIndoorEnabled (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setIndoorEnabled.
		/// </summary>
		IntPtr id_setIndoorEnabled_Z;
		/// <summary>
		/// A method rather than a property setter because it has a result: it passes the flag and
		/// returns whatever boolean the Java method returns.
		/// </summary>
		public unsafe bool SetIndoorEnabled (bool p0)
		{
			if (id_setIndoorEnabled_Z == IntPtr.Zero)
				id_setIndoorEnabled_Z = JNIEnv.GetMethodID (class_ref, "setIndoorEnabled", "(Z)Z");
			// One slot for the flag.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// CallBooleanMethod, not CallVoidMethod, because the signature ends in Z.
			return JNIEnv.CallBooleanMethod (Handle, id_setIndoorEnabled_Z, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setInfoWindowAdapter.
		/// </summary>
		static Delegate GetSetInfoWindowAdapter_Lcom_androidmapsextensions_GoogleMap_InfoWindowAdapter_Handler ()
		{
			if (cb_setInfoWindowAdapter_Lcom_androidmapsextensions_GoogleMap_InfoWindowAdapter_ == null)
				cb_setInfoWindowAdapter_Lcom_androidmapsextensions_GoogleMap_InfoWindowAdapter_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetInfoWindowAdapter_Lcom_androidmapsextensions_GoogleMap_InfoWindowAdapter_);
			return cb_setInfoWindowAdapter_Lcom_androidmapsextensions_GoogleMap_InfoWindowAdapter_;
		}

		/// <summary>
		/// Java-side entry for setInfoWindowAdapter.
		/// </summary>
		static void n_SetInfoWindowAdapter_Lcom_androidmapsextensions_GoogleMap_InfoWindowAdapter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the adapter reference, bound as IGoogleMapInfoWindowAdapter.
			IGoogleMapInfoWindowAdapter p0 = GetObject<IGoogleMapInfoWindowAdapter> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the managed SetInfoWindowAdapter.
			__this.SetInfoWindowAdapter (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setInfoWindowAdapter.
		/// </summary>
		IntPtr id_setInfoWindowAdapter_Lcom_androidmapsextensions_GoogleMap_InfoWindowAdapter_;
		/// <summary>
		/// Passes an info window adapter to the Java map.
		/// </summary>
		public unsafe void SetInfoWindowAdapter (IGoogleMapInfoWindowAdapter p0)
		{
			if (id_setInfoWindowAdapter_Lcom_androidmapsextensions_GoogleMap_InfoWindowAdapter_ == IntPtr.Zero)
				id_setInfoWindowAdapter_Lcom_androidmapsextensions_GoogleMap_InfoWindowAdapter_ = JNIEnv.GetMethodID (class_ref, "setInfoWindowAdapter", "(Lcom/androidmapsextensions/GoogleMap$InfoWindowAdapter;)V");
			// One slot for the adapter; JValue takes the adapter's handle, or a null reference
			// when the adapter is null.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setInfoWindowAdapter_Lcom_androidmapsextensions_GoogleMap_InfoWindowAdapter_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setLatLngBoundsForCameraTarget.
		/// </summary>
		static Delegate GetSetLatLngBoundsForCameraTarget_Lcom_google_android_gms_maps_model_LatLngBounds_Handler ()
		{
			if (cb_setLatLngBoundsForCameraTarget_Lcom_google_android_gms_maps_model_LatLngBounds_ == null)
				cb_setLatLngBoundsForCameraTarget_Lcom_google_android_gms_maps_model_LatLngBounds_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetLatLngBoundsForCameraTarget_Lcom_google_android_gms_maps_model_LatLngBounds_);
			return cb_setLatLngBoundsForCameraTarget_Lcom_google_android_gms_maps_model_LatLngBounds_;
		}

		/// <summary>
		/// Java-side entry for setLatLngBoundsForCameraTarget.
		/// </summary>
		static void n_SetLatLngBoundsForCameraTarget_Lcom_google_android_gms_maps_model_LatLngBounds_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The bounds are the Play services LatLngBounds type, borrowed without ownership.
			Android.Gms.Maps.Model.LatLngBounds p0 = GetObject<Android.Gms.Maps.Model.LatLngBounds> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the managed method.
			__this.SetLatLngBoundsForCameraTarget (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setLatLngBoundsForCameraTarget.
		/// </summary>
		IntPtr id_setLatLngBoundsForCameraTarget_Lcom_google_android_gms_maps_model_LatLngBounds_;
		/// <summary>
		/// Passes a LatLngBounds to the Java map.
		/// </summary>
		public unsafe void SetLatLngBoundsForCameraTarget (Android.Gms.Maps.Model.LatLngBounds p0)
		{
			if (id_setLatLngBoundsForCameraTarget_Lcom_google_android_gms_maps_model_LatLngBounds_ == IntPtr.Zero)
				id_setLatLngBoundsForCameraTarget_Lcom_google_android_gms_maps_model_LatLngBounds_ = JNIEnv.GetMethodID (class_ref, "setLatLngBoundsForCameraTarget", "(Lcom/google/android/gms/maps/model/LatLngBounds;)V");
			// One slot for the bounds.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setLatLngBoundsForCameraTarget_Lcom_google_android_gms_maps_model_LatLngBounds_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setLocationSource.
		/// </summary>
		static Delegate GetSetLocationSource_Lcom_google_android_gms_maps_LocationSource_Handler ()
		{
			if (cb_setLocationSource_Lcom_google_android_gms_maps_LocationSource_ == null)
				cb_setLocationSource_Lcom_google_android_gms_maps_LocationSource_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetLocationSource_Lcom_google_android_gms_maps_LocationSource_);
			return cb_setLocationSource_Lcom_google_android_gms_maps_LocationSource_;
		}

		/// <summary>
		/// Java-side entry for setLocationSource.
		/// </summary>
		static void n_SetLocationSource_Lcom_google_android_gms_maps_LocationSource_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The location source is the Play services LocationSource interface, not an extensions
			// type.
			Android.Gms.Maps.ILocationSource p0 = GetObject<Android.Gms.Maps.ILocationSource> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the managed SetLocationSource.
			__this.SetLocationSource (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setLocationSource.
		/// </summary>
		IntPtr id_setLocationSource_Lcom_google_android_gms_maps_LocationSource_;
		/// <summary>
		/// Passes an ILocationSource to the Java map.
		/// </summary>
		public unsafe void SetLocationSource (Android.Gms.Maps.ILocationSource p0)
		{
			if (id_setLocationSource_Lcom_google_android_gms_maps_LocationSource_ == IntPtr.Zero)
				id_setLocationSource_Lcom_google_android_gms_maps_LocationSource_ = JNIEnv.GetMethodID (class_ref, "setLocationSource", "(Lcom/google/android/gms/maps/LocationSource;)V");
			// One slot for the source.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setLocationSource_Lcom_google_android_gms_maps_LocationSource_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setMaxZoomPreference; an Action carrying one float.
		/// </summary>
		static Delegate GetSetMaxZoomPreference_FHandler ()
		{
			if (cb_setMaxZoomPreference_F == null)
				cb_setMaxZoomPreference_F = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float>) n_SetMaxZoomPreference_F);
			return cb_setMaxZoomPreference_F;
		}

		/// <summary>
		/// Java-side entry; p0 is the float argument.
		/// </summary>
		static void n_SetMaxZoomPreference_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Forwards the float unchanged.
			__this.SetMaxZoomPreference (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setMaxZoomPreference.
		/// </summary>
		IntPtr id_setMaxZoomPreference_F;
		/// <summary>
		/// Passes a float to setMaxZoomPreference; this code does not compare it with the minimum
		/// preference.
		/// </summary>
		public unsafe void SetMaxZoomPreference (float p0)
		{
			if (id_setMaxZoomPreference_F == IntPtr.Zero)
				id_setMaxZoomPreference_F = JNIEnv.GetMethodID (class_ref, "setMaxZoomPreference", "(F)V");
			// One slot for the float.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setMaxZoomPreference_F, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setMinZoomPreference.
		/// </summary>
		static Delegate GetSetMinZoomPreference_FHandler ()
		{
			if (cb_setMinZoomPreference_F == null)
				cb_setMinZoomPreference_F = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float>) n_SetMinZoomPreference_F);
			return cb_setMinZoomPreference_F;
		}

		/// <summary>
		/// Java-side entry; p0 is the float argument.
		/// </summary>
		static void n_SetMinZoomPreference_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Forwards the float unchanged.
			__this.SetMinZoomPreference (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setMinZoomPreference.
		/// </summary>
		IntPtr id_setMinZoomPreference_F;
		/// <summary>
		/// Passes a float to setMinZoomPreference, with no check against the maximum here.
		/// </summary>
		public unsafe void SetMinZoomPreference (float p0)
		{
			if (id_setMinZoomPreference_F == IntPtr.Zero)
				id_setMinZoomPreference_F = JNIEnv.GetMethodID (class_ref, "setMinZoomPreference", "(F)V");
			// One slot for the float.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setMinZoomPreference_F, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnCameraChangeListener; every listener setter below follows this same
		/// handler, entry and call shape.
		/// </summary>
		static Delegate GetSetOnCameraChangeListener_Lcom_androidmapsextensions_GoogleMap_OnCameraChangeListener_Handler ()
		{
			if (cb_setOnCameraChangeListener_Lcom_androidmapsextensions_GoogleMap_OnCameraChangeListener_ == null)
				cb_setOnCameraChangeListener_Lcom_androidmapsextensions_GoogleMap_OnCameraChangeListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnCameraChangeListener_Lcom_androidmapsextensions_GoogleMap_OnCameraChangeListener_);
			return cb_setOnCameraChangeListener_Lcom_androidmapsextensions_GoogleMap_OnCameraChangeListener_;
		}

		/// <summary>
		/// Java-side entry for setOnCameraChangeListener.
		/// </summary>
		static void n_SetOnCameraChangeListener_Lcom_androidmapsextensions_GoogleMap_OnCameraChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The listener reference is borrowed; the managed peer is looked up, not created with
			// ownership.
			IGoogleMapOnCameraChangeListener p0 = GetObject<IGoogleMapOnCameraChangeListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the managed setter.
			__this.SetOnCameraChangeListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnCameraChangeListener.
		/// </summary>
		IntPtr id_setOnCameraChangeListener_Lcom_androidmapsextensions_GoogleMap_OnCameraChangeListener_;
		/// <summary>
		/// Registers a camera change listener on the Java map by passing the listener's handle.
		/// </summary>
		public unsafe void SetOnCameraChangeListener (IGoogleMapOnCameraChangeListener p0)
		{
			if (id_setOnCameraChangeListener_Lcom_androidmapsextensions_GoogleMap_OnCameraChangeListener_ == IntPtr.Zero)
				id_setOnCameraChangeListener_Lcom_androidmapsextensions_GoogleMap_OnCameraChangeListener_ = JNIEnv.GetMethodID (class_ref, "setOnCameraChangeListener", "(Lcom/androidmapsextensions/GoogleMap$OnCameraChangeListener;)V");
			// One slot for the listener.
			JValue* __args = stackalloc JValue [1];
			// JValue uses the listener's handle, or a null reference when the listener is null.
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnCameraChangeListener_Lcom_androidmapsextensions_GoogleMap_OnCameraChangeListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnCameraIdleListener.
		/// </summary>
		static Delegate GetSetOnCameraIdleListener_Lcom_androidmapsextensions_GoogleMap_OnCameraIdleListener_Handler ()
		{
			if (cb_setOnCameraIdleListener_Lcom_androidmapsextensions_GoogleMap_OnCameraIdleListener_ == null)
				cb_setOnCameraIdleListener_Lcom_androidmapsextensions_GoogleMap_OnCameraIdleListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnCameraIdleListener_Lcom_androidmapsextensions_GoogleMap_OnCameraIdleListener_);
			return cb_setOnCameraIdleListener_Lcom_androidmapsextensions_GoogleMap_OnCameraIdleListener_;
		}

		/// <summary>
		/// Java-side entry for setOnCameraIdleListener.
		/// </summary>
		static void n_SetOnCameraIdleListener_Lcom_androidmapsextensions_GoogleMap_OnCameraIdleListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the idle listener reference.
			IGoogleMapOnCameraIdleListener p0 = GetObject<IGoogleMapOnCameraIdleListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnCameraIdleListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnCameraIdleListener.
		/// </summary>
		IntPtr id_setOnCameraIdleListener_Lcom_androidmapsextensions_GoogleMap_OnCameraIdleListener_;
		/// <summary>
		/// Passes a camera idle listener to the Java map.
		/// </summary>
		public unsafe void SetOnCameraIdleListener (IGoogleMapOnCameraIdleListener p0)
		{
			// Signature names the nested interface GoogleMap$OnCameraIdleListener.
			if (id_setOnCameraIdleListener_Lcom_androidmapsextensions_GoogleMap_OnCameraIdleListener_ == IntPtr.Zero)
				id_setOnCameraIdleListener_Lcom_androidmapsextensions_GoogleMap_OnCameraIdleListener_ = JNIEnv.GetMethodID (class_ref, "setOnCameraIdleListener", "(Lcom/androidmapsextensions/GoogleMap$OnCameraIdleListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnCameraIdleListener_Lcom_androidmapsextensions_GoogleMap_OnCameraIdleListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnCameraMoveCanceledListener.
		/// </summary>
		static Delegate GetSetOnCameraMoveCanceledListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveCanceledListener_Handler ()
		{
			if (cb_setOnCameraMoveCanceledListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveCanceledListener_ == null)
				cb_setOnCameraMoveCanceledListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveCanceledListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnCameraMoveCanceledListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveCanceledListener_);
			return cb_setOnCameraMoveCanceledListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveCanceledListener_;
		}

		/// <summary>
		/// Java-side entry for setOnCameraMoveCanceledListener.
		/// </summary>
		static void n_SetOnCameraMoveCanceledListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveCanceledListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnCameraMoveCanceledListener p0 = GetObject<IGoogleMapOnCameraMoveCanceledListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnCameraMoveCanceledListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnCameraMoveCanceledListener.
		/// </summary>
		IntPtr id_setOnCameraMoveCanceledListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveCanceledListener_;
		/// <summary>
		/// Passes a camera-move-canceled listener to the Java map.
		/// </summary>
		public unsafe void SetOnCameraMoveCanceledListener (IGoogleMapOnCameraMoveCanceledListener p0)
		{
			// Signature names GoogleMap$OnCameraMoveCanceledListener.
			if (id_setOnCameraMoveCanceledListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveCanceledListener_ == IntPtr.Zero)
				id_setOnCameraMoveCanceledListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveCanceledListener_ = JNIEnv.GetMethodID (class_ref, "setOnCameraMoveCanceledListener", "(Lcom/androidmapsextensions/GoogleMap$OnCameraMoveCanceledListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnCameraMoveCanceledListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveCanceledListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnCameraMoveListener.
		/// </summary>
		static Delegate GetSetOnCameraMoveListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveListener_Handler ()
		{
			if (cb_setOnCameraMoveListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveListener_ == null)
				cb_setOnCameraMoveListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnCameraMoveListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveListener_);
			return cb_setOnCameraMoveListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveListener_;
		}

		/// <summary>
		/// Java-side entry for setOnCameraMoveListener.
		/// </summary>
		static void n_SetOnCameraMoveListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnCameraMoveListener p0 = GetObject<IGoogleMapOnCameraMoveListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnCameraMoveListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnCameraMoveListener.
		/// </summary>
		IntPtr id_setOnCameraMoveListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveListener_;
		/// <summary>
		/// Passes a camera move listener to the Java map.
		/// </summary>
		public unsafe void SetOnCameraMoveListener (IGoogleMapOnCameraMoveListener p0)
		{
			// Signature names GoogleMap$OnCameraMoveListener.
			if (id_setOnCameraMoveListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveListener_ == IntPtr.Zero)
				id_setOnCameraMoveListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveListener_ = JNIEnv.GetMethodID (class_ref, "setOnCameraMoveListener", "(Lcom/androidmapsextensions/GoogleMap$OnCameraMoveListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnCameraMoveListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnCameraMoveStartedListener.
		/// </summary>
		static Delegate GetSetOnCameraMoveStartedListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveStartedListener_Handler ()
		{
			if (cb_setOnCameraMoveStartedListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveStartedListener_ == null)
				cb_setOnCameraMoveStartedListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveStartedListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnCameraMoveStartedListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveStartedListener_);
			return cb_setOnCameraMoveStartedListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveStartedListener_;
		}

		/// <summary>
		/// Java-side entry for setOnCameraMoveStartedListener.
		/// </summary>
		static void n_SetOnCameraMoveStartedListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveStartedListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnCameraMoveStartedListener p0 = GetObject<IGoogleMapOnCameraMoveStartedListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnCameraMoveStartedListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnCameraMoveStartedListener.
		/// </summary>
		IntPtr id_setOnCameraMoveStartedListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveStartedListener_;
		/// <summary>
		/// Passes a camera-move-started listener to the Java map.
		/// </summary>
		public unsafe void SetOnCameraMoveStartedListener (IGoogleMapOnCameraMoveStartedListener p0)
		{
			// Signature names GoogleMap$OnCameraMoveStartedListener.
			if (id_setOnCameraMoveStartedListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveStartedListener_ == IntPtr.Zero)
				id_setOnCameraMoveStartedListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveStartedListener_ = JNIEnv.GetMethodID (class_ref, "setOnCameraMoveStartedListener", "(Lcom/androidmapsextensions/GoogleMap$OnCameraMoveStartedListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnCameraMoveStartedListener_Lcom_androidmapsextensions_GoogleMap_OnCameraMoveStartedListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnCircleClickListener.
		/// </summary>
		static Delegate GetSetOnCircleClickListener_Lcom_androidmapsextensions_GoogleMap_OnCircleClickListener_Handler ()
		{
			if (cb_setOnCircleClickListener_Lcom_androidmapsextensions_GoogleMap_OnCircleClickListener_ == null)
				cb_setOnCircleClickListener_Lcom_androidmapsextensions_GoogleMap_OnCircleClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnCircleClickListener_Lcom_androidmapsextensions_GoogleMap_OnCircleClickListener_);
			return cb_setOnCircleClickListener_Lcom_androidmapsextensions_GoogleMap_OnCircleClickListener_;
		}

		/// <summary>
		/// Java-side entry for setOnCircleClickListener.
		/// </summary>
		static void n_SetOnCircleClickListener_Lcom_androidmapsextensions_GoogleMap_OnCircleClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnCircleClickListener p0 = GetObject<IGoogleMapOnCircleClickListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnCircleClickListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnCircleClickListener.
		/// </summary>
		IntPtr id_setOnCircleClickListener_Lcom_androidmapsextensions_GoogleMap_OnCircleClickListener_;
		/// <summary>
		/// Passes a circle click listener to the Java map.
		/// </summary>
		public unsafe void SetOnCircleClickListener (IGoogleMapOnCircleClickListener p0)
		{
			// Signature names GoogleMap$OnCircleClickListener.
			if (id_setOnCircleClickListener_Lcom_androidmapsextensions_GoogleMap_OnCircleClickListener_ == IntPtr.Zero)
				id_setOnCircleClickListener_Lcom_androidmapsextensions_GoogleMap_OnCircleClickListener_ = JNIEnv.GetMethodID (class_ref, "setOnCircleClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnCircleClickListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnCircleClickListener_Lcom_androidmapsextensions_GoogleMap_OnCircleClickListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnGroundOverlayClickListener.
		/// </summary>
		static Delegate GetSetOnGroundOverlayClickListener_Lcom_androidmapsextensions_GoogleMap_OnGroundOverlayClickListener_Handler ()
		{
			if (cb_setOnGroundOverlayClickListener_Lcom_androidmapsextensions_GoogleMap_OnGroundOverlayClickListener_ == null)
				cb_setOnGroundOverlayClickListener_Lcom_androidmapsextensions_GoogleMap_OnGroundOverlayClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnGroundOverlayClickListener_Lcom_androidmapsextensions_GoogleMap_OnGroundOverlayClickListener_);
			return cb_setOnGroundOverlayClickListener_Lcom_androidmapsextensions_GoogleMap_OnGroundOverlayClickListener_;
		}

		/// <summary>
		/// Java-side entry for setOnGroundOverlayClickListener.
		/// </summary>
		static void n_SetOnGroundOverlayClickListener_Lcom_androidmapsextensions_GoogleMap_OnGroundOverlayClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnGroundOverlayClickListener p0 = GetObject<IGoogleMapOnGroundOverlayClickListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnGroundOverlayClickListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnGroundOverlayClickListener.
		/// </summary>
		IntPtr id_setOnGroundOverlayClickListener_Lcom_androidmapsextensions_GoogleMap_OnGroundOverlayClickListener_;
		/// <summary>
		/// Passes a ground overlay click listener to the Java map.
		/// </summary>
		public unsafe void SetOnGroundOverlayClickListener (IGoogleMapOnGroundOverlayClickListener p0)
		{
			// Signature names GoogleMap$OnGroundOverlayClickListener.
			if (id_setOnGroundOverlayClickListener_Lcom_androidmapsextensions_GoogleMap_OnGroundOverlayClickListener_ == IntPtr.Zero)
				id_setOnGroundOverlayClickListener_Lcom_androidmapsextensions_GoogleMap_OnGroundOverlayClickListener_ = JNIEnv.GetMethodID (class_ref, "setOnGroundOverlayClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnGroundOverlayClickListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnGroundOverlayClickListener_Lcom_androidmapsextensions_GoogleMap_OnGroundOverlayClickListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnInfoWindowClickListener.
		/// </summary>
		static Delegate GetSetOnInfoWindowClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowClickListener_Handler ()
		{
			if (cb_setOnInfoWindowClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowClickListener_ == null)
				cb_setOnInfoWindowClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnInfoWindowClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowClickListener_);
			return cb_setOnInfoWindowClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowClickListener_;
		}

		/// <summary>
		/// Java-side entry for setOnInfoWindowClickListener.
		/// </summary>
		static void n_SetOnInfoWindowClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnInfoWindowClickListener p0 = GetObject<IGoogleMapOnInfoWindowClickListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnInfoWindowClickListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnInfoWindowClickListener.
		/// </summary>
		IntPtr id_setOnInfoWindowClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowClickListener_;
		/// <summary>
		/// Passes an info window click listener to the Java map.
		/// </summary>
		public unsafe void SetOnInfoWindowClickListener (IGoogleMapOnInfoWindowClickListener p0)
		{
			// Signature names GoogleMap$OnInfoWindowClickListener; the close and long-click
			// variants below use their own interfaces and IDs.
			if (id_setOnInfoWindowClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowClickListener_ == IntPtr.Zero)
				id_setOnInfoWindowClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowClickListener_ = JNIEnv.GetMethodID (class_ref, "setOnInfoWindowClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnInfoWindowClickListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnInfoWindowClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowClickListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnInfoWindowCloseListener.
		/// </summary>
		static Delegate GetSetOnInfoWindowCloseListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowCloseListener_Handler ()
		{
			if (cb_setOnInfoWindowCloseListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowCloseListener_ == null)
				cb_setOnInfoWindowCloseListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowCloseListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnInfoWindowCloseListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowCloseListener_);
			return cb_setOnInfoWindowCloseListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowCloseListener_;
		}

		/// <summary>
		/// Java-side entry for setOnInfoWindowCloseListener.
		/// </summary>
		static void n_SetOnInfoWindowCloseListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowCloseListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnInfoWindowCloseListener p0 = GetObject<IGoogleMapOnInfoWindowCloseListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnInfoWindowCloseListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnInfoWindowCloseListener.
		/// </summary>
		IntPtr id_setOnInfoWindowCloseListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowCloseListener_;
		/// <summary>
		/// Passes an info window close listener to the Java map.
		/// </summary>
		public unsafe void SetOnInfoWindowCloseListener (IGoogleMapOnInfoWindowCloseListener p0)
		{
			// Signature names GoogleMap$OnInfoWindowCloseListener.
			if (id_setOnInfoWindowCloseListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowCloseListener_ == IntPtr.Zero)
				id_setOnInfoWindowCloseListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowCloseListener_ = JNIEnv.GetMethodID (class_ref, "setOnInfoWindowCloseListener", "(Lcom/androidmapsextensions/GoogleMap$OnInfoWindowCloseListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnInfoWindowCloseListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowCloseListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnInfoWindowLongClickListener.
		/// </summary>
		static Delegate GetSetOnInfoWindowLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowLongClickListener_Handler ()
		{
			if (cb_setOnInfoWindowLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowLongClickListener_ == null)
				cb_setOnInfoWindowLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowLongClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnInfoWindowLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowLongClickListener_);
			return cb_setOnInfoWindowLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowLongClickListener_;
		}

		/// <summary>
		/// Java-side entry for setOnInfoWindowLongClickListener.
		/// </summary>
		static void n_SetOnInfoWindowLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowLongClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnInfoWindowLongClickListener p0 = GetObject<IGoogleMapOnInfoWindowLongClickListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnInfoWindowLongClickListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnInfoWindowLongClickListener.
		/// </summary>
		IntPtr id_setOnInfoWindowLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowLongClickListener_;
		/// <summary>
		/// Passes an info window long-click listener to the Java map.
		/// </summary>
		public unsafe void SetOnInfoWindowLongClickListener (IGoogleMapOnInfoWindowLongClickListener p0)
		{
			// Signature names GoogleMap$OnInfoWindowLongClickListener.
			if (id_setOnInfoWindowLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowLongClickListener_ == IntPtr.Zero)
				id_setOnInfoWindowLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowLongClickListener_ = JNIEnv.GetMethodID (class_ref, "setOnInfoWindowLongClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnInfoWindowLongClickListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnInfoWindowLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnInfoWindowLongClickListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnMapClickListener.
		/// </summary>
		static Delegate GetSetOnMapClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapClickListener_Handler ()
		{
			if (cb_setOnMapClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapClickListener_ == null)
				cb_setOnMapClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnMapClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapClickListener_);
			return cb_setOnMapClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapClickListener_;
		}

		/// <summary>
		/// Java-side entry for setOnMapClickListener.
		/// </summary>
		static void n_SetOnMapClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnMapClickListener p0 = GetObject<IGoogleMapOnMapClickListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnMapClickListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnMapClickListener.
		/// </summary>
		IntPtr id_setOnMapClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapClickListener_;
		/// <summary>
		/// Passes a map click listener to the Java map.
		/// </summary>
		public unsafe void SetOnMapClickListener (IGoogleMapOnMapClickListener p0)
		{
			// Signature names GoogleMap$OnMapClickListener.
			if (id_setOnMapClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapClickListener_ == IntPtr.Zero)
				id_setOnMapClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapClickListener_ = JNIEnv.GetMethodID (class_ref, "setOnMapClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnMapClickListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnMapClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapClickListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnMapLoadedCallback, a callback rather than a listener by name but
		/// passed the same way.
		/// </summary>
		static Delegate GetSetOnMapLoadedCallback_Lcom_androidmapsextensions_GoogleMap_OnMapLoadedCallback_Handler ()
		{
			if (cb_setOnMapLoadedCallback_Lcom_androidmapsextensions_GoogleMap_OnMapLoadedCallback_ == null)
				cb_setOnMapLoadedCallback_Lcom_androidmapsextensions_GoogleMap_OnMapLoadedCallback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnMapLoadedCallback_Lcom_androidmapsextensions_GoogleMap_OnMapLoadedCallback_);
			return cb_setOnMapLoadedCallback_Lcom_androidmapsextensions_GoogleMap_OnMapLoadedCallback_;
		}

		/// <summary>
		/// Java-side entry for setOnMapLoadedCallback.
		/// </summary>
		static void n_SetOnMapLoadedCallback_Lcom_androidmapsextensions_GoogleMap_OnMapLoadedCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the callback reference.
			IGoogleMapOnMapLoadedCallback p0 = GetObject<IGoogleMapOnMapLoadedCallback> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnMapLoadedCallback (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnMapLoadedCallback.
		/// </summary>
		IntPtr id_setOnMapLoadedCallback_Lcom_androidmapsextensions_GoogleMap_OnMapLoadedCallback_;
		/// <summary>
		/// Passes a map-loaded callback to the Java map.
		/// </summary>
		public unsafe void SetOnMapLoadedCallback (IGoogleMapOnMapLoadedCallback p0)
		{
			// Signature names GoogleMap$OnMapLoadedCallback.
			if (id_setOnMapLoadedCallback_Lcom_androidmapsextensions_GoogleMap_OnMapLoadedCallback_ == IntPtr.Zero)
				id_setOnMapLoadedCallback_Lcom_androidmapsextensions_GoogleMap_OnMapLoadedCallback_ = JNIEnv.GetMethodID (class_ref, "setOnMapLoadedCallback", "(Lcom/androidmapsextensions/GoogleMap$OnMapLoadedCallback;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnMapLoadedCallback_Lcom_androidmapsextensions_GoogleMap_OnMapLoadedCallback_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnMapLongClickListener.
		/// </summary>
		static Delegate GetSetOnMapLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapLongClickListener_Handler ()
		{
			if (cb_setOnMapLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapLongClickListener_ == null)
				cb_setOnMapLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapLongClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnMapLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapLongClickListener_);
			return cb_setOnMapLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapLongClickListener_;
		}

		/// <summary>
		/// Java-side entry for setOnMapLongClickListener.
		/// </summary>
		static void n_SetOnMapLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapLongClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnMapLongClickListener p0 = GetObject<IGoogleMapOnMapLongClickListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnMapLongClickListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnMapLongClickListener.
		/// </summary>
		IntPtr id_setOnMapLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapLongClickListener_;
		/// <summary>
		/// Passes a map long-click listener to the Java map.
		/// </summary>
		public unsafe void SetOnMapLongClickListener (IGoogleMapOnMapLongClickListener p0)
		{
			// Signature names GoogleMap$OnMapLongClickListener.
			if (id_setOnMapLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapLongClickListener_ == IntPtr.Zero)
				id_setOnMapLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapLongClickListener_ = JNIEnv.GetMethodID (class_ref, "setOnMapLongClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnMapLongClickListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnMapLongClickListener_Lcom_androidmapsextensions_GoogleMap_OnMapLongClickListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnMarkerClickListener.
		/// </summary>
		static Delegate GetSetOnMarkerClickListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerClickListener_Handler ()
		{
			if (cb_setOnMarkerClickListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerClickListener_ == null)
				cb_setOnMarkerClickListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnMarkerClickListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerClickListener_);
			return cb_setOnMarkerClickListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerClickListener_;
		}

		/// <summary>
		/// Java-side entry for setOnMarkerClickListener.
		/// </summary>
		static void n_SetOnMarkerClickListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnMarkerClickListener p0 = GetObject<IGoogleMapOnMarkerClickListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnMarkerClickListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnMarkerClickListener.
		/// </summary>
		IntPtr id_setOnMarkerClickListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerClickListener_;
		/// <summary>
		/// Passes a marker click listener to the Java map.
		/// </summary>
		public unsafe void SetOnMarkerClickListener (IGoogleMapOnMarkerClickListener p0)
		{
			// Signature names GoogleMap$OnMarkerClickListener.
			if (id_setOnMarkerClickListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerClickListener_ == IntPtr.Zero)
				id_setOnMarkerClickListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerClickListener_ = JNIEnv.GetMethodID (class_ref, "setOnMarkerClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnMarkerClickListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnMarkerClickListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerClickListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnMarkerDragListener.
		/// </summary>
		static Delegate GetSetOnMarkerDragListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerDragListener_Handler ()
		{
			if (cb_setOnMarkerDragListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerDragListener_ == null)
				cb_setOnMarkerDragListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerDragListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnMarkerDragListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerDragListener_);
			return cb_setOnMarkerDragListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerDragListener_;
		}

		/// <summary>
		/// Java-side entry for setOnMarkerDragListener.
		/// </summary>
		static void n_SetOnMarkerDragListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerDragListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnMarkerDragListener p0 = GetObject<IGoogleMapOnMarkerDragListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnMarkerDragListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnMarkerDragListener.
		/// </summary>
		IntPtr id_setOnMarkerDragListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerDragListener_;
		/// <summary>
		/// Passes a marker drag listener to the Java map.
		/// </summary>
		public unsafe void SetOnMarkerDragListener (IGoogleMapOnMarkerDragListener p0)
		{
			// Signature names GoogleMap$OnMarkerDragListener.
			if (id_setOnMarkerDragListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerDragListener_ == IntPtr.Zero)
				id_setOnMarkerDragListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerDragListener_ = JNIEnv.GetMethodID (class_ref, "setOnMarkerDragListener", "(Lcom/androidmapsextensions/GoogleMap$OnMarkerDragListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnMarkerDragListener_Lcom_androidmapsextensions_GoogleMap_OnMarkerDragListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnMyLocationButtonClickListener.
		/// </summary>
		static Delegate GetSetOnMyLocationButtonClickListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationButtonClickListener_Handler ()
		{
			if (cb_setOnMyLocationButtonClickListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationButtonClickListener_ == null)
				cb_setOnMyLocationButtonClickListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationButtonClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnMyLocationButtonClickListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationButtonClickListener_);
			return cb_setOnMyLocationButtonClickListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationButtonClickListener_;
		}

		/// <summary>
		/// Java-side entry for setOnMyLocationButtonClickListener.
		/// </summary>
		static void n_SetOnMyLocationButtonClickListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationButtonClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnMyLocationButtonClickListener p0 = GetObject<IGoogleMapOnMyLocationButtonClickListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnMyLocationButtonClickListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnMyLocationButtonClickListener.
		/// </summary>
		IntPtr id_setOnMyLocationButtonClickListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationButtonClickListener_;
		/// <summary>
		/// Passes a my-location button click listener to the Java map.
		/// </summary>
		public unsafe void SetOnMyLocationButtonClickListener (IGoogleMapOnMyLocationButtonClickListener p0)
		{
			// Signature names GoogleMap$OnMyLocationButtonClickListener.
			if (id_setOnMyLocationButtonClickListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationButtonClickListener_ == IntPtr.Zero)
				id_setOnMyLocationButtonClickListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationButtonClickListener_ = JNIEnv.GetMethodID (class_ref, "setOnMyLocationButtonClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnMyLocationButtonClickListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnMyLocationButtonClickListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationButtonClickListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnMyLocationChangeListener.
		/// </summary>
		static Delegate GetSetOnMyLocationChangeListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationChangeListener_Handler ()
		{
			if (cb_setOnMyLocationChangeListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationChangeListener_ == null)
				cb_setOnMyLocationChangeListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationChangeListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnMyLocationChangeListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationChangeListener_);
			return cb_setOnMyLocationChangeListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationChangeListener_;
		}

		/// <summary>
		/// Java-side entry for setOnMyLocationChangeListener.
		/// </summary>
		static void n_SetOnMyLocationChangeListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnMyLocationChangeListener p0 = GetObject<IGoogleMapOnMyLocationChangeListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnMyLocationChangeListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnMyLocationChangeListener.
		/// </summary>
		IntPtr id_setOnMyLocationChangeListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationChangeListener_;
		/// <summary>
		/// Passes a my-location change listener to the Java map.
		/// </summary>
		public unsafe void SetOnMyLocationChangeListener (IGoogleMapOnMyLocationChangeListener p0)
		{
			// Signature names GoogleMap$OnMyLocationChangeListener.
			if (id_setOnMyLocationChangeListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationChangeListener_ == IntPtr.Zero)
				id_setOnMyLocationChangeListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationChangeListener_ = JNIEnv.GetMethodID (class_ref, "setOnMyLocationChangeListener", "(Lcom/androidmapsextensions/GoogleMap$OnMyLocationChangeListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnMyLocationChangeListener_Lcom_androidmapsextensions_GoogleMap_OnMyLocationChangeListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnPolygonClickListener.
		/// </summary>
		static Delegate GetSetOnPolygonClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolygonClickListener_Handler ()
		{
			if (cb_setOnPolygonClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolygonClickListener_ == null)
				cb_setOnPolygonClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolygonClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnPolygonClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolygonClickListener_);
			return cb_setOnPolygonClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolygonClickListener_;
		}

		/// <summary>
		/// Java-side entry for setOnPolygonClickListener.
		/// </summary>
		static void n_SetOnPolygonClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolygonClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnPolygonClickListener p0 = GetObject<IGoogleMapOnPolygonClickListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnPolygonClickListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnPolygonClickListener.
		/// </summary>
		IntPtr id_setOnPolygonClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolygonClickListener_;
		/// <summary>
		/// Passes a polygon click listener to the Java map.
		/// </summary>
		public unsafe void SetOnPolygonClickListener (IGoogleMapOnPolygonClickListener p0)
		{
			// Signature names GoogleMap$OnPolygonClickListener.
			if (id_setOnPolygonClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolygonClickListener_ == IntPtr.Zero)
				id_setOnPolygonClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolygonClickListener_ = JNIEnv.GetMethodID (class_ref, "setOnPolygonClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnPolygonClickListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnPolygonClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolygonClickListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setOnPolylineClickListener, the last of the listener setters.
		/// </summary>
		static Delegate GetSetOnPolylineClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolylineClickListener_Handler ()
		{
			if (cb_setOnPolylineClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolylineClickListener_ == null)
				cb_setOnPolylineClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolylineClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnPolylineClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolylineClickListener_);
			return cb_setOnPolylineClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolylineClickListener_;
		}

		/// <summary>
		/// Java-side entry for setOnPolylineClickListener.
		/// </summary>
		static void n_SetOnPolylineClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolylineClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the listener reference.
			IGoogleMapOnPolylineClickListener p0 = GetObject<IGoogleMapOnPolylineClickListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetOnPolylineClickListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setOnPolylineClickListener.
		/// </summary>
		IntPtr id_setOnPolylineClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolylineClickListener_;
		/// <summary>
		/// Passes a polyline click listener to the Java map.
		/// </summary>
		public unsafe void SetOnPolylineClickListener (IGoogleMapOnPolylineClickListener p0)
		{
			// Signature names GoogleMap$OnPolylineClickListener.
			if (id_setOnPolylineClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolylineClickListener_ == IntPtr.Zero)
				id_setOnPolylineClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolylineClickListener_ = JNIEnv.GetMethodID (class_ref, "setOnPolylineClickListener", "(Lcom/androidmapsextensions/GoogleMap$OnPolylineClickListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_setOnPolylineClickListener_Lcom_androidmapsextensions_GoogleMap_OnPolylineClickListener_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for setPadding; its Action type lists four ints after the two JNI pointers.
		/// </summary>
		static Delegate GetSetPadding_IIIIHandler ()
		{
			if (cb_setPadding_IIII == null)
				cb_setPadding_IIII = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, int, int>) n_SetPadding_IIII);
			return cb_setPadding_IIII;
		}

		/// <summary>
		/// Java-side entry: the four ints arrive as primitives and need no conversion.
		/// </summary>
		static void n_SetPadding_IIII (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2, int p3)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Passed on in the same order they arrived.
			__this.SetPadding (p0, p1, p2, p3);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for setPadding.
		/// </summary>
		IntPtr id_setPadding_IIII;
		/// <summary>
		/// Passes four ints to setPadding in parameter order; this code does no range or sign
		/// check.
		/// </summary>
		public unsafe void SetPadding (int p0, int p1, int p2, int p3)
		{
			if (id_setPadding_IIII == IntPtr.Zero)
				id_setPadding_IIII = JNIEnv.GetMethodID (class_ref, "setPadding", "(IIII)V");
			// Four slots, filled in the order the signature lists the ints; swapping two
			// assignments would move values to the wrong Java parameters without any error.
			JValue* __args = stackalloc JValue [4];
			// Slot 0 receives p0.
			__args [0] = new JValue (p0);
			// Slot 1 receives p1.
			__args [1] = new JValue (p1);
			// Slot 2 receives p2.
			__args [2] = new JValue (p2);
			// Slot 3 receives p3.
			__args [3] = new JValue (p3);
			JNIEnv.CallVoidMethod (Handle, id_setPadding_IIII, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for the one-argument snapshot overload.
		/// </summary>
		static Delegate GetSnapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Handler ()
		{
			if (cb_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_ == null)
				cb_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_);
			return cb_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_;
		}

		/// <summary>
		/// Java-side entry for snapshot with only a callback.
		/// </summary>
		static void n_Snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Borrows the callback reference, bound as IGoogleMapSnapshotReadyCallback.
			IGoogleMapSnapshotReadyCallback p0 = GetObject<IGoogleMapSnapshotReadyCallback> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the one-argument overload.
			__this.Snapshot (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID cache for this snapshot overload; the Bitmap overload keeps a separate one.
		/// </summary>
		IntPtr id_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_;
		/// <summary>
		/// Requests a snapshot, with the callback as the only argument.
		/// </summary>
		public unsafe void Snapshot (IGoogleMapSnapshotReadyCallback p0)
		{
			if (id_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_ == IntPtr.Zero)
				id_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_ = JNIEnv.GetMethodID (class_ref, "snapshot", "(Lcom/androidmapsextensions/GoogleMap$SnapshotReadyCallback;)V");
			// One slot for the callback.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for the snapshot overload that also takes a Bitmap.
		/// </summary>
		static Delegate GetSnapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Landroid_graphics_Bitmap_Handler ()
		{
			if (cb_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Landroid_graphics_Bitmap_ == null)
				cb_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Landroid_graphics_Bitmap_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_Snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Landroid_graphics_Bitmap_);
			return cb_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Landroid_graphics_Bitmap_;
		}

		/// <summary>
		/// Java-side entry with a callback and a bitmap reference.
		/// </summary>
		static void n_Snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Landroid_graphics_Bitmap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// First argument: the callback, borrowed.
			IGoogleMapSnapshotReadyCallback p0 = GetObject<IGoogleMapSnapshotReadyCallback> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Second argument: the platform Bitmap, also borrowed without ownership.
			Android.Graphics.Bitmap p1 = GetObject<Android.Graphics.Bitmap> (native_p1, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the two-argument overload.
			__this.Snapshot (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID cache for the Bitmap overload.
		/// </summary>
		IntPtr id_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Landroid_graphics_Bitmap_;
		/// <summary>
		/// Requests a snapshot and passes a Bitmap along with the callback.
		/// </summary>
		public unsafe void Snapshot (IGoogleMapSnapshotReadyCallback p0, Android.Graphics.Bitmap p1)
		{
			if (id_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Landroid_graphics_Bitmap_ == IntPtr.Zero)
				id_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Landroid_graphics_Bitmap_ = JNIEnv.GetMethodID (class_ref, "snapshot", "(Lcom/androidmapsextensions/GoogleMap$SnapshotReadyCallback;Landroid/graphics/Bitmap;)V");
			// Two slots, matching the signature order.
			JValue* __args = stackalloc JValue [2];
			// Slot 0: callback handle.
			__args [0] = new JValue (p0);
			// Slot 1: bitmap handle.
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (Handle, id_snapshot_Lcom_androidmapsextensions_GoogleMap_SnapshotReadyCallback_Landroid_graphics_Bitmap_, __args);
		}
#pragma warning disable 0169
		/// <summary>
		/// Delegate for stopAnimation; an Action with only the JNI pointers.
		/// </summary>
		static Delegate GetStopAnimationHandler ()
		{
			if (cb_stopAnimation == null)
				cb_stopAnimation = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_StopAnimation);
			return cb_stopAnimation;
		}

		/// <summary>
		/// Java-side entry for stopAnimation.
		/// </summary>
		static void n_StopAnimation (IntPtr jnienv, IntPtr native__this)
		{
			IGoogleMap __this = GetObject<IGoogleMap> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Forwards to the managed StopAnimation.
			__this.StopAnimation ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for stopAnimation.
		/// </summary>
		IntPtr id_stopAnimation;
		/// <summary>
		/// Calls stopAnimation with no arguments, so no buffer and no unsafe marker are needed.
		/// </summary>
		public void StopAnimation ()
		{
			if (id_stopAnimation == IntPtr.Zero)
				id_stopAnimation = JNIEnv.GetMethodID (class_ref, "stopAnimation", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_stopAnimation);
		}
	}
}
