/*
 * Hosts a Google Maps MapView inside a fragment, forwards the fragment's lifecycle to it, and fits
 * the camera around one location with an optional marker and circle. OnCreateView creates or
 * reuses the view, resumes it and asks for the GoogleMap asynchronously. The callback in
 * RequestMap stores the map, registers for the loaded event and calls MapReady. Camera moves asked
 * for before OnMapLoaded are kept as one pending action and replayed when loading finishes. With
 * the default click handler, a map click opens a detail item built from the values given to
 * SetDetails.
 */
namespace A
{
    using Android.App;
    using Android.Gms.Maps;
    using Android.Gms.Maps.Model;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    

    /// <summary>
    /// Implements the map click and map loaded callbacks itself; it registers for clicks in
    /// UpdateMarker and for loading in RequestMap.
    /// </summary>
    internal sealed class LocationMapFragment : HQ, GoogleMap.IOnMapClickListener, GoogleMap.IOnMapLoadedCallback
    {
        
        private sealed class FragmentMapView : MapView
        {
            
            public FragmentMapView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
            {
            }
            
            public FragmentMapView(Android.Content.Context context) : base(context)
            {
            }
            
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
            }
        }
        
        /// <summary>
        /// Called with the view, not the map, once the map request completes, even when the D check
        /// on the map skips the load registration.
        /// </summary>
        public Action<MapView> MapReady;
        
        /// <summary>
        /// Set to OnMapClicked by the parameterless constructor, so clicks open details unless a
        /// caller replaces it.
        /// </summary>
        public Action<LatLng> MapClicked;
        
        private bool addMarkerToCenter;
        
        private bool detailEnabled;
        
        private string detailTitle;
        
        private string detailSubtitle;
        
        private string detailAdress;
        
        private LatLng detailLocation;
        
        /// <summary>
        /// Source item for the detail screen; ShowDetails falls back to NMZ.UZ when it is null.
        /// </summary>
        private ECZ applicationItem;
        
        /// <summary>
        /// Set only by OnMapLoaded and never cleared in this class.
        /// </summary>
        private bool isMapLoaded;
        
        private MapView mapView;
        
        private GoogleMap map;
        
        private LatLng cameraLocation;
        
        /// <summary>
        /// UpdateMarker turns this into a half-width in kilometres: the default 15 gives a box
        /// reaching 15 km from the centre each way.
        /// </summary>
        private float cameraZoom;
        
        private bool isResumed;
        
        /// <summary>
        /// Looked up only below API level JellyBean; stays null on newer devices.
        /// </summary>
        private global::Android.Views.SurfaceView surfaceView;
        
        private CircleOptions circleOptions;
        
        /// <summary>
        /// Holds only the latest update asked for before the map loaded; a later call overwrites an
        /// earlier one.
        /// </summary>
        private Action pendingCameraAction;
        
        /// <summary>
        /// Found or created once and then reused; its arguments are rebuilt on each detail request.
        /// </summary>
        private ECZ detailItem;
        
        /// <summary>
        /// Prevents a second GetMapAsync call while one is still outstanding.
        /// </summary>
        private bool isRequestingMap;
        
        public LocationMapFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
        
        public LocationMapFragment()
        {
            this.DetailEnabled = true;
            this.MapClicked = this.OnMapClicked;
        }
        
        /// <summary>
        /// Runs after the parameterless constructor, so DetailEnabled is true and the click handler
        /// is already in place.
        /// </summary>
        public LocationMapFragment(LatLng location, float zoom = 15f, bool addMarker = true) : this()
        {
            this.cameraZoom = zoom;
            this.cameraLocation = location;
            this.AddMarkerToCenter = addMarker;
        }
        
        public MapView MapView
        {
            get
            {
                return this.mapView;
            }
        }
        
        public GoogleMap Map
        {
            get
            {
                return this.map;
            }
        }
        
        public LatLng CameraLocation
        {
            get
            {
                return this.cameraLocation;
            }
            set
            {
                this.cameraLocation = value;
                // Moves the marker and camera at once when the map exists and AddMarkerToCenter is
                // set. Changing CameraZoom has no effect until the next UpdateMarker.
                this.UpdateMarker();
            }
        }
        
        public float CameraZoom
        {
            get
            {
                return this.cameraZoom;
            }
            set
            {
                this.cameraZoom = value;
            }
        }
        
