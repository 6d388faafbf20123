/*
 * Hosts a Google map inside a FrameLayout, keeps a list of annotations and draws them as markers,
 * sets the map's gestures and location button, and moves the camera to frame the markers and, in
 * some cases, the user's location. Setup creates the map fragment and attaches it once layout
 * runs. When the fragment reports its map view, Loaded becomes true and Update runs SetupMap,
 * PopulateMarkers and UpdateZoomLevel, then registers this view as the map's listener.
 * AddAnnotation, RemoveAnnotations and the ZoomLevel setter change state and request a redraw, but
 * nothing reaches the map until Loaded is true. Map callbacks are passed on as this view's events,
 * and a map click opens a detail map activity.
 */
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Controls;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelvedor
{
    internal class DWMapView : FrameLayout, GoogleMap.IOnInfoWindowClickListener, GoogleMap.IOnMapClickListener, GoogleMap.IOnMapLongClickListener, GoogleMap.IOnMarkerDragListener, GoogleMap.IOnMyLocationButtonClickListener, ILayoutTemplateControl
    {
        /// <summary>
        /// Backing field for ShowsUserLocation. The setter only applies changes, and SetupMap reads
        /// it on every Update.
        /// </summary>
        internal bool _ShowsUserLocation;
        /// <summary>
        /// A weak reference, so holding the parent fragment here does not keep it alive. Setup
        /// reads it to choose where the map fragment is attached.
        /// </summary>
        private System.WeakReference<global::Android.Support.V4.App.Fragment> _parent;

        private Pelvedor.Controls.MapFragment _mapFragment;
        /// <summary>
        /// Single source of truth for the markers. PopulateMarkers clears the map and rebuilds
        /// every marker from this list.
        /// </summary>
        private List<Annotation> _annotations;

        /// <summary>
        /// One map pin. Marker is filled in only after the pin has been added to the map, and it is
        /// replaced on each redraw.
        /// </summary>
        internal class Annotation
        {
            internal LatLng Position;
            internal string Title;
            internal string Description;
            internal Marker Marker;
            internal bool Draggable;
        }

        /// <summary>
        /// Latitude and Longitude fall back to 0 when LatLng is null, so handlers never get a null
        /// exception from them.
        /// </summary>
        internal class LocationEventArgs : EventArgs
        {
            public LatLng LatLng { get; set; }

            public double Latitude
            {
                get { return this.LatLng?.Latitude ?? 0; }
            }

            public double Longitude
            {
                get { return this.LatLng?.Longitude ?? 0; }
            }
        }

        /// <summary>
        /// LatLng is read from the marker each time it is accessed, so during a drag it gives the
        /// marker's current position.
        /// </summary>
        internal class MarkerDragEventArgs : EventArgs
        {
            public Marker Marker { get; set; }

            public LatLng LatLng
            {
                get { return this.Marker?.Position; }
            }

            public double Latitude
            {
                get { return this.LatLng?.Latitude ?? 0; }
            }

            public double Longitude
            {
                get { return this.LatLng?.Longitude ?? 0; }
            }
        }

        public event EventHandler<LocationEventArgs> MapLongClick;
        public event EventHandler<MarkerDragEventArgs> MarkerDrag;
        public event EventHandler<MarkerDragEventArgs> MarkerDragStart;
        public event EventHandler<MarkerDragEventArgs> MarkerDragEnd;
        public event EventHandler<LocationEventArgs> LocationButtonClick;

        internal bool ZoomEnabled { get; set; }
        internal bool ScrollEnabled { get; set; }

        /// <summary>
        /// Setting this to its current value does nothing. If the map is not ready yet, the value
        /// is only stored, and SetupMap applies it once the map loads.
        /// </summary>
        internal bool ShowsUserLocation
        {
            get { return this._ShowsUserLocation; }
            set
            {
                if (this._ShowsUserLocation != value)
                {
                    this._ShowsUserLocation = value;
                    if (this._mapFragment?.Map != null)
                        PermissionsManager.CheckPermission(Permissions.Location, result => this._mapFragment.Map.MyLocationEnabled = result.AllGranted && value);
                }
            }
        }

        /// <summary>
        /// Becomes true only in the fragment's OnMapView callback, set up in Setup. Update and the
        /// visibility handling do nothing until then.
        /// </summary>
        internal bool Loaded { get; private set; }

        internal global::Android.Support.V4.App.Fragment ParentFragment
        {
            get { return this._parent.GetTarget(); }
            set { this._parent = this._parent.SetTargetOrCreate(value); }
        }

        public DWMapView(Context context) : base(context)
        {
            this.Setup();
        }

        public DWMapView(Context context, global::Android.Support.V4.App.Fragment parent) : base(context)
        {
            // Stores the parent before Setup runs, so the layout callback in Setup can attach the
            // map fragment under it.
            this._parent = this._parent.SetTargetOrCreate(parent);
            this.Setup();
        }

        public DWMapView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Setup();
        }

        public DWMapView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.Setup();
        }

        public DWMapView(Context context, IControlDataBinding dataBinding) : base(context)
        {
            this.Binding = dataBinding;
            this.Setup();
        }

        /// <summary>
        /// The JNI handle constructor skips Setup, so a view made this way has no fragment or
        /// annotation list.
        /// </summary>
        public DWMapView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        /// <summary>
        /// Central redraw. Order matters: settings first, then markers, then camera, then
        /// listeners. Listeners are registered only after the map exists, and map click is added
        /// only when a detail-map request was made before loading.
        /// </summary>
        private void Update(bool updateCamera = true)
        {
            if (!this.Loaded || this.IsDestroyed())
                return;

            this.SetupMap();
            this.PopulateMarkers();

            if (updateCamera)
                this.UpdateZoomLevel();

            if (this._mapFragment.Map == null) return;

            this._mapFragment.Map.SetOnInfoWindowClickListener(this);
            if (this.shouldAddOnclickListener)
                this._mapFragment.Map.SetOnMapClickListener(this);
            this._mapFragment.Map.SetOnMapLongClickListener(this);
            this._mapFragment.Map.SetOnMarkerDragListener(this);
            this._mapFragment.Map.SetOnMyLocationButtonClickListener(this);
        }

        /// <summary>
        /// Applies the view's flags to the live map. It is called from Update, so flag changes made
        /// before loading take effect then.
        /// </summary>
        private void SetupMap()
        {
            var map = this._mapFragment.Map;
            var mapView = this._mapFragment.MapView;
            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if (map != null)
            {
                PermissionsManager.CheckPermission(Permissions.Location, permissions =>
                {
                    map.MyLocationEnabled = (permissions.AllGranted && this.ShowsUserLocation);
                    // The my-location button depends on ZoomEnabled, not ShowsUserLocation, and on
                    // the location permission.
                    map.UiSettings.MyLocationButtonEnabled = (permissions.AllGranted && this.ZoomEnabled);
                });
                // SetAllGesturesEnabled runs first so the zoom-gesture line after it can override
                // it. In the other order, ScrollEnabled would also control pinch zoom.
                map.UiSettings.SetAllGesturesEnabled(this.ScrollEnabled);
                map.UiSettings.ZoomControlsEnabled = this.ZoomEnabled;
                map.UiSettings.ZoomGesturesEnabled = this.ZoomEnabled;
            }
        }

        private void PopulateMarkers()
        {
            var map = this._mapFragment.Map;

            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if (map == null) return;

            var mapView = this._mapFragment.MapView;

            // Clear removes every marker, so the markers are rebuilt and each annotation's Marker
            // reference is replaced on every call.
            map.Clear();
            if (!this._annotations.IsNullOrEmpty())
                this.CreateMapOverlay(this._annotations);
        }

        /// <summary>
        /// PopulateMarkers passes no icon, so markerBitmap is null and markers use the map's
        /// default pin.
        /// </summary>
        private void CreateMapOverlay(List<Annotation> annotations, Drawable icon = null)
        {
            Arg.NotNull(annotations);

            var markerBitmap = this.CreateMarkerBitmap(icon);

            foreach (var annotation in annotations)
            {
                var marker = this.CreateMarker(annotation, markerBitmap);
                if (marker != null)
                {
                    annotation.Marker = this._mapFragment.Map.AddMarker(marker);
                }
            }
        }

        private Bitmap CreateMarkerBitmap(Drawable icon)
        {
            if (icon == null) return null;

            // The icon is scaled to a 40-dip square, so it looks the same size on screens of
            // different density.
            var markerSize = 40.Dip();

            BitmapDrawable markerResource = ImageUtils.ResizeImage(icon, markerSize, markerSize, false);

            if (markerResource == null)
                return null;

            return markerResource.Bitmap;
        }
        /// <summary>
        /// Creates the marker.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="icon">The icon.</param>
        /// <returns></returns>
        private MarkerOptions CreateMarker(Annotation item, Bitmap icon = null)
        {
            Arg.NotNull(item);
            Arg.NotNull(item.Position);

            // The description is normalized for the snippet: null becomes empty, entities are
            // decoded, newlines are dropped and tags are stripped. Decoding runs before tag
            // removal. The text then goes through ConvertRtl and ToSlugDotted(40).
            var description = item.Description
                .EmptyIfNull()
                .HtmlDecode()
                .Replace("\n", "")
                .RemoveHtmlTags()
                .ConvertRtl()
                .ToSlugDotted(40);

            var markerOptions = new MarkerOptions()
                .SetPosition(item.Position)
                .SetTitle(item.Title.EmptyIfNull().ConvertRtl())
                .SetSnippet(description)
                .Draggable(item.Draggable);
            if (icon != null)
                markerOptions.InvokeIcon(BitmapDescriptorFactory.FromBitmap(icon));
            return markerOptions;
        }

        /// <summary>
        /// Frames the first annotation with the zoom-scaled box from the one-argument
        /// GetBoundingBox and 100 px of padding. Callers check that exactly one annotation exists.
        /// </summary>
        private void LoadMapForOneAnnotation()
        {
            var builder = new LatLngBounds.Builder();
            this.GetBoundingBox(this._annotations[0].Position)
                .ForEach(pos =>
                {
                    builder.Include(pos);
                });

            LatLngBounds bounds = builder.Build();
            _mapFragment.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, 100), false);
        }

        /// <summary>
        /// If any annotation is within spanInMeters of coordinate, the camera frames only those
        /// nearby annotations and the method returns true. Otherwise nothing moves and it returns
        /// false. Distances are cut to whole meters before the comparison.
        /// </summary>
        private bool TryToAdjustVisibleRegion(Location coordinate, int spanInMeters)
        {
            // One Location object is reused and its fields are overwritten for each annotation.
            // This avoids making a new object per distance check.
            var destination = new Location("Destination");
            if (this._annotations.Any(annotation =>
            {
                destination.Latitude = annotation.Position.Latitude;
                destination.Longitude = annotation.Position.Longitude;

                var distance = (int)coordinate.DistanceTo(destination);
                return distance <= spanInMeters;
            }))
            {
                var hasIncludedLocation = false;
                var builder = new LatLngBounds.Builder();
                // The Where clause repeats the Any test. All, whose predicate always returns true,
                // is used only to walk every match and add it to the bounds.
                this._annotations.Where(annotation =>
                    {
                        destination.Latitude = annotation.Position.Latitude;
                        destination.Longitude = annotation.Position.Longitude;

                        var distance = (int)coordinate.DistanceTo(destination);
                        return distance <= spanInMeters;

                    })
                    .All(x =>
                    {
                        builder.Include(x.Position);
                        hasIncludedLocation = true;
                        return true;
                    });

                if (hasIncludedLocation)
                {
                    this.MoveCamera(builder.Build(), false);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// NotDisposed guards the camera move, and bounds get 100 px of screen padding.
        /// </summary>
        private void MoveCamera(LatLngBounds bounds, bool animate = false)
        {
            this._mapFragment
                .NotDisposed(m => m.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, 100), animate));
        }

        /// <summary>
        /// Builds the camera update for all non-null annotations, and adds the user's position when
        /// includeUserLocation is set and the location is non-zero. It also returns the bounds
        /// through boundsRegion, so a caller can measure the region before deciding whether to
        /// include the user.
        /// </summary>
        private CameraUpdate GetRegionForAnnotations(out LatLngBounds boundsRegion, bool includeUserLocation = false)
        {
            Arg.NotNull("annotations", this._annotations);
            // This uses the synchronous MyLocation, while UpdateZoomLevel awaits GetLocationAsync.
            // The two can differ.
            var location = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IUserLocationService>().MyLocation;

            var points = this._annotations
               .Where(annotation => annotation != null)
               .Select(annotation => annotation.Position)
               .ToList();

            // A latitude or longitude of exactly 0 counts as no location.
            var locationNotEmpty = location != null && location.Latitude != 0 && location.Longitude != 0;
            if (includeUserLocation && locationNotEmpty)
                points.Add(new LatLng(location.Latitude, location.Longitude));

            var builder = new LatLngBounds.Builder();

            // With no points, the camera centers on the user's location at zoom 4 instead of
            // building bounds.
            if (points.Count == 0)
            {
                builder.Include(new LatLng(location.Latitude, location.Longitude));
                boundsRegion = builder.Build();
                return CameraUpdateFactory.NewLatLngZoom(boundsRegion.Center, 4);
            }

            foreach (var point in points)
            {
                builder.Include(point);
            }

            if (points.Count == 1)
            { 
                // Padding around single annotation is 2,000m
                var padding = this.ZoomLevel > 0 ? this.ZoomLevel : DEFAULT_ZOOM_LEVEL;
                this.GetBoundingBox(points[0], padding * 1000)
                     .ForEach(pos =>
                     {
                         builder.Include(pos);
                     });
            }

            boundsRegion = builder.Build();
            return CameraUpdateFactory.NewLatLngBounds(boundsRegion, 100);
        }

        private const int DEFAULT_ZOOM_LEVEL = 2;

        /// <summary>
        /// These are static, so changing them affects the bounding boxes of every DWMapView
        /// instance.
        /// </summary>
        internal static int dividerValueLat = 5;
        internal static int dividerValueLong = 3;
        internal static int dividerValue = 25;
        /// <summary>
        /// Returns the four corners of a box around position whose size grows with ZoomLevel, used
        /// for a single annotation. For example, with ZoomLevel 0 the padding is 2 and the divider
        /// is 100, so latitude moves 0.36/(100*5)*2 = 0.00144 and longitude 0.72/(100*3)*2 =
        /// 0.0048.
        /// </summary>
        private LatLng[] GetBoundingBox(LatLng position)
        {
            var padding = this.ZoomLevel > 0 ? this.ZoomLevel : DEFAULT_ZOOM_LEVEL;

            // Despite the variable names, these offsets are added straight to degrees in the lines
            // below.
            var latitudeDistanceInKilometers = ((0.36 / (this.GetZoomDivider() * dividerValueLat)) * padding);
            var longitudeDistanceInKilometers = ((0.72 / (this.GetZoomDivider() * dividerValueLong)) * padding);

            double offsetLatitudeMin = position.Latitude - latitudeDistanceInKilometers;
            double offsetLongitudeMin = position.Longitude - longitudeDistanceInKilometers;

            double offsetLatitudeMax = position.Latitude + latitudeDistanceInKilometers;
            double offsetLongitudeMax = position.Longitude + longitudeDistanceInKilometers;
            LatLng point1 = new LatLng(offsetLatitudeMin, offsetLongitudeMin);
            LatLng point3 = new LatLng(offsetLatitudeMin, offsetLongitudeMax);
            LatLng point2 = new LatLng(offsetLatitudeMax, offsetLongitudeMax);
            LatLng point4 = new LatLng(offsetLatitudeMax, offsetLongitudeMin);

            // All four corners are returned so a bounds builder that includes them covers the
            // whole rectangle.
            return new[] { point1, point3, point2, point4 };
        }

        /// <summary>
        /// Gets the bounding box for the point passed in meters.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="distanceInMeters">The distance in meters.</param>
        /// <returns></returns>
        private LatLng[] GetBoundingBox(LatLng position, int distanceInMeters)
        {
            //Padding around an annotation
            var latitudeDistanceInKilometers = distanceInMeters / 1000.0;
            // Multiplying by 0.017453292519943295 turns degrees into radians for Math.Cos.
            var lat = 0.017453292519943295 * position.Latitude;
            var latResult = 110.574235;
            var latResultT = 110.572833 * System.Math.Cos(lat);
            // Kilometers divided by these constants gives an offset in degrees. The longitude
            // divisor shrinks by cos(latitude). For 2000 m at the equator, both offsets are about
            // 0.0181 degrees, while at latitude 60 the longitude offset doubles to about 0.0362.
            var result = latitudeDistanceInKilometers / latResult;
            var result2 = latitudeDistanceInKilometers / latResultT;

            double offsetLatitudeMin = position.Latitude - result;
            double offsetLongitudeMin = position.Longitude - result2;

            double offsetLatitudeMax = position.Latitude + result;
            double offsetLongitudeMax = position.Longitude + result2;
            LatLng point1 = new LatLng(offsetLatitudeMin, offsetLongitudeMin);
            LatLng point3 = new LatLng(offsetLatitudeMin, offsetLongitudeMax);
            LatLng point2 = new LatLng(offsetLatitudeMax, offsetLongitudeMax);
            LatLng point4 = new LatLng(offsetLatitudeMax, offsetLongitudeMin);

            return new[] { point1, point3, point2, point4 };
        }

        /// <summary>
        /// The detail item is created once and reused. Its arguments are cleared on each call so
        /// values from an earlier open do not carry over.
        /// </summary>
        private void OpenDetailMapview()
        {
            if (this.childDetailMap == null)
            {
                this.childDetailMap = AppData.CurrentItem.CreateChild(string.Empty, typeof(MapviewActivity));
            }
            if (this.childDetailMap.Arguments == null)
            {
                this.childDetailMap.Arguments = new Dictionary<string, object>();
            }
            else
            {
                this.childDetailMap.Arguments.Clear();
            }

            var annotation = this._annotations.FirstOrDefault();
            if (annotation != null)
            {
                this.childDetailMap.Caption = annotation.Title;
                this.childDetailMap.Arguments["title"] = annotation.Title;
                // This uses the marker's live position, so a dragged pin opens at its new place.
                // Annotation.Position is not updated by drags.
                this.childDetailMap.Arguments["position"] = annotation.Marker.Position;
                this.childDetailMap.Arguments["zoomlevel"] = this._mapFragment.Zoom;
            }

            UIManager.StartActivity(this.childDetailMap);
        }

        /// <summary>
        /// Calls Update(false), so the markers are removed but the camera stays where it is.
        /// </summary>
        public void RemoveAnnotations()
        {
            this._annotations.NotNull(a => a.Clear());
            this.Update(false);
        }



        public event Action OnDispose;
        /// <summary>
        /// Subscribers to OnDispose run before their handlers are removed. The map listeners are
        /// then detached so the map stops calling back into this view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.OnDispose.Dispatch();
                this.OnDispose.Unwire();
                this.OnDispose = null;

                this._mapFragment
                    .NotDisposed(m =>
                    {
                        m.OnClick = null;

                        m.Map.NotDisposed(x =>
                        {
                            x.SetOnMapLoadedCallback(null);
                            x.SetOnInfoWindowClickListener(null);
                            x.SetOnMapLongClickListener(null);
                            x.SetOnMarkerDragListener(null);
                            x.SetOnMyLocationButtonClickListener(null);
                        });
                    });

                this.MapLongClick.Unwire();
                this.MarkerDrag.Unwire();
                this.MarkerDragStart.Unwire();
                this.MarkerDragEnd.Unwire();
                this.LocationButtonClick.Unwire();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The setter redraws the camera at once. If the map is not ready, UpdateZoomLevel returns
        /// early and a later Update applies the value.
        /// </summary>
        internal int ZoomLevel
        {
            get
            {
                return this.zoomLevel;
            }
            set
            {
                this.zoomLevel = value;
                this.UpdateZoomLevel();
            }
        }

        int zoomLevel;

        internal void AddAnnotation(double lat, double lng, string title, string subtitle, bool clearOther, bool updateCamera, bool draggable = false)
        {
            this.AddAnnotationInternal(lat, lng, title, subtitle, clearOther, updateCamera, draggable);
        }

        /// <summary>
        /// This overload always redraws the camera and makes a pin that cannot be dragged.
        /// </summary>
        internal void AddAnnotation(double lat, double lng, string title, string subtitle, bool clearOther)
        {
            this.AddAnnotationInternal(lat, lng, title, subtitle, clearOther);
        }

        /// <summary>
        /// With clearOther set, every existing pin is removed before the new one is added.
        /// updateCamera false keeps the current view.
        /// </summary>
        private void AddAnnotationInternal(double lat, double lng, string title, string subtitle, bool clearOther, bool updateCamera, bool draggable = false)
        {
            if (clearOther)
            {
                this._annotations.Clear();
            }

            this._annotations.Add(new Annotation()
            {
                Position = new LatLng(lat, lng),
                Title = title,
                Description = subtitle,
                Draggable = draggable
            });

            this.Update(updateCamera);
        }

        private void AddAnnotationInternal(double lat, double lng, string title, string subtitle, bool clearOther)
        {
            if (clearOther)
            {
                this._annotations.Clear();
            }

            this._annotations.Add(new Annotation()
            {
                Position = new LatLng(lat, lng),
                Title = title,
                Description = subtitle
            });

            this.Update();
        }

        /// <summary>
        /// Called when [visibility changed].
        /// </summary>
        /// <param name="changedView">The changed view.</param>
        /// <param name="visibility">The visibility.</param>
        protected override void OnVisibilityChanged(View changedView, ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);

            // this may get called twice once for itself and once for the container, there is no way to know which visibility change it refers too
            // so lets just see if the view that changed is us
            if (changedView != this) return;
            // The map is paused when the view is hidden and resumed when it is shown, but only
            // after the fragment has loaded.
            switch (visibility)
            {
                case ViewStates.Visible:
                    {
                        if (this.Loaded)
                            this._mapFragment.ResumeMap();
                    }
                    break;
                case ViewStates.Invisible:
                case ViewStates.Gone:
                    {
                        if (this.Loaded)
                            this._mapFragment.PauseMap();
                    }
                    break;
            }
        }

        /// <summary>
        /// The _apply zoom level on coordinate.
        /// </summary>
        /// <param name="lat">
        /// The lat.
        /// </param>
        /// <param name="lng">
        /// The lng.
        /// </param>
        private void ApplyZoomLevelOnCoordinate(double lat, double lng)
        {
            // NewLatLng recenters the camera on the coordinate and keeps the current zoom.
            this._mapFragment.MoveCamera(CameraUpdateFactory.NewLatLng(new LatLng(lat, lng)), false);
        }

        /// <summary>
        /// Chooses the camera framing. The choice depends on whether a non-zero user location is
        /// known, on ZoomLevel and on the number of annotations.
        /// </summary>
        private void UpdateZoomLevel()
        {
            if (this._mapFragment?.Map == null || this._mapFragment.MapView.IsDestroyed())
                return;

            // This runs through UIManager.Execute, so the camera moves below happen on the UI
            // thread, as the Maps API expects.
            UIManager.Execute(async () =>
            {
                var locationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IUserLocationService>();
                var location = await locationService.GetLocationAsync();
                LatLngBounds region;

                // With a known location and a positive ZoomLevel, the order is: a single pin, then
                // the pins within twice ZoomLevel kilometers, then the whole region. If ZoomLevel
                // is 0 or less, control goes to the final MoveCamera with the annotations only.
                if (location != null && location.Latitude != 0 && location.Longitude != 0)
                {
                    if (this.ZoomLevel > 0)
                    {
                        var userLocation = new Location("Destination");
                        userLocation.Latitude = location.Latitude;
                        userLocation.Longitude = location.Longitude;

                        if (this._annotations.Count == 1)
                        {
                            this.LoadMapForOneAnnotation();
                            return;
                        }

                        // The search radius is ZoomLevel*1000*2 meters, for example 6000 m when
                        // ZoomLevel is 3.
                        if (this.TryToAdjustVisibleRegion(userLocation, this.ZoomLevel * 1000 * 2))
                            return;

                        // This first call is made only to get the annotation bounds for the
                        // distance test below. Its camera update is discarded.
                        this.GetRegionForAnnotations(out region);
                        var longitudeDelta = region.Center.Longitude - location.Longitude;
                        var latitudeDelta = region.Center.Latitude - location.Latitude;
                        var regionSpan = System.Math.Max(
                            System.Math.Abs(region.Northeast.Latitude - region.Southwest.Latitude),
                            System.Math.Abs(region.Northeast.Longitude - region.Southwest.Longitude));
                        var distanceToRegion = System.Math.Sqrt(longitudeDelta * longitudeDelta + latitudeDelta * latitudeDelta);
                        // The user is included only when they are near the region, measured in
                        // degrees. For example, with a region span of 0.1 and the user 0.2 away,
                        // 0.2 ≤ 0.25, so the user's location is framed as well.
                        this._mapFragment.MoveCamera(this.GetRegionForAnnotations(out region, distanceToRegion <= regionSpan * 2.5), false);
                        return;
                    }
                }
                else
                {
                    // The handler removes itself when it fires, so one location fix triggers
                    // exactly one more UpdateZoomLevel run.
                    EventHandler<global::Android.Gms.Location.LocationEventArgs> handler = null;
                    handler = (sender, args) =>
                    {
                        locationService.LocationChanged -= handler;
                        this.UpdateZoomLevel();
                    };
                    locationService.LocationChanged += handler;

                    if (this.zoomLevel == 0)
                    {
                        this.GetRegionForAnnotations(out region);
                        // In this branch location may be null; it then counts as 0,0 here.
                        var longitudeDelta = region.Center.Longitude - (location?.Longitude ?? 0);
                        var latitudeDelta = region.Center.Latitude - (location?.Latitude ?? 0);
                        var regionSpan = System.Math.Max(
                            System.Math.Abs(region.Northeast.Latitude - region.Southwest.Latitude),
                            System.Math.Abs(region.Northeast.Longitude - region.Southwest.Longitude));
                        var distanceToRegion = System.Math.Sqrt(longitudeDelta * longitudeDelta + latitudeDelta * latitudeDelta);
                        this._mapFragment.MoveCamera(this.GetRegionForAnnotations(out region, distanceToRegion <= regionSpan * 2.5), false);
                        return;
                    }

                    // _annotations[0] is safe here because the count is exactly one.
                    if (this._annotations.Count == 1)
                    {
                        this.LoadMapForOneAnnotation();
                        return;
                    }
                }

                // Reached when the location is known but ZoomLevel is 0 or less, or when the
                // location is unknown, ZoomLevel is non-zero and the pin count is not one. It
                // frames the annotations without the user.
                this._mapFragment.MoveCamera(this.GetRegionForAnnotations(out region), false);
            });
        }

        #region Show Detail Map

        internal void UpdateShowDetailMap()
        {
            this.InternalEnableShowDetailMap();
        }

        private bool shouldAddOnclickListener = false;
        private ApplicationItem childDetailMap;
        /// <summary>
        /// Before loading, the request is only recorded in shouldAddOnclickListener, and Update
        /// registers the click listener later. After loading, the listener is set right away.
        /// </summary>
        private void InternalEnableShowDetailMap()
        {
            if (this.Loaded)
            {
                shouldAddOnclickListener = false;
                this._mapFragment.Map.SetOnMapClickListener(this);
            }
            else
            {
                shouldAddOnclickListener = true;
            }
        }

        public void OnInfoWindowClick(Marker p0)
        {
            if (this._annotations == null) return;

            var selectedAnnotation = this._annotations.FirstOrDefault(x => x.Marker.Id == p0.Id);
        }

        /// <summary>
        /// Any tap on the map opens the detail map. This listener is only set once a detail map has
        /// been requested.
        /// </summary>
        public void OnMapClick(LatLng p0)
        {
            this.OpenDetailMapview();
        }

        public void OnMapLongClick(LatLng p0)
        {
            this.MapLongClick
                .Dispatch(this, () => new LocationEventArgs {LatLng = p0});
        }

        public void OnMarkerDrag(Marker p0)
        {
            this.MarkerDrag
                .Dispatch(this, () => new MarkerDragEventArgs { Marker = p0 });
        }

        
        public void OnMarkerDragStart(Marker p0)
        {
            this.MarkerDragStart
                .Dispatch(this, () => new MarkerDragEventArgs { Marker = p0 });
        }

        public void OnMarkerDragEnd(Marker p0)
        {
            this.MarkerDragEnd
                .Dispatch(this, () => new MarkerDragEventArgs { Marker = p0 });
        }

        /// <summary>
        /// The location is fetched off the UI thread, and the event is raised back on it. Nothing
        /// is raised if the location is null. Returning true consumes the click, so the map does
        /// not run its own move to the user's location.
        /// </summary>
        public bool OnMyLocationButtonClick()
        {

            Task.Run(async () =>
            {

                var location = await Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IUserLocationService>().GetLocationAsync();
                var myLocation = location;
                if (myLocation == null) return;
                UIManager.Execute(() =>
                {
                    this.LocationButtonClick
                        .Dispatch(this, () => new LocationEventArgs { LatLng = new LatLng(myLocation.Latitude, myLocation.Longitude) });
                });
            });
            return true;
        }

        #endregion



        #region Private Methods

        /// <summary>
        /// Runs once per view, because later calls see _mapFragment is set. The fragment is
        /// attached only after layout, under the parent fragment when one is set and otherwise
        /// through the activity context.
        /// </summary>
        private void Setup()
        {
            if (this._mapFragment == null)
            {
                this._annotations = new List<Annotation>();
                this._mapFragment = new Pelvedor.Controls.MapFragment();
                this._mapFragment.OnMapView = view =>
                {
                    this.Loaded = true;
                    this.Update();
                };
                this.OnLayout(() =>
                {
                    this.NotDestroyed(v =>
                    {
                        var parent = this._parent.GetTarget();
                        if (parent != null)
                            v.AddFragment(parent, this._mapFragment, tag: "mapsFragment", context: this.Context as FragmentActivity);
                        else
                            v.AddFragment(this._mapFragment, context: this.Context as FragmentActivity);

                        // The root view is invalidated after attaching, so the map fragment's
                        // content gets drawn.
                        this.RootView.NotDestroyed(r => r.Invalidate());
                    });
                }, true);
            }
        }

        /// <summary>
        /// The integer division makes the divider drop by 10 for each full 25 ZoomLevel steps.
        /// ZoomLevel 0–24 gives 100, 25–49 gives 90, and from 250 up it gives the floor value of 1.
        /// </summary>
        internal double GetZoomDivider()
        {
            var zoomDiffXfactor = this.ZoomLevel / dividerValue;
            var marging = 100 - (10 * zoomDiffXfactor);
            return marging > 0 ? marging : 1;
        }


        #endregion


        /// <summary>
        /// Set by the data-binding constructor. It is not read anywhere in this class.
        /// </summary>
        public IControlDataBinding Binding { get; set; }

        public object Value { get; set; }
    }
}
