/*
 * Hosts a Google Maps MapView in a fragment, draws a marker and optional circle at Location, and
 * opens a detail screen when the map is clicked. OnCreateView creates or reuses the view, forwards
 * the lifecycle to it and calls RequestMap, whose asynchronous callback stores the GoogleMap,
 * registers for OnMapLoaded and calls UpdateMap. Camera moves asked for before OnMapLoaded are
 * held in pendingCameraAction and run once loading ends. ResumeMap and PauseMap share the
 * isResumed flag, so each forwards to the MapView once per state change. Zoom, Location and
 * AddMarkerToCenter are written to the saved-instance bundle and read back in OnCreate.
 */
using Android.Gms.Common;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Views;

using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V4.App;

namespace A
{
    internal sealed class LocationMapFragment : TA, GoogleMap.IOnMapClickListener, GoogleMap.IOnMapLoadedCallback
    {
        #region Classes
        private sealed class InnerMapView : Android.Gms.Maps.MapView
        {
            public InnerMapView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public InnerMapView(Android.Content.Context context) : base(context)
            {
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
            }
        }
        #endregion
        #region Fields
        /// <summary>
        /// Invoked after every map callback with the view, even when AndroidExtensions.V rejects
        /// the returned map.
        /// </summary>
        public Action<Android.Gms.Maps.MapView> MapReady;
        /// <summary>
        /// The parameterless constructor points this at OnMapClicked, which calls ShowDetail;
        /// replacing it replaces the detail behaviour for both map taps and pre-JellyBean surface
        /// clicks.
        /// </summary>
        public Action<LatLng> MapClicked;
        private bool addMarkerToCenter;
        private bool detailEnabled;

        private string detailTitle;
        private string detailSubtitle;
        private string detailAddress;
        private LatLng detailLocation;
        private FQE applicationItem;

        /// <summary>
        /// Set true only by OnMapLoaded; once true, MoveCamera hands moves to HM.RE instead of
        /// queuing them.
        /// </summary>
        private bool isMapLoaded;

        private Android.Gms.Maps.MapView mapView;

        private GoogleMap map;

        private LatLng location;

        /// <summary>
        /// Not a map zoom level: UpdateMap uses Zoom * 1000 as the half-width in metres of the area
        /// to fit, so the default 15 gives 15000 m on each side. Setting it does not redraw; only
        /// the Location setter does.
        /// </summary>
        private float zoom;

        private bool isResumed;

        private Android.Views.SurfaceView surfaceView;

        private CircleOptions circleOptions;

        /// <summary>
        /// Holds one deferred move, so a second MoveCamera before the map loads replaces the first.
        /// </summary>
        private Action pendingCameraAction;

        /// <summary>
        /// Created or found on the first ShowDetail from whichever item was current then, and
        /// reused afterwards with fresh arguments.
        /// </summary>
        private FQE detailItem;