        internal bool AddMarkerToCenter
        {
            get
            {
                return this.addMarkerToCenter;
            }
            set
            {
                this.addMarkerToCenter = value;
            }
        }
        
        internal bool DetailEnabled
        {
            get
            {
                return this.detailEnabled;
            }
            set
            {
                this.detailEnabled = value;
            }
        }
        
        internal string DetailTitle
        {
            get
            {
                return this.detailTitle;
            }
            set
            {
                this.detailTitle = value;
            }
        }
        
        internal string DetailSubtitle
        {
            get
            {
                return this.detailSubtitle;
            }
            set
            {
                this.detailSubtitle = value;
            }
        }
        
        internal string DetailAdress
        {
            get
            {
                return this.detailAdress;
            }
            set
            {
                this.detailAdress = value;
            }
        }
        
        internal LatLng DetailLocation
        {
            get
            {
                return this.detailLocation;
            }
            set
            {
                this.detailLocation = value;
            }
        }
        
        internal ECZ ApplicationItem
        {
            get
            {
                return this.applicationItem;
            }
            set
            {
                this.applicationItem = value;
            }
        }
        
        internal bool IsMapLoaded
        {
            get
            {
                return this.isMapLoaded;
            }
            private set
            {
                this.isMapLoaded = value;
            }
        }
        
