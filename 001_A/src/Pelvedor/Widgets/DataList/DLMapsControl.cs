/*
 * Shows list data as pins on a Google Map inside a fragment, and moves the camera to frame the
 * pins, the user's position or a configured radius. The map is fetched asynchronously when the
 * view is created or resumed. The fetched map gets a load callback, an info-window click listener
 * and clustering. When data changes, a background task runs, cancelling any earlier run through a
 * shared CancellationTokenSource. The task builds a DLMapsMarker per valid item, fans out items
 * that share a coordinate, loads their icons through a static bitmap cache, and adds the markers
 * on the UI thread. Camera moves requested before the map finishes loading are held in
 * UpdateLocation and run from OnMapLoaded.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Gms.Location;

using MitaDex;
using Pelvedor.Helpers;
using Pelvedor.Services;
using Com.Androidmapsextensions;
using Location = Android.Locations.Location;
using LatLng = Android.Gms.Maps.Model.LatLng;
using LatLngBounds = Android.Gms.Maps.Model.LatLngBounds;
using GoogleMap = Android.Gms.Maps.GoogleMap;
using CameraUpdate = Android.Gms.Maps.CameraUpdate;
using MarkerOptions = Com.Androidmapsextensions.MarkerOptions;
using SupportMapFragment = Com.Androidmapsextensions.SupportMapFragment;
using AMDataField = Pelvedor.DataModel.AMDataField;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;
using Android.Gms.Maps.Model;
using Pelvedor.IoC;
using Android.Gms.Maps;
using System.Threading;
using Android.Support.V4.App;

namespace Pelvedor.Widgets.DataList
{
    class DLMapsControl : DLControl, IGoogleMapOnInfoWindowClickListener, IGoogleMapOnMapLoadedCallback, GoogleMap.IOnMapLoadedCallback
    {

        /// <summary>
        /// Wraps one list item as a map pin: its title, subtitle, icon key, the resolved position
        /// and, once shown, the IMarker placed on the map.
        /// </summary>
        class DLMapsMarker
        {
            LatLng coordinate;

            /// <summary>
            /// Each read re-resolves the position through the GetLatitude/GetLongitude delegates,
            /// and a new LatLng is built only when the values changed. So after
            /// SetCustomCoordinates the next read reports the moved position whenever the delegates
            /// look at the custom extra fields, as the control's own delegates do.
            /// </summary>
            public LatLng Coordinate
            {
                get
                {
                    double latitude = GetLatitude(DataItem);
                    double longitude = GetLongitude(DataItem);

                    if (coordinate == null || coordinate.Latitude != latitude || coordinate.Longitude != longitude)
                        coordinate = new LatLng(latitude, longitude);

                    return coordinate;
                }
                set
                {
                    coordinate = value;
                }
            }

            string title;
            public string Title => title;

            string subtitle;
            public string Subtitle => subtitle;

            internal string MarkerImage
            {
                get;
                set;
            }

            internal virtual CMSListContent DataItem
            {
                get;
                set;
            }

            internal Func<CMSListContent, double> GetLatitude
            {
                get; set;
            }

            internal Func<CMSListContent, double> GetLongitude
            {
                get; set;
            }

            public IMarker Marker
            {
                get; set;
            }

            /// <summary>
            /// Strips HTML from name and description, treating null as empty. It installs default
            /// delegates that use the item's Lat/Long when present and otherwise fall back to
            /// Global.DBDouble. HandleDataChanged replaces these delegates with the control's
            /// richer lookups.
            /// </summary>
            internal DLMapsMarker(CMSListContent dataItem)
            {
                Arg.NotNull(nameof(dataItem), dataItem);

                DataItem = dataItem;

                title = (dataItem.Name ?? string.Empty).RemoveHtmlTags();
                subtitle = (dataItem.Description ?? string.Empty).RemoveHtmlTags();
                GetLatitude = (item) =>
                {
                    if (item.Lat.HasValue)
                        return item.Lat.Value;
                    else
                        return Global.DBDouble("Latitude");
                };
                GetLongitude = (item) =>
                {
                    if (item.Long.HasValue)
                        return item.Long.Value;
                    else
                        return Global.DBDouble("Longitude");
                };
            }

            /// <summary>
            /// Runs the base constructor first, then overwrites its title and subtitle with the
            /// given texts, HTML-stripped and null-safe.
            /// </summary>
            internal DLMapsMarker(CMSListContent dataItem, string title, string subtitle) : this(dataItem)
            {
                this.title = (title ?? string.Empty).RemoveHtmlTags();
                this.subtitle = (subtitle ?? string.Empty).RemoveHtmlTags();
            }

            /// <summary>
            /// Loads the icon and builds options from it. Any exception is logged and turns into a
            /// null result, which the caller skips, so one bad item does not stop the others.
            /// </summary>
            public async Task<MarkerOptions> CreateMarkerOptionsAsync()
            {
                try
                {
                    Bitmap bitmap = await CreateMarkerBitmapAsync(MarkerImage).ConfigureAwait(false);

                    return CreateMarkerOptions(bitmap);
                }
                catch (Exception ex)
                {
                    Log.Error("Error creating map marker options: {0}", ex);
                    return null;
                }
            }

            /// <summary>
            /// When icon is null no icon is set, so the marker keeps the default pin. The snippet
            /// is set only for a non-empty subtitle, so an empty one shows no second line in the
            /// info window.
            /// </summary>
            public MarkerOptions CreateMarkerOptions(Bitmap icon = null)
            {
                MarkerOptions options = new MarkerOptions();
                options.Real.SetPosition(Coordinate);
                options.Real.SetTitle(Title.ConvertRtl());
                if (!string.IsNullOrEmpty(Subtitle))
                    options.Real.SetSnippet(Subtitle.ConvertRtl());

                if (icon != null)
                    options.InvokeIcon(BitmapDescriptorFactory.FromBitmap(icon));

                return options;
            }

            /// <summary>
            /// Stores the coordinates in the item's ExtraFields, where the control's
            /// GetLatitude/GetLongitude look first; the wrapper's own coordinate field is not
            /// touched.
            /// </summary>
            public void SetCustomCoordinates(double latitude, double longitude)
            {
                DataItem.ExtraFields["CustomLatitude"] = latitude;
                DataItem.ExtraFields["CustomLongitude"] = longitude;
            }

            /// <summary>
            /// An empty image key returns null, meaning the default pin. Otherwise the cached
            /// bitmap is reused unless IsDisposed or IsRecycled reports it unusable. In that case
            /// the image is loaded with the persistent cache, resized to 40 by 40 dip, and stored
            /// under the same key for later markers.
            /// </summary>
            async Task<Bitmap> CreateMarkerBitmapAsync(string markerImage)
            {
                try
                {
                    if (string.IsNullOrEmpty(markerImage))
                        return null;

                    var bmp = GetCachedMarkerIcon(markerImage);

                    if (bmp.IsDisposed() || bmp.IsRecycled)
                    {
                        var drawable = await DrawableCache.LoadDrawableAsync(null, markerImage, CacheMode.Persistent).ConfigureAwait(false);

                        if (drawable.IsDisposed())
                            return null;

                        var resized = await ImageHandler.GetResizedDrawableAsync(null, drawable, 40.Dip(), 40.Dip(), CacheMode.Lru).ConfigureAwait(false) as BitmapDrawable;

                        if (resized.IsDisposed())
                            return null;

                        bmp = CacheMarkerIcon(markerImage, resized.Bitmap);
                    }

                    return bmp;
                }
                catch (Exception ex)
                {
                    Log.Error("Error creating marker Bitmap: {0}", ex);
                    return null;
                }
            }

            /// <summary>
            /// Static, so the icon cache and its lock are shared by every marker of every map
            /// control. The dictionary is created lazily and set back to null by
            /// ClearMarkerIconsCache.
            /// </summary>
            static object _cacheLock = new object();
            static Dictionary<string, Bitmap> _iconsCache;
            public static Bitmap GetCachedMarkerIcon(string key)
            {
                lock (_cacheLock)
                    return _iconsCache == null ? null : _iconsCache.GetOrDefault(key);
            }

            /// <summary>
            /// Returns the bitmap it cached, or null without caching when the bitmap is already
            /// disposed, so callers fall back to the default pin.
            /// </summary>
            public static Bitmap CacheMarkerIcon(string key, Bitmap bmp)
            {
                if (!bmp.IsDisposed())
                {
                    lock (_cacheLock)
                    {
                        if (_iconsCache == null)
                            _iconsCache = new Dictionary<string, Bitmap>();

                        _iconsCache[key] = bmp;
                    }
                }
                else
                    return null;

                return bmp;
            }

            /// <summary>
            /// Drops the whole shared dictionary under the lock. The next CacheMarkerIcon call
            /// creates a fresh one.
            /// </summary>
            public static void ClearMarkerIconsCache()
            {
                lock (_cacheLock)
                {
                    _iconsCache = null;
                }
            }
        }

		/// <summary>
		/// Markers actually added to the map, kept in step with annotations by DisplayMarkers and
		/// cleared when data is reloaded.
		/// </summary>
		List<IMarker> mapmarkers;
		/// <summary>
		/// Filtered pin wrappers from the last data load. Replaced as a whole in HandleDataChanged
		/// and read by the camera and click code.
		/// </summary>
		List<DLMapsMarker> annotations;
        /// <summary>
        /// Camera move requested before the map finished loading. A later request overwrites an
        /// earlier one, so only the latest is run by OnMapLoaded.
        /// </summary>
        Action UpdateLocation;
        /// <summary>
        /// Static, so camera moves are serialized across all instances of this control.
        /// </summary>
        static object cameraLock = new object();
        bool _mapLoaded;
        bool _updateOnLoaded;
        /// <summary>
        /// Screen x and y of the control, filled once the map is ready. The y value offsets the "No
        /// results" toast.
        /// </summary>
        int[] controlLocation = new int[2];
        CancellationTokenSource _tokenSource;
        SupportMapFragment mapFragment;
        IGoogleMap googleMap;
        /// <summary>
        /// Per-list cache of the field path found to hold latitude (and, below, longitude), keyed
        /// by the list's Id so the field search runs once per list.
        /// </summary>
        readonly Dictionary<Guid, string> latFields = new Dictionary<Guid, string>();
        readonly Dictionary<Guid, string> longFields = new Dictionary<Guid, string>();
        /// <summary>
        /// True while a map request is outstanding, so OnViewCreated and OnResume do not both start
        /// one.
        /// </summary>
        bool _gettingMap;

        internal const string EnableClusteringProperty = "EnableClustering";

        public DLMapsControl()
        {
        }

        internal DLMapsControl(DLDataContainer dataContainer) : base(dataContainer: dataContainer) { }

        public DLMapsControl(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner) { }

		/// <summary>
		/// Reuses an existing map fragment if this control already has one. It is shown under the
		/// tag "supportmap" so SetupMapIfNeeded can find it again by tag after the fragment is
		/// recreated.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.DataListControl_MapView, container, attachToRoot: false);
            var options = new global::Android.Gms.Maps.GoogleMapOptions().InvokeScrollGesturesEnabled(true).
                                                                  InvokeZoomControlsEnabled(true).
                                                                  InvokeZoomGesturesEnabled(true).
                                                                  InvokeMapType(1);

            if (mapFragment == null)
                mapFragment = SupportMapFragment.NewInstance(options);

            mapFragment.DisplayAt(this, Resource.Id.DataListControl_MapView_MapView, tag: "supportmap");

            return view;
        }

		/// <summary>
		/// Fresh lists are created here, before the map is requested, because the data and click
		/// code expect them to be non-null.
		/// </summary>
		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			this.annotations = new List<DLMapsMarker>();
			this.mapmarkers = new List<IMarker>();

            SetupMapIfNeeded();
		}

        public override void OnResume()
        {
            SetupMapIfNeeded();

            base.OnResume();
        }

        /// <summary>
        /// Loads data when the control becomes visible, but only if no markers are on the map yet.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();

            InitData();
        }

        /// <summary>
        /// Cancels any running load, then drops the map, the fragment and all marker lists. The
        /// icon cache is cleared too; it is static, so this also empties it for other live map
        /// controls.
        /// </summary>
        public override void OnDestroyView()
        {
            _tokenSource.NotNull(c => c.Cancel());

            if (mapFragment != null)
            {
                mapFragment = null;
            }

            if (googleMap != null)
            {
                googleMap = null;
            }

            if (annotations != null)
            {
                annotations.Clear();
                annotations = null;
            }

            if (mapmarkers != null)
            {
                mapmarkers.Clear();
                mapmarkers = null;
            }

            DLMapsMarker.ClearMarkerIconsCache();

            base.OnDestroyView();
        }

        void InitData()
        {
            var container = DataContainer;
            var activeData = ActiveData;

            // we got data!
            if (activeData != null && activeData.Count() > 0)
            {
                // A single group with no items counts as no data, so nothing is loaded and no "No
                // results" toast appears.
                if (activeData.Count() == 1 && activeData.First().Count() == 0)
                    return;

                if (mapmarkers.IsNullOrEmpty())
                    HandleDataChanged();
            }
        }

        /// <summary>
        /// Returns at once when a map is already held or a request is pending. Otherwise it finds
        /// the fragment by tag if needed and asks for the extended map asynchronously.
        /// </summary>
        void SetupMapIfNeeded()
        {
            if (googleMap != null || _gettingMap)
                return;

            if (mapFragment == null)
                mapFragment = ChildFragmentManager.FindFragmentByTag("supportmap") as SupportMapFragment;
            
            var mapReadyCallback = new MyOnExtendedMapReady();
            // Runs when the map is delivered. It clears the pending flag, stores the map, routes
            // load callbacks and info-window clicks to this control, and turns on clustering. The
            // control's screen position is recorded for the toast.
            mapReadyCallback.MapReady += (sender, args) =>
            {
                _gettingMap = false;

                googleMap = mapReadyCallback.Map;

                if (googleMap != null)
                {
                    googleMap.SetOnMapLoadedCallback(this);

                    if (ShowUserLocation)
                    {
                        // The my-location layer is enabled only when location permission is fully
                        // granted. The map is checked again because the view may have been
                        // destroyed while the prompt was open.
                        PermissionsManager.CheckPermission (Permissions.Location, result => {
                            if (googleMap != null)
                                googleMap.MyLocationEnabled = ShowUserLocation && result.AllGranted;
                        });
                    }

                    googleMap.SetOnInfoWindowClickListener(this);
                    googleMap.SetClustering(new ClusteringSettings());
                }

                View.GetLocationOnScreen(controlLocation);
            };
            
            _gettingMap = true;
            mapFragment.GetExtendedMapAsync(mapReadyCallback);
        }

        /// <summary>
        /// Each call cancels the previous run's token, so only the newest load can add markers. The
        /// work runs on a thread-pool task and touches the map only through the UI-thread
        /// dispatcher, passing the token so stale UI work is dropped.
        /// </summary>
        protected override void HandleDataChanged()
        {
            Log.TraceWithCategory ("CustomJS", "Map: data changed");
            _tokenSource?.Cancel();
            _tokenSource = new CancellationTokenSource();
            var token = _tokenSource.Token;

            try
            {
                Task.Run(async () =>
                {
                    try
                    {
                        if(this.IsDisposed() || Activity.IsDisposed() || View.IsDestroyed())
                            return;

                        _updateOnLoaded = false;
                        try
                        {
                            // Clearing is only queued here, not awaited, so the item scan below
                            // runs while the UI thread clears the old pins.
                            UIManager.RunOnUiThreadAsync(() =>
                            {
                                mapFragment.NotDisposed(f => f.ExtendedMap.NotNull(m => m.Clear()));
                                mapmarkers?.Clear();
                            }, token).ConfigureAwait(false);
                        }
                        catch(Exception ex)
                        {
                            Log.Debug("Error clearing map");
                        }

                        if (ActiveData == null)
                            return;

                        var titleField = TitleField;

                        // Flattens all groups into one list. The filter drops an item only when
                        // both latitude and longitude are 0, or when either is out of range: (0,
                        // 10) stays, while (95, 10) and (10, 200) are removed.
                        var annotationList = ActiveData.SelectMany(group => group.ToList()).ToList().Select(s =>
                        {
                            var markerOptions = new DLMapsMarker(s, s.GetValue(titleField).DBString() ?? string.Empty, string.Empty)
                            {
                                GetLatitude = GetLatitude,
                                GetLongitude = GetLongitude,
                                MarkerImage = GetMarkerImage(s),
                            };

                            return markerOptions;
                        }).Where(annotation =>
                        {
                            if (annotation.Coordinate.Latitude == 0 && annotation.Coordinate.Longitude == 0)
                                return false;

                            if (Math.Abs(annotation.Coordinate.Latitude) > 90)
                                return false;

                            if (Math.Abs(annotation.Coordinate.Longitude) > 180)
                                return false;

                            return true;
                        }).ToList();

                        // Items with exactly the same coordinate are grouped and fanned out around
                        // that point so each pin can be tapped. A group of one is left where it
                        // is.
                        foreach (var item in annotationList.GroupBy(x => (x.Coordinate.Latitude, x.Coordinate.Longitude)))
                        {
                            if(token.IsCancellationRequested)
                               break;

                            CalculateCoordinatesForMarkers(item);
                        }

                        // Published before the markers exist, so the zoom update below and
                        // info-window clicks already see the new list, while each Marker is still
                        // null.
                        annotations = annotationList;

                        try
                        {
                            UIManager.RunOnUiThreadAsync(() =>
                            {
                                if (this.IsDisposed() || Activity.IsDisposed() || View.IsDestroyed())
                                    return;

                                try
                                {
                                    UpdateZoomLevel();
                                }
                                catch (System.Exception ex)
                                {
                                    Log.Error("Error updating zoom level: {0}", ex);
                                }
                            }, token).ConfigureAwait(false);
                        }
                        catch(Exception ex)
                        {
                            Log.Trace("Error while updating zoomlevel {0}", ex);
                        }

                        // Marker options, and thus icon loads, are built one at a time off the UI
                        // thread. Items whose options come back null are left off the map, and the
                        // whole batch is handed over only if the run was not cancelled.
                        if (annotationList != null && annotationList.Count > 0)
                        {
                            var markers = new Dictionary<MarkerOptions, DLMapsMarker>();
                            foreach (var annotation in annotationList)
                            {
                                if(token.IsCancellationRequested)
                                   break;
                               
                                var markeroptions = await annotation.CreateMarkerOptionsAsync().ConfigureAwait(false);

                                if (markeroptions != null)
                                    markers.Add(markeroptions, annotation);
                            }

                            if(!token.IsCancellationRequested)
                                DisplayMarkers(markers, token);
                        }
                    }
                    catch(Exception ex)
                    {
                        Log.Debug("Maps update failure, probably cancelled operation");
                    }
                    
                    // An empty or missing result list shows a centred "No results found." toast,
                    // shifted down by the control's screen y.
                    if (annotations == null || annotations.Count() == 0)
                    {   
                        try
                        {
                            UIManager.Execute(() =>
                            {
                                var toast = Toast.MakeText(mapFragment.Activity, L.S["No results found."], ToastLength.Long);
                                toast.SetGravity(GravityFlags.Center, 0, controlLocation[1]);
                                toast.Show();
                            }, token);
                        }
                        catch { }
                    }
                }, token).ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                Log.Debug("Error updating map");
            }
        }

        /// <summary>
        /// Adds the markers on the UI thread and links each marker back to its wrapper so
        /// info-window clicks can find the item. Info windows and the camera are refreshed after
        /// the whole batch is added.
        /// </summary>
        void DisplayMarkers(Dictionary<MarkerOptions, DLMapsMarker> markers, CancellationToken token)
        {
            try
            {
                UIManager.RunOnUiThreadAsync(() =>
                    {
                        if (markers == null || this.IsDisposed() || Activity.IsDisposed() || View.IsDestroyed())
                            return;

                        if (token.IsCancellationRequested)
                            return;

                        var map = mapFragment.NotDisposed(m => m.ExtendedMap);
                        if (map != null)
                        {
                            foreach (var item in markers)
                            {
                                if (token.IsCancellationRequested)
                                    break;

                                var marker = map.AddMarker(item.Key);
                                mapmarkers.Add(marker);

                                //Add marker for annotation
                                item.Value.Marker = marker;
                            }

                            UpdateInfoWindows();
                            UpdateZoomLevel();
                        }
                    }, token);
            }
            catch(Exception ex)
            {
                Log.Debug(ex);
            }
        }

        /// <summary>
        /// A lone marker opens its info window straight away. With several markers, any open window
        /// is closed so none covers the others.
        /// </summary>
        void UpdateInfoWindows()
        {
            if (mapmarkers == null)
                return;

            if (mapmarkers.Count == 1)
                mapmarkers.FirstOrDefault().ShowInfoWindow();
            else
            {
                foreach (var marker in mapmarkers)
                {
                    if (marker.IsInfoWindowShown)
                        marker.HideInfoWindow();
                }
            }
        }

        /// <summary>
        /// Places the markers in a group evenly on a circle around their shared point, with a
        /// radius that grows with the group size. For 4 markers the radius is 3*4/2 = 6 m and the
        /// step is 2π/4 = π/2, so they go 6 m north, east, south and west; 3 markers get 4.5 m at
        /// 0, 120 and 240 degrees.
        /// </summary>
        void CalculateCoordinatesForMarkers(IEnumerable<DLMapsMarker> markers)
        {
            int count = markers.Count();

            if (count <= 1)
                return;

            // 3 * count is integer math, and dividing by 2D makes the result fractional, so odd
            // counts keep their half metre.
            double distance = 3 * count / 2D;
            double angle = 360 * Math.PI / 180;
            double bearing = angle / count;

            int index = 0;
            foreach (var coord in markers)
            {
                double offsetBearing = bearing * index;

                double latitude, longitude;
                CalculateCoordinateForMarker(coord.Coordinate.Latitude, coord.Coordinate.Longitude, offsetBearing, distance, out latitude, out longitude);

                coord.SetCustomCoordinates(latitude, longitude);
                index++;
            }
        }

        /// <summary>
        /// Moves right away once the map has loaded. Before that, the move is stored and run by
        /// OnMapLoaded, because bounds-based camera updates need a laid-out map.
        /// </summary>
        internal void MoveCamera(CameraUpdate camera, bool animate = true)
        {
            if (_mapLoaded)
                UIManager.Execute(() => InternalMoveCamera(camera, animate));
            else
            {
                UpdateLocation = () =>
                {
                    UIManager.Execute(() => InternalMoveCamera(camera, animate));
                };
            }
        }

        /// <summary>
        /// Skips the move when the fragment is disposed or detached. Errors are logged rather than
        /// thrown, since this runs from dispatched UI callbacks.
        /// </summary>
        void InternalMoveCamera(CameraUpdate camera, bool animate = true)
        {
            try
            {
                lock(cameraLock)
                {
                    if (!mapFragment.IsDisposed() && !mapFragment.IsDetached)
                    {
                        if(animate)
                            mapFragment.ExtendedMap.AnimateCamera(camera);
                        else
                            mapFragment.ExtendedMap.MoveCamera(camera);
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Error("Error moving map camera");
                AndroidExtensions.Debug(ex, null, true, false);
            }
        }

        /// <summary>
        /// Frames the annotations lying within half the span of the given point, and also includes
        /// that point and a box of the same half-span around it. So the view is at least that wide
        /// even when the nearby pins are close together. Returns false when no annotation is in
        /// range, and the caller then falls back.
        /// </summary>
        bool TryToAdjustVisibleRegion(Location coordinate, int spanInMeters)
        {
            var destination = new Location("Destination");
            // Integer division: a span of 5001 m gives a 2500 m radius.
            var distance = spanInMeters / 2;
            var builder = new LatLngBounds.Builder();
            var hasIncludedLocation = false;

            annotations.ForEach(annotation =>
            {
                destination.Latitude = annotation.Coordinate.Latitude;
                destination.Longitude = annotation.Coordinate.Longitude;

                if (coordinate.DistanceTo(destination) <= distance)
                {
                    hasIncludedLocation = true;
                    builder.Include(annotation.Coordinate);
                }
            });

            if (hasIncludedLocation)
            {
                var currentLocation = new LatLng(coordinate.Latitude, coordinate.Longitude);
                builder.Include(currentLocation);

                GetBoundingBox(currentLocation, distance).ForEach(pos =>
                {
                    builder.Include(pos);
                });

                MoveCamera(CameraUpdateFactory.NewLatLngBounds(builder.Build(), 100));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the four corners of a square reaching distanceInMeters north, south, east and
        /// west of the position. For 5000 m at the equator each side reaches 5 / 110.574235 ≈
        /// 0.0452 degrees. At latitude 60 the longitude factor halves (cos 60° = 0.5), so the
        /// east-west reach doubles to about 0.0904 degrees.
        /// </summary>
        LatLng[] GetBoundingBox(LatLng position, int distanceInMeters)
        {

            // number of km per degree = ~111km (111.32 in google maps, but range varies
            // between 110.567km at the equator and 111.699km at the poles)

            double distance = distanceInMeters / 1000D;//convert to km
            double lat = Math.PI / 180 * position.Latitude;
            double latAdjust = 110.574235;
            double longAdjust = 110.572833 * Math.Cos(lat);

            double latDegreeDistance = distance / latAdjust;
            double longDegreeDistance = distance / longAdjust;

            double lowerLat = position.Latitude - latDegreeDistance;
            double lowerLon = position.Longitude - longDegreeDistance;
            double upperLat = position.Latitude + latDegreeDistance;
            double upperLon = position.Longitude + longDegreeDistance;

            LatLng[] coords = { new LatLng(lowerLat, lowerLon),
                                new LatLng(lowerLat, upperLon),
                                new LatLng(upperLat, upperLon),
                                new LatLng(upperLat, lowerLon)};

            return coords;
        }

        /// <summary>
        /// Fits the camera to all annotation positions, plus the user's position when asked and
        /// known; a 0 latitude or longitude counts as unknown. With nothing to show it keeps the
        /// current camera target at zoom 2. Otherwise it uses the bounds with 100 pixels of
        /// padding.
        /// </summary>
        CameraUpdate GetRegionForAnnotations(out LatLngBounds boundsRegion, bool includeUserLocation = false)
        {
            Arg.NotNull(nameof(annotations), annotations);

            var locationService = ServiceLocator.Default.Resolve<IUserLocationService>();
            var ulocation = locationService.MyLocation;
            var markers = annotations.Select(annotation => annotation.Coordinate).ToList();
            var hasRealLocation = (ulocation != null && ulocation.Latitude != 0 && ulocation.Longitude != 0);

            if (includeUserLocation && hasRealLocation)
                markers.Add(new LatLng(ulocation.Latitude, ulocation.Longitude));

            var bounds = new LatLngBounds.Builder();

            if (markers.Count == 0) // no markers, so only show the user
            {
                bounds.Include(googleMap.CameraPosition.Target);
                boundsRegion = bounds.Build();

                return CameraUpdateFactory.NewLatLngZoom(boundsRegion.Center, 2f);
            }

            foreach (var marker in markers)
            {
                bounds.Include(marker);
            }

            boundsRegion = bounds.Build();

            return CameraUpdateFactory.NewLatLngBounds(boundsRegion, 100);
        }

        internal override void CleanUp()
        {
        }

        protected override void SetupControl()
        {
        }

        /// <summary>
        /// Finds the clicked pin by marker Id and raises ItemSelected with that item's data.
        /// </summary>
        public void OnInfoWindowClick(IMarker selectedMarker)
        {
            if (ItemSelected != null && annotations != null)
            {
                // Marker can still be null in the window before markers are displayed; such
                // annotations are skipped.
                var annotation = annotations.FirstOrDefault(x => x.Marker != null && x.Marker.Id == selectedMarker.Id);

                if (annotation != null)
                    ItemSelected(annotation.DataItem);
            }
        }

        /// <summary>
        /// Runs the camera move held back before loading, and clears it so it runs only once. A
        /// reload is then started if one was flagged as waiting for the map.
        /// </summary>
        public void OnMapLoaded()
        {
            _mapLoaded = true;

            UpdateLocation.Dispatch();
            UpdateLocation = null;

            if(_updateOnLoaded)
                HandleDataChanged();
        }

        internal override Environment.DataListView ViewType => Environment.DataListView.Map;

        /// <summary>
        /// Values of 50000 and up are scaled down: 52500 becomes (52500 - 50000) / 1000 = 2.5.
        /// Smaller values are returned as they are, and a missing setting reads as 0.
        /// UpdateZoomLevel multiplies this by 2000 to get the span in metres, so 2.5 gives a 5000 m
        /// span.
        /// </summary>
        protected virtual double DefaultZoomLevel
        {
            get
            {
                var zoomLevel = Global.DBInt(this["ZoomLevel"].OrWhenNullOrEmpty("0"));
                if (zoomLevel >= 50000)
                {
                    double adjusted = (zoomLevel - 50000f) / 1000;
                    return adjusted;
                }
                return zoomLevel;
            }
        }

        /// <summary>
        /// Defaults to on when the setting is absent, but only if the location service reports
        /// itself available.
        /// </summary>
        protected virtual bool ShowUserLocation => Global.DBBool(this["Map_ShowUserLocation"].OrWhenNullOrEmpty("true")) && AppData.Services.IUserLocationService.LocationServiceIsAvailable;

        const string TitleFieldAttribute = "Map_TitleField";
        /// <summary>
        /// When no title field is configured, the best default field of the list is written back
        /// into the attribute, so the lookup runs only once. If none is found the empty attribute
        /// is returned.
        /// </summary>
        protected virtual string TitleField
        {
            get
            {
                if (string.IsNullOrEmpty(this[TitleFieldAttribute]))
                {
                    var dataField = GetBestDefaultTitleField(DataContainer.CMSList);
                    if (dataField != null)
                        this[TitleFieldAttribute] = dataField.Name;
                }

                return this[TitleFieldAttribute];
            }
        }

        protected virtual string DirectionField => this["DirectionField"].OrWhenNullOrEmpty(string.Empty).DBString();

        /// <summary>
        /// A multi-valued field arrives as List&lt;object&gt;; only its first entry is converted.
        /// </summary>
        double DBDouble(object obj)
        {
            var objs = obj as List<object>;
            return (objs != null ? objs.FirstOrDefault() : obj).DBDouble();
        }

        string DBString(object str)
        {
            var objs = str as List<object>;
            return (objs != null ? objs.FirstOrDefault() : str).DBString();
        }

        /// <summary>
        /// Resolves longitude in priority order: the fan-out value in ExtraFields, the item's own
        /// Long, and the field named by the application item's "LongitudeField". After that comes
        /// the list's longitude-typed field path, cached per list Id, and last the "Lon" field. A
        /// null item gives 0, which the load filter rejects when latitude is 0 too.
        /// </summary>
        double GetLongitude(CMSListContent item)
        {
            if (item == null)
                return 0;

            if (item.ExtraFields.ContainsKey("CustomLongitude"))
                return DBDouble(item.ExtraFields["CustomLongitude"]);

            if (item.Long.HasValue)
                return item.Long.Value;

            if (DataContainer.ApplicationItem != null)
            {
                string longitudeKey = DataContainer.ApplicationItem["LongitudeField"];

                if (!string.IsNullOrEmpty(longitudeKey))
                    return DBDouble(item.GetValue(longitudeKey));
            }

            var cmsList = DataContainer.CMSList;
            if (cmsList == null)
                return 0;

            if (longFields.ContainsKey(cmsList.Id))
                return DBDouble(item.GetValue(longFields[cmsList.Id]));

            var matchingPath = cmsList.GetPathForFieldWithExpression(dataField => dataField.DataTypeId == Pelvedor.Environment.DataTypes.Longitude);
            if (matchingPath != null)
            {
                longFields[cmsList.Id] = matchingPath;
                return DBDouble(item.GetValue(matchingPath));
            }

            return DBDouble(item.GetValue("Lon"));
        }

        /// <summary>
        /// Mirrors GetLongitude for latitude: the "CustomLatitude" extra field first, then Lat, the
        /// application item's "LatitudeField", the cached or searched latitude-typed path, and
        /// finally "Lat".
        /// </summary>
        double GetLatitude(CMSListContent item)
        {
            if (item == null)
                return 0;

            if (item.ExtraFields.ContainsKey("CustomLatitude"))
                return DBDouble(item.ExtraFields["CustomLatitude"]);
            
            if (item.Lat.HasValue)
                return item.Lat.Value;

            if (DataContainer.ApplicationItem != null)
            {
                string latitudeKey = DataContainer.ApplicationItem["LatitudeField"];

                if (!string.IsNullOrEmpty(latitudeKey))
                    return DBDouble(item.GetValue(latitudeKey));
            }

            var cmsList = DataContainer.CMSList;
            if (cmsList == null)
                return 0;

            if (latFields.ContainsKey(cmsList.Id))
                return DBDouble(item.GetValue(latFields[cmsList.Id]));

            var matchingPath = cmsList.GetPathForFieldWithExpression(dataField => dataField.DataTypeId == Pelvedor.Environment.DataTypes.Latitude);
            if (matchingPath != null)
            {
                latFields[cmsList.Id] = matchingPath;
                return DBDouble(item.GetValue(matchingPath));
            }

            return DBDouble(item.GetValue("Lat"));
        }

        /// <summary>
        /// Builds a T through its constructor taking two doubles, such as a LatLng, from the
        /// computed position.
        /// </summary>
        T CalculateCoordinateForMarker<T>(double latitude, double longitude, double bearing, double distance)
        {
            double lat, lon;
            CalculateCoordinateForMarker(latitude, longitude, bearing, distance, out lat, out lon);

            return typeof(T).CreateInstance<T>(new Type[] { typeof(double), typeof(double) }, new object[] { lat, lon });
        }

        /// <summary>
        /// Great-circle destination formula: the distance in metres divided by the Earth radius
        /// gives an angle in radians. The bearing is in radians, with 0 pointing north and
        /// increasing clockwise. From (0, 0), 6 m at bearing 0 gives 6 / 6378100 ≈ 9.41e-7 rad, so
        /// the new point is about 5.39e-5 degrees north.
        /// </summary>
        void CalculateCoordinateForMarker(double latitude, double longitude, double bearing, double distance, out double newLatitude, out double newLongitude)
        {
            double lat1 = latitude * Math.PI / 180;
            double lon1 = longitude * Math.PI / 180;
            double dist = distance / 6378100; // Earth radius in meters

            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(dist) + Math.Cos(lat1) * Math.Sin(dist) * Math.Cos(bearing));
            double lon2 = lon1 + Math.Atan2(Math.Sin(bearing) * Math.Sin(dist) * Math.Cos(lat1), Math.Cos(dist) - Math.Sin(lat1) * Math.Sin(lat2));

            newLatitude = lat2 * 180 / Math.PI;
            newLongitude = lon2 * 180 / Math.PI;
        }

        /// <summary>
        /// Resolved from the first item that needs a pin image, then reused for all later items, so
        /// every item is treated as having the same field definition.
        /// </summary>
        AMDataField imageField;
        /// <summary>
        /// Reads the icon key from the field named by "PinField". No configured field gives an
        /// empty key and the default pin, and a multi-valued field value also gives an empty key.
        /// When the field definition is known, its DisplayFunction turns the raw value into the
        /// key.
        /// </summary>
        string GetMarkerImage(CMSListContent item)
        {
            var field = this["PinField"];
            if (string.IsNullOrEmpty(field))
                return string.Empty;

            if (imageField == null)
                imageField = AMDataField.GetFieldForItem(item, field);

            string value = null;
            var markerValue = item.GetValue(field);
            if (markerValue is List<object>)
                value = string.Empty;
            else
                value = markerValue.DBString();

            if (imageField == null)
                return value;

            return imageField.DisplayFunction(value);
        }

        /// <summary>
        /// True only when "PinField" holds exactly "am_showroute".
        /// </summary>
        protected bool DrawRoute => "am_showroute".Equals(this["PinField"].DBString());

        /// <summary>
        /// Reads the heading from the configured direction field, or 0 when none is configured.
        /// </summary>
        double GetDirection(CMSListContent item)
        {
            var directionField = DirectionField;
            if (!string.IsNullOrEmpty(directionField))
                return item.GetValue(directionField).DBDouble();
            return 0;
        }

        /// <summary>
        /// Runs off the UI thread because it awaits the user's location. Every camera change it
        /// makes goes through MoveCamera, which dispatches to the UI thread.
        /// </summary>
        void UpdateZoomLevel()
        {
            Task.Run(async () =>
            {
                var locationService = ServiceLocator.Default.Resolve<IUserLocationService>();
                var location = await locationService.GetLocationAsync();

                bool hasRealLocation = (location != null && location.Latitude != 0 && location.Longitude != 0);
                
                if (IsApplicationItemAvailable())
                {
                    // Without a usable user location, a one-shot handler reruns this method on the
                    // next location change and then removes itself. There is no return here, so
                    // control falls to the generic framing below and the map is still framed now.
                    if (!hasRealLocation && annotations.Count > 1)
                    {
                        EventHandler<LocationEventArgs> handler = null;
                        handler = delegate
                            {
                                locationService.LocationChanged -= handler;
                                UpdateZoomLevel();
                            };

                        locationService.LocationChanged += handler;
                    }
                    else if (DefaultZoomLevel > 0 && annotations.Count > 1)
                    {
                        // here we try to apply the zoomlevel by the entered radius
                        // if all markers are within this radius, then we do the initial zoom to show 2 times the length of these circle

                        var location1 = new Location("Destination");
                        // The user's position is the centre. With DefaultZoomLevel 2.5 the span is
                        // 5000 m, so pins within 2500 m of the user decide the view.
                        location1.Latitude = location.Latitude;
                        location1.Longitude = location.Longitude;

                        if (TryToAdjustVisibleRegion(location1, (int)(DefaultZoomLevel * 1000 * 2)))
                            return;

                        // other wise, we will just focus to see all the points on the map

                        LatLngBounds bRegion;
                        // The first call only measures the pins' bounds. The user is included in
                        // the final framing only when the bounds centre lies within 2.5 times the
                        // larger bounds side, with a floor of 1 degree, of the user's position in
                        // degrees. For a 0.4 degree spread the limit is 2.5 degrees.
                        GetRegionForAnnotations(out bRegion);

                        var cLon = bRegion.Center.Longitude - location.Longitude;
                        var cLat = bRegion.Center.Latitude - location.Latitude;
                        var span = Math.Max(Math.Abs(bRegion.Northeast.Latitude - bRegion.Southwest.Latitude), Math.Abs(bRegion.Northeast.Longitude - bRegion.Southwest.Longitude));
                        var centerDist = Math.Sqrt(cLon * cLon + cLat * cLat);

                        MoveCamera(GetRegionForAnnotations(out bRegion, (centerDist <= Math.Max(span, 1) * 2.5)));
                        return;
                    }
                }

                // A single pin is framed with the configured radius around itself. With
                // DefaultZoomLevel 1 that is 1000 m each way.
                if (annotations != null && annotations.Count == 1)
                {
                    var location1 = new Location("Location");
                    location1.Latitude = annotations[0].Coordinate.Latitude;
                    location1.Longitude = annotations[0].Coordinate.Longitude;
                    TryToAdjustVisibleRegion(location1, (int)(DefaultZoomLevel * 1000 * 2));
                }
                else
                {
                    // The user's position is added only when there are no pins at all and the
                    // location is real; otherwise the pins alone are fitted.
                    bool showUserLocation = (annotations != null && annotations.Count == 0) && hasRealLocation;
                    LatLngBounds bRegion;
                    MoveCamera(GetRegionForAnnotations(out bRegion, showUserLocation));
                }
            });
        }
    }
}