        /// <summary>
        /// Blocks a second GetMapAsync while one is outstanding; the callback clears it.
        /// </summary>
        private bool isMapRequested;
        #endregion
        #region Properties
        public Android.Gms.Maps.MapView MapView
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
        public LatLng Location
        {
            get
            {
                return this.location;
            }
            set
            {
                this.location = value;
                // Redraws at once; UpdateMap returns early while the map is not yet available or
                // AddMarkerToCenter is false.
                UpdateMap();
            }
        }
        public float Zoom
        {
            get
            {
                return this.zoom;
            }
            set
            {
                this.zoom = value;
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
                return this.detailAddress;
            }
            set
            {
                this.detailAddress = value;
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
        internal FQE ApplicationItem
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
        #endregion
        #region Ctor
        public LocationMapFragment(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public LocationMapFragment()
        {
            DetailEnabled = true;
            MapClicked = new Action<LatLng>(OnMapClicked);
        }

        /// <summary>
        /// Chains to the parameterless constructor for its defaults, then writes the location field
        /// directly so no redraw is attempted before a map exists.
        /// </summary>
        public LocationMapFragment(LatLng location, float zoom = 15f, bool addMarkerToCenter = true) : this()
        {
            this.zoom = zoom;
            this.location = location;
            this.AddMarkerToCenter = addMarkerToCenter;
        }
        #endregion
        #region Methods
        #region Android
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // On a fresh start the bundle is null and the constructor's values stand; the keys
            // read here must match those written in OnSaveInstanceState.
            if (savedInstanceState != null)
            {
                this.zoom = savedInstanceState.GetFloat(HRV.W(292271));
                this.location = savedInstanceState.GetParcelable(HRV.W(292280)) as Android.Gms.Maps.Model.LatLng;
                this.AddMarkerToCenter = savedInstanceState.GetBoolean(HRV.W(292293));
            }
        }

        public override void OnSaveInstanceState(Android.OS.Bundle outState)
        {
            outState.PutFloat(HRV.W(292271), this.Zoom);
            outState.PutParcelable(HRV.W(292280), (Android.OS.IParcelable)this.Location);
            outState.PutBoolean(HRV.W(292293), this.AddMarkerToCenter);
            base.OnSaveInstanceState(outState);
        }
        #endregion

        /// <summary>
        /// A null item is logged through MV.G and leaves any earlier detail settings unchanged.
        /// </summary>
        internal void SetDetail(FQE item, LatLng location = null, string address = null, string title = null, string subtitle = null)
        {
            if (item == null)
            {
                MV.G(HRV.W(292328), new object[0]);
                return;
            }
            // Without an explicit location, one is built only when both item fields parse through
            // JTE.W; otherwise it stays null and ShowDetail falls back to Location.
            if (location == null)
            {
                double latitude;
                if (JTE.W(item[HRV.W(62864)], out latitude))
                {
                    double longitude;
                    if (JTE.W(item[HRV.W(62881)], out longitude))
                    {
                        location = new LatLng(latitude, longitude);
                    }
                }
            }
            DetailEnabled = true;
            ApplicationItem = item;
            DetailLocation = location;
            DetailAdress = address ?? (ApplicationItem[HRV.W(34893)] ?? string.Empty);
            // The title prefers the same item field as the address, then the item's Caption.
            DetailTitle = title ?? (ApplicationItem[HRV.W(34893)] ?? ApplicationItem.Caption);
            DetailSubtitle = subtitle;
        }

        /// <summary>
        /// Deferred moves pass through HM.RE as well, so loaded and not-yet-loaded paths reach
        /// ApplyCamera the same way.
        /// </summary>
        internal void MoveCamera(Android.Gms.Maps.CameraUpdate update, bool animated = false)
        {
            if (this.IsMapLoaded)
            {
                HM.RE(delegate ()
                {
                    this.ApplyCamera(update, animated);
                });
                return;
            }
            this.pendingCameraAction = delegate ()
            {
                HM.RE(delegate ()
                {
                    this.ApplyCamera(update, animated);
                });
            };
        }

        /// <summary>
        /// Skips the update when AndroidExtensions.V reports true for it, and applies it only while
        /// the map is not disposed.
        /// </summary>
        private void ApplyCamera(CameraUpdate update, bool animated = false)
        {
            try
            {
                if (Pelvedor.AndroidExtensions.V(update))
                {
                    return;
                }
                Pelvedor.AndroidExtensions.NotDisposed<GoogleMap>(this.Map, delegate (GoogleMap googleMap)
                {
                    if (animated)
                    {
                        googleMap.AnimateCamera(update);
                        return;
                    }
                    googleMap.MoveCamera(update);
                });
            }
            catch (Java.Lang.IllegalStateException)
            {
                // NewLatLngBounds with padding throws IllegalStateException when the map has not
                // been laid out yet; the move is retried through MoveCamera on the MapView while
                // it is not destroyed.
                Pelvedor.AndroidExtensions.NotDestroyed<Android.Gms.Maps.MapView>(this.MapView, delegate (Android.Gms.Maps.MapView view)
                {
                    Pelvedor.AndroidExtensions.V(view, delegate ()
                    {
                        this.MoveCamera(update, animated);
                    }, true);
                });
            }
            catch (System.Exception exception)
            {
                // Any other failure is logged and swallowed, so a bad camera update never escapes
                // to the caller.
                MV.IE(HRV.W(282852), new object[0]);
                Pelvedor.AndroidExtensions.Debug(exception, null, true, false);
            }
        }

        /// <summary>
        /// Clear removes every marker, circle and overlay on the map, including ones added
        /// elsewhere, before the centre marker and circle are redrawn.
        /// </summary>
        private void UpdateMap()
        {
            if (this.Map == null || !this.AddMarkerToCenter)
            {
                return;
            }
            this.Map.Clear();
            this.Map.AddMarker(new Android.Gms.Maps.Model.MarkerOptions().SetPosition(this.Location));
            if (this.circleOptions != null)
            {
                this.Map.AddCircle(this.circleOptions);
            }
            LatLngBounds.Builder builder = new LatLngBounds.Builder();
            // For Zoom 15 the radius is 15000 m; the four corners from GetBoundingBox fix the
            // bounds, which the camera then fits with 100 px padding and no animation.
            AX.I<LatLng>(this.GetBoundingBox(this.Location, (int)(this.Zoom * 1000f)), point => builder.Include(point), 0, int.MaxValue);
            LatLngBounds bounds = builder.Build();
            MoveCamera(Android.Gms.Maps.CameraUpdateFactory.NewLatLngBounds(bounds, 100), false);
            this.Map.SetOnMapClickListener(this);
        }

        /// <summary>
        /// Returns the south-west, south-east, north-east and north-west corners of a square around
        /// center. A longitude degree shrinks with the cosine of latitude: for 15000 m, the
        /// latitude delta is 15 / 110.574235 ≈ 0.1357°, and at 60° latitude (cos = 0.5) the
        /// longitude delta is 15 / 55.286 ≈ 0.2713°.
        /// </summary>
        private LatLng[] GetBoundingBox(LatLng center, int radiusMeters)
        {
            double distance = (double)radiusMeters / 1000.0;
            double latitudeRadians = 0.017453292519943295 * center.Latitude;
            double kmPerDegreeLatitude = 110.574235;
            double kmPerDegreeLongitude = 110.572833 * System.Math.Cos(latitudeRadians);
            double latitudeDelta = distance / kmPerDegreeLatitude;
            double longitudeDelta = distance / kmPerDegreeLongitude;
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

        /// <summary>
        /// Only stores the circle (radius in metres, 50 by default); it appears on the next
        /// UpdateMap. The fill passes a ZZ.U colour and 0.5f through FX.I, and the stroke uses
        /// another ZZ.U colour at width 0.5.
        /// </summary>
        internal void SetCircle(LatLng center, double radius = 50.0)
        {
            this.circleOptions = new CircleOptions().InvokeCenter(center).InvokeRadius(radius).InvokeFillColor((int)FX.I(ZZ.U[HRV.W(25343)], 0.5f)).InvokeStrokeColor((int)ZZ.U[HRV.W(16309)]).InvokeStrokeWidth(0.5f);
        }

        /// <summary>
        /// The detail target is DetailLocation, else Location; nothing happens without one, when
        /// DetailEnabled is false, or when neither ApplicationItem nor ILE.RE gives an item.
        /// </summary>
        private void ShowDetail()
        {
            LatLng targetLocation = this.DetailLocation ?? this.Location;
            if (targetLocation == null || !this.DetailEnabled)
            {
                return;
            }
            FQE item = this.ApplicationItem ?? ILE.RE;
            if (item == null)
            {
                return;
            }
            if (this.detailItem == null)
            {
                // Reuses the first child whose controller is HIE; otherwise item.TK makes one from
                // the address.
                if (item.Children != null && Enumerable.Count<FQE>(item.Children, child => child.ControllerType == typeof(HIE)) > 0)
                {
                    this.detailItem = Enumerable.FirstOrDefault<FQE>(item.Children, child => child.ControllerType == typeof(HIE));
                }
                else
                {
                    this.detailItem = item.TK(this.DetailAdress ?? string.Empty, typeof(HIE), true, null, new KeyValuePair<string, string>[0]);
                }
            }
            // Clearing the arguments each time keeps values from an earlier detail from leaking
            // into this one.
            if (this.detailItem.Arguments == null)
            {
                this.detailItem.Arguments = new Dictionary<string, object>();
            }
            else
            {
                this.detailItem.Arguments.Clear();
            }
            this.detailItem.Caption = (this.DetailTitle ?? item.Caption);
            this.detailItem.Arguments[HRV.W(16342)] = (this.DetailTitle ?? item.Caption);
            this.detailItem.Arguments[HRV.W(292417)] = (object)this.DetailSubtitle;
            this.detailItem.Arguments[HRV.W(16534)] = targetLocation.Latitude;
            this.detailItem.Arguments[HRV.W(16558)] = targetLocation.Longitude;
            this.detailItem.Arguments[HRV.W(34893)] = (object)(this.DetailAdress ?? string.Empty);
            // Starts the activity built by HM.QE for the filled-in detail item.
            base.StartActivity(HM.QE(base.Activity, this.detailItem));
        }

        /// <summary>
        /// Depth-first search that descends into each child group before testing the child itself,
        /// returning the first SurfaceView found or null.
        /// </summary>
        private Android.Views.SurfaceView FindSurfaceView(Android.Views.ViewGroup parent)
        {
            int childCount = parent.ChildCount;
            for (int i = 0; i < childCount; i++)
            {
                Android.Views.View child = parent.GetChildAt(i);
                if (child is Android.Views.ViewGroup)
                {
                    Android.Views.SurfaceView surfaceView = this.FindSurfaceView(child as Android.Views.ViewGroup);
                    if (surfaceView != null)
                    {
                        return surfaceView;
                    }
                }
                if (child is Android.Views.SurfaceView)
                {
                    return child as Android.Views.SurfaceView;
                }
            }
            return null;
        }

        private void ConfigureSurface()
        {
            if (Pelvedor.AndroidExtensions.aje(this.mapView))
            {
                return;
            }
            // Below JellyBean, the map's surface is raised above other views, made translucent and
            // given a click handler that forwards clicks to OnMapClick.
            if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.JellyBean)
            {
                this.surfaceView = this.FindSurfaceView(this.mapView);
                if (this.surfaceView != null)
                {
                    this.surfaceView.SetZOrderOnTop(true);
                    this.surfaceView.Holder.SetFormat(Android.Graphics.Format.Translucent);
                    this.surfaceView.SetOnClickListener(new TKV(new Action<Android.Views.View>(this.OnSurfaceClick)));
                    // Map is still null on first creation, since RequestMap is asynchronous, so
                    // the buttons are turned off again once the map arrives.
                    if (this.Map != null)
                    {
                        this.Map.UiSettings.MyLocationButtonEnabled = false;
                        this.Map.UiSettings.ZoomControlsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Running it twice forwards OnResume once; the flag is set even when aje reports true for
        /// mapView and nothing is forwarded.
        /// </summary>
        internal void ResumeMap()
        {
            if (!this.isResumed)
            {
                if (!Pelvedor.AndroidExtensions.aje(this.mapView))
                {
                    this.mapView.OnResume();
                    if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.JellyBean)
                    {
                        Pelvedor.AndroidExtensions.NotDestroyed<Android.Views.SurfaceView, ViewStates>(this.surfaceView, view => view.Visibility = ViewStates.Visible);
                    }
                }
                this.isResumed = true;
            }
        }

        internal void PauseMap()
        {
            if (this.isResumed)
            {
                if (!Pelvedor.AndroidExtensions.aje(this.mapView))
                {
                    this.mapView.OnPause();
                    if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.JellyBean)
                    {
                        Pelvedor.AndroidExtensions.NotDestroyed<Android.Views.SurfaceView, ViewStates>(this.surfaceView, view => view.Visibility = ViewStates.Invisible);
                    }
                }
                this.isResumed = false;
            }
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // Keeps an existing map view unless aje reports true for it, and otherwise builds a
            // new one.
            this.mapView = !Pelvedor.AndroidExtensions.aje(this.mapView) ? this.mapView : new InnerMapView(this.Activity);
            // The MapView needs OnCreate before OnResume, so this order must hold.
            this.mapView.OnCreate(savedInstanceState);
            this.ResumeMap();
            try
            {
                // Failure to initialise Play Services is ignored and the view is still returned.
                MapsInitializer.Initialize(this.Activity);
            }
            catch (GooglePlayServicesNotAvailableException)
            {
            }
            this.RequestMap();
            this.ConfigureSurface();
            return this.mapView;
        }

        /// <summary>
        /// Nothing happens when a map is already held or a request is pending.
        /// </summary>
        private void RequestMap()
        {
            if (this.map != null || this.isMapRequested)
            {
                return;
            }
            VOW callback = new VOW();
            callback.W += new System.EventHandler(delegate (object sender, EventArgs e)
            {
                this.isMapRequested = false;
                this.map = callback.Map;
                // Map setup runs only when AndroidExtensions.V does not reject the map; MapReady
                // fires either way.
                if (!Pelvedor.AndroidExtensions.V(this.map))
                {
                    this.map.SetOnMapLoadedCallback(this);
                    this.ConfigureSurface();
                    this.UpdateMap();
                }
                if (this.MapReady != null)
                {
                    this.MapReady(this.mapView);
                }
            });
            // Set before GetMapAsync, so a callback that arrives at once still clears it
            // afterwards.
            this.isMapRequested = true;
            this.mapView.GetMapAsync(callback);
        }

        public override void OnResume()
        {
            base.OnResume();
            if (!Pelvedor.AndroidExtensions.aje(this.mapView))
            {
                this.ResumeMap();
                this.UpdateMap();
            }
        }

        /// <summary>
        /// Only when restoring from saved state: the map view is paused and redrawn, and OnResume
        /// resumes it later.
        /// </summary>
        public override void OnViewStateRestored(Android.OS.Bundle savedInstanceState)
        {
            base.OnViewStateRestored(savedInstanceState);
            if (savedInstanceState != null)
            {
                if (!Pelvedor.AndroidExtensions.aje(this.mapView))
                {
                    this.PauseMap();
                    this.UpdateMap();
                }
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            this.PauseMap();
        }

        public override void OnDestroyView()
        {
            if (!Pelvedor.AndroidExtensions.aje(this.mapView))
            {
                this.mapView.OnDestroy();
            }
            // Dropping both references lets the next OnCreateView build a new view and RequestMap
            // ask for a new map.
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
            AX.W<LatLng>(this.MapClicked, p0);
        }

        /// <summary>
        /// Runs the queued camera move, if any, then clears it so it cannot run twice.
        /// </summary>
        public void OnMapLoaded()
        {
            this.IsMapLoaded = true;
            AX.I(this.pendingCameraAction);
            this.pendingCameraAction = null;
        }

        private void OnMapClicked(LatLng point)
        {
            this.ShowDetail();
        }

        /// <summary>
        /// A surface click has no coordinates, so the current Location is passed as the clicked
        /// point.
        /// </summary>
        private void OnSurfaceClick(Android.Views.View view)
        {
            this.OnMapClick(this.Location);
        }
        #endregion
    }
}