        /// <summary>
        /// Restores only the camera location, zoom and marker flag. The detail values and circle
        /// are not saved, so the caller must set them again.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if ((object)savedInstanceState == null)
            {
                return;
            }
            this.cameraZoom = savedInstanceState.GetFloat("CameraZoom");
            // The as cast gives null when the key is missing or holds another type.
            this.cameraLocation = savedInstanceState.GetParcelable("CameraLocation") as LatLng;
            this.AddMarkerToCenter = savedInstanceState.GetBoolean("MarkerAtLocation");
        }
        
        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutFloat("CameraZoom", this.cameraZoom);
            outState.PutParcelable("CameraLocation", this.cameraLocation);
            outState.PutBoolean("MarkerAtLocation", this.AddMarkerToCenter);
            base.OnSaveInstanceState(outState);
        }
        
        /// <summary>
        /// A null item leaves all detail values unchanged. Without a location argument, the
        /// coordinates come from the item's latitude and longitude values. Both must parse through
        /// ZHZ.Z, or location stays null and ShowDetails later falls back to CameraLocation.
        /// </summary>
        internal void SetDetails(ECZ item, LatLng location = null, string address = null, string title = null, string subtitle = null)
        {
            double latitude;
            double longitude;
            
            if (item == null)
            {
                SG.J(EUG.Z(290281), new object[0]);
                return;
            }
            if ((object)location == null && ZHZ.Z(item["latitude"], out latitude) && ZHZ.Z(item["longitude"], out longitude))
            {
                location = new LatLng(latitude, longitude);
            }
            this.DetailEnabled = true;
            this.ApplicationItem = item;
            this.DetailLocation = location;
            // Both address and title fall back to the item's address value. The address then falls
            // back to an empty string and the title to the item's caption.
            this.DetailAdress = address ?? this.ApplicationItem["address"] ?? string.Empty;
            this.DetailTitle = title ?? this.ApplicationItem["address"] ?? this.ApplicationItem.Caption;
            this.DetailSubtitle = subtitle;
        }
        
        /// <summary>
        /// Once the map has loaded, the update is handed to PW.UZ right away. Before that it is
        /// stored and run by OnMapLoaded.
        /// </summary>
        internal void UpdateCamera(CameraUpdate update, bool animate = false)
        {
            if (this.IsMapLoaded)
            {
                PW.UZ(() => this.ApplyCameraUpdate(update, animate));
                return;
            }
            this.pendingCameraAction = () => PW.UZ(() => this.ApplyCameraUpdate(update, animate));
        }
        
        /// <summary>
        /// On IllegalStateException, the MapView and a callback that calls UpdateCamera again with
        /// the same arguments are passed to D. Any other exception is passed to Debug.
        /// </summary>
        private void ApplyCameraUpdate(CameraUpdate update, bool animate = false)
        {
            try
            {
                if (Pelvedor.AndroidExtensions.D(update))
                {
                    return;
                }
                Pelvedor.AndroidExtensions.NotDisposed<GoogleMap>(this.Map, googleMap =>
                {
                    if (animate)
                    {
                        googleMap.AnimateCamera(update);
                        return;
                    }
                    googleMap.MoveCamera(update);
                });
            }
            catch (Java.Lang.IllegalStateException)
            {
                Pelvedor.AndroidExtensions.NotDestroyed<MapView>(this.MapView, view => Pelvedor.AndroidExtensions.D(view, () => this.UpdateCamera(update, animate), true));
            }
            catch (Exception exception)
            {
                SG.XZ(EUG.Z(280805), new object[0]);
                Pelvedor.AndroidExtensions.Debug(exception, null, true, false);
            }
        }
        
        /// <summary>
        /// Needs MapView, Map and AddMarkerToCenter. It clears every overlay on the map, so
        /// anything else drawn on Map is removed each time. It then re-adds the centre marker and
        /// the circle, if SetCircle was called, and fits the camera around the centre.
        /// </summary>
        private void UpdateMarker()
        {
            LatLngBounds.Builder builder;
            int radius;
            LatLng[] corners;
            LatLngBounds bounds;
            
            if (this.MapView == null || this.Map == null || !this.AddMarkerToCenter)
            {
                return;
            }
            this.Map.Clear();
            this.Map.AddMarker(new MarkerOptions().SetPosition(this.CameraLocation));
            if ((object)this.circleOptions != null)
            {
                this.Map.AddCircle(this.circleOptions);
            }
            builder = new LatLngBounds.Builder();
            // CameraZoom 15 gives 15000, which GetBoundsCorners reads as 15 km.
            radius = (int)(this.CameraZoom * 1000f);
            corners = this.GetBoundsCorners(this.CameraLocation, radius);
            FE.X(corners, (corner) =>
            {
                builder.Include(corner);
            }, 0, int.MaxValue);
            bounds = builder.Build();
            // 100 is the padding around the bounds that NewLatLngBounds takes; the move is never
            // animated.
            this.UpdateCamera(CameraUpdateFactory.NewLatLngBounds(bounds, 100), false);
            // Clicks are registered only after a marker has been drawn.
            this.Map.SetOnMapClickListener(this);
        }
        
        /// <summary>
        /// Returns the south-west, south-east, north-east and north-west corners of a box reaching
        /// distance metres from center each way. One degree of latitude is taken as 110.574 km, and
        /// a degree of longitude shrinks with the cosine of the latitude. At latitude 60 the cosine
        /// is 0.5, so 15 km gives about 0.136 degrees of latitude and 0.271 degrees of longitude.
        /// Near the poles the longitude delta grows without bound.
        /// </summary>
        private LatLng[] GetBoundsCorners(LatLng center, int distance)
        {
            double kilometers = distance / 1000d;
            // Degrees to radians (pi / 180) for Math.Cos.
            double latitudeRadians = 0.017453292519943295 * center.Latitude;
            double kilometersPerLatitude = 110.574235;
            double kilometersPerLongitude = 110.572833 * System.Math.Cos(latitudeRadians);
            double latitudeDelta = kilometers / kilometersPerLatitude;
            double longitudeDelta = kilometers / kilometersPerLongitude;
            double south = center.Latitude - latitudeDelta;
            double west = center.Longitude - longitudeDelta;
            double north = center.Latitude + latitudeDelta;
            double east = center.Longitude + longitudeDelta;
            return new LatLng[]
            {
                new LatLng(south, west), 
                new LatLng(south, east), 
                new LatLng(north, east), 
                new LatLng(north, west)
            };
        }
        
        internal void SetCircle(LatLng center, double radius = 50d)
        {
            // Only stores the options; the circle appears at the next UpdateMarker, which adds it
            // again after each clear. The radius defaults to 50, in metres as CircleOptions
            // defines it.
            this.circleOptions = new CircleOptions().InvokeCenter(center).InvokeRadius(radius).InvokeFillColor((int)KE.X(IT.Q[EUG.Z(25343)], 0.5f)).InvokeStrokeColor((int)IT.Q[EUG.Z(16309)]).InvokeStrokeWidth(0.5f);
        }
        
        /// <summary>
        /// Stops when there is no location or details are disabled. The location is DetailLocation,
        /// or CameraLocation when no detail location was set.
        /// </summary>
        private void ShowDetails()
        {
            LatLng location;
            ECZ item;
            
            location = this.DetailLocation ?? this.CameraLocation;
            if (location == null || !this.DetailEnabled)
            {
                return;
            }
            item = this.ApplicationItem ?? NMZ.UZ;
            if (item == null)
            {
                return;
            }
            if (this.detailItem == null)
            {
                // On first use, takes the first existing child whose controller type is PXZ, or
                // creates one named after DetailAdress.
                this.detailItem = item.Children?.Count(child => child.ControllerType == typeof(PXZ)) > 0 ? item.Children?.FirstOrDefault(child => child.ControllerType == typeof(PXZ)) : item.CreateChild(this.DetailAdress ?? string.Empty, typeof(PXZ), true, null, new KeyValuePair<string, string>[0]);
            }
            if (this.detailItem.Arguments == null)
            {
                this.detailItem.Arguments = new global::System.Collections.Generic.Dictionary<string, object>();
            }
            else
            {
                // Cleared and refilled on each call so that values from an earlier call, such as a
                // subtitle, do not remain.
                this.detailItem.Arguments.Clear();
            }
            // The title falls back to the source item's caption.
            this.detailItem.Caption = this.DetailTitle ?? item.Caption;
            this.detailItem.Arguments[EUG.Z(16342)] = this.DetailTitle ?? item.Caption;
            this.detailItem.Arguments["subtitle"] = this.DetailSubtitle;
            this.detailItem.Arguments["latitude"] = location.Latitude;
            this.detailItem.Arguments["longitude"] = location.Longitude;
            this.detailItem.Arguments["address"] = this.DetailAdress ?? string.Empty;
         
            this.StartActivity(PW.CZ(this.Activity, this.detailItem));
        }
        
        /// <summary>
        /// Depth-first search that searches a child group before testing the child itself; returns
        /// the first SurfaceView found, or null.
        /// </summary>
        private global::Android.Views.SurfaceView FindSurfaceView(ViewGroup group)
        {
            int count = group.ChildCount;
            int index = 0;
                        
            while (index < count)
            {
                global::Android.Views.View child = group.GetChildAt(index);
                if ((object)child is ViewGroup)
                {
                    global::Android.Views.SurfaceView found = this.FindSurfaceView((ViewGroup)(object)child);
                    if ((object)found != null)
                    {
                        return found;
                    }
                }
                if ((object)child is global::Android.Views.SurfaceView)
                {
                    return (global::Android.Views.SurfaceView)(object)child;
                }
                index = index + 1;
            }
            return null;
        }
        
        /// <summary>
        /// Only below API level JellyBean. It puts the map's SurfaceView on top with a translucent
        /// format and sends its clicks to OnSurfaceViewClick. It also hides the location and zoom
        /// buttons when Map is set. It runs again in the map-ready handler, because Map is usually
        /// still null when OnCreateView first calls it.
        /// </summary>
        private void SetupSurfaceView()
        {
            if (Pelvedor.AndroidExtensions.aje(this.mapView))
            {
                return;
            }
            if (Build.VERSION.SdkInt < BuildVersionCodes.JellyBean)
            {
                this.surfaceView = this.FindSurfaceView((ViewGroup)this.mapView);
                if ((object)this.surfaceView != null)
                {
                    this.surfaceView.SetZOrderOnTop(true);
                    this.surfaceView.Holder.SetFormat(global::Android.Graphics.Format.Translucent);
                    this.surfaceView.SetOnClickListener(new YVG(this.OnSurfaceViewClick));
                    if ((object)this.Map != null)
                    {
                        this.Map.UiSettings.MyLocationButtonEnabled = false;
                        this.Map.UiSettings.ZoomControlsEnabled = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// isResumed keeps the several lifecycle paths that call ResumeMap and PauseMap from
        /// forwarding OnResume or OnPause twice in a row. The flag changes even when the aje check
        /// skips the view.
        /// </summary>
        internal void ResumeMap()
        {
            if (this.isResumed)
            {
                return;
            }
            if (!Pelvedor.AndroidExtensions.aje(this.mapView))
            {
                this.mapView.OnResume();
                
                if (Build.VERSION.SdkInt < BuildVersionCodes.JellyBean)
                {
                    Pelvedor.AndroidExtensions.NotDestroyed<global::Android.Views.SurfaceView, ViewStates>(this.surfaceView, (view) => view.Visibility = ViewStates.Visible);
                }
            }
            this.isResumed = true;
        }
        
        internal void PauseMap()
        {
            if (!this.isResumed)
            {
                return;
            }
            if (!Pelvedor.AndroidExtensions.aje(this.mapView))
            {
                this.mapView.OnPause();
                
                if (Build.VERSION.SdkInt < BuildVersionCodes.JellyBean)
                {
                    Pelvedor.AndroidExtensions.NotDestroyed<global::Android.Views.SurfaceView, ViewStates>(this.surfaceView, (view) => view.Visibility = ViewStates.Invisible);
                }
            }
            this.isResumed = false;
        }
        
        public override View OnCreateView(global::Android.Views.LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Keeps the current MapView when aje returns false for it, otherwise creates a new
            // FragmentMapView.
            this.mapView = (!Pelvedor.AndroidExtensions.aje(this.mapView)) ? this.mapView : new FragmentMapView(this.Activity);
            this.mapView.OnCreate(savedInstanceState);
            
            this.ResumeMap();
            try
            {
                // A GooglePlayServicesNotAvailableException is swallowed, so the view is still
                // returned and the map is still requested.
                MapsInitializer.Initialize(this.Activity);
            }
            catch (Android.Gms.Common.GooglePlayServicesNotAvailableException)
            {
            }
            this.RequestMap();
            this.SetupSurfaceView();
            return this.mapView;
        }
        
        /// <summary>
        /// Does nothing while a map is held or a request is outstanding. OnDestroyView clears the
        /// map, so a new view asks again. The handler clears the request flag, stores the map,
        /// registers for the loaded event, reapplies SetupSurfaceView, then calls MapReady.
        /// </summary>
        private void RequestMap()
        {
            if ((object)this.map != null || this.isRequestingMap)
            {
                return;
            }
            VSD callback = new VSD();
            
            callback.Z += (object sender, EventArgs args) =>
            {
                this.isRequestingMap = false;
                this.map = callback.Map;
                if (!Pelvedor.AndroidExtensions.D(this.map))
                {
                    this.map.SetOnMapLoadedCallback((GoogleMap.IOnMapLoadedCallback)this);
                    this.SetupSurfaceView();
                }
                if (this.MapReady != null)
                {
                    this.MapReady(this.mapView);
                }
            };
            this.isRequestingMap = true;
            this.mapView.GetMapAsync((IOnMapReadyCallback)callback);
        }
        
        public override void OnResume()
        {
            base.OnResume();
            if (!Pelvedor.AndroidExtensions.aje(this.mapView))
            {
                this.ResumeMap();
                // Moves the camera back around CameraLocation on every resume when a marker is
                // wanted.
                this.UpdateMarker();
            }
        }
        
        /// <summary>
        /// With saved state, the map was already resumed in OnCreateView. Pausing it here lets the
        /// ResumeMap call in OnResume act again, since ResumeMap does nothing while isResumed is
        /// set.
        /// </summary>
        public override void OnViewStateRestored(Bundle savedInstanceState)
        {
            base.OnViewStateRestored(savedInstanceState);
            if ((object)savedInstanceState != null)
            {
                if (!Pelvedor.AndroidExtensions.aje(this.mapView))
                {
                    this.PauseMap();
                    this.UpdateMarker();
                }
            }
        }
        
        public override void OnPause()
        {
            base.OnPause();
            this.PauseMap();
        }
        
        /// <summary>
        /// Clears the view and map so the next OnCreateView builds a new view and requests a new
        /// map; isResumed, isMapLoaded and pendingCameraAction keep their values.
        /// </summary>
        public override void OnDestroyView()
        {
            if (!Pelvedor.AndroidExtensions.aje(this.mapView))
            {
                this.mapView.OnDestroy();
            }
            this.mapView = null;
            this.map = null;
            base.OnDestroyView();
        }
        
        public override void OnLowMemory()
        {
            if (!Pelvedor.AndroidExtensions.aje(this.mapView))
            {
                this.mapView.OnLowMemory();
            }
            base.OnLowMemory();
        }
        
        public void OnMapClick(LatLng p0)
        {
            FE.Z(this.MapClicked, p0);
        }
        
        /// <summary>
        /// Runs the stored camera update, if any, once and then drops it.
        /// </summary>
        public void OnMapLoaded()
        {
            this.IsMapLoaded = true;
            FE.X(this.pendingCameraAction);
            this.pendingCameraAction = null;
        }
        
        private void OnMapClicked(LatLng point)
        {
            this.ShowDetails();
        }
        
        /// <summary>
        /// Reports the camera location, because a click listener on the surface receives no map
        /// coordinate.
        /// </summary>
        private void OnSurfaceViewClick(global::Android.Views.View view)
        {
            this.OnMapClick(this.CameraLocation);
        }
    }
}
