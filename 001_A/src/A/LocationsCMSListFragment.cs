/*
 * Shows a list's content items as markers on a Google map inside a fragment. OnCreateView places a
 * map fragment, EnsureMap requests the map asynchronously and wires its listeners, and SZT
 * rebuilds the markers on a background task. That rebuild reads each item's coordinates, drops
 * invalid ones, fans out items that share a position, and posts marker creation back to the UI
 * thread. Camera changes go through MoveCamera, which holds the latest move until OnMapLoaded
 * fires. Coordinates are read through delegates injected into each nested MapItem, so positions
 * written by SpreadOverlapping are read back through ExtraFields, and a per-refresh cancellation
 * token stops a superseded run from adding markers.
 */
using JD = Pelvedor.Environment;
using MitaDex;
namespace A
{
    using Android.Gms.Location;
    using Android.Gms.Maps;
    using Android.Gms.Maps.Model;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Locations;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    using Pelvedor;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Com.Androidmapsextensions;
    using MarkerOptions = Com.Androidmapsextensions.MarkerOptions;
    using SupportMapFragment = Com.Androidmapsextensions.SupportMapFragment;

    /// <summary>
    /// One OnMapLoaded method satisfies both the extension library's and the Google Maps
    /// loaded-callback interfaces, and info-window clicks are reported as selected content items.
    /// </summary>
    internal sealed class LocationsCMSListFragment : XMJ, IGoogleMapOnInfoWindowClickListener, IGoogleMapOnMapLoadedCallback, Android.Gms.Maps.GoogleMap.IOnMapLoadedCallback
    {
        internal const string EnableClusteringKey = "EnableClustering";
        /// <summary>
        /// Filled with the root view's on-screen x and y once the map arrives; only the y value is
        /// used, to offset the empty-results toast.
        /// </summary>
        private int[] screenLocation = new int[2];
        /// <summary>
        /// Maps a list type Id to the field name found to hold latitude, so ReadLatitude searches
        /// once per list type; longitudeFields does the same for longitude.
        /// </summary>
        private readonly Dictionary<Guid, string> latitudeFields = new Dictionary<Guid, string>();
        private readonly Dictionary<Guid, string> longitudeFields = new Dictionary<Guid, string>();
        /// <summary>
        /// Filled by AddMarkers; a null or empty list makes RefreshIfNeeded trigger a rebuild, and
        /// UpdateInfoWindows reads it.
        /// </summary>
        private List<IMarker> markers;
        /// <summary>
        /// Items of the latest build, replaced as a whole in SZT; camera placement and info-window
        /// clicks read it.
        /// </summary>
        private List<MapItem> mapItems;
        private SupportMapFragment mapFragment;
        private IGoogleMap map;
        /// <summary>
        /// mapLoaded decides whether MoveCamera applies a move now or stores it; refreshPending
        /// makes OnMapLoaded rerun SZT.
        /// </summary>
        private bool mapLoaded, refreshPending;
        /// <summary>
        /// Static, so camera changes are serialized across every instance of this fragment.
        /// </summary>
        private static readonly object cameraLock = new object();
        /// <summary>
        /// True while a map request is in flight, so calls to EnsureMap from OnViewCreated and
        /// OnResume do not issue a second request.
        /// </summary>
        private bool mapRequested;
        /// <summary>
        /// Holds only the most recent camera move requested before the map loaded; each new request
        /// replaces the previous one.
        /// </summary>
        private Action pendingCameraAction;
        /// <summary>
        /// Cancelled and replaced at the start of every SZT call, so an older run stops adding
        /// markers.
        /// </summary>
        private CancellationTokenSource refreshCancellation;
        /// <summary>
        /// Resolved from the first item that reaches GetMarkerImage with a configured image field,
        /// then reused for all later items.
        /// </summary>
        private Pelvedor.DataModel.AMDataField markerImageField;
        public LocationsCMSListFragment() { }

        internal LocationsCMSListFragment(ERT container) : base(0, container) { }

        public LocationsCMSListFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// The map fragment is created once and kept across view recreation; DisplayAt attaches it
        /// under the same tag that EnsureMap later uses to find it.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(2130903125, container, false);
            var options = new GoogleMapOptions().InvokeScrollGesturesEnabled(true).InvokeZoomControlsEnabled(true).InvokeZoomGesturesEnabled(true).InvokeMapType(Android.Gms.Maps.GoogleMap.MapTypeNormal);
            if (this.mapFragment == null)
            {
                this.mapFragment = SupportMapFragment.NewInstance(options);
            }
            this.mapFragment.DisplayAt(this, 2131427662, -1, -1, false, BWU.J(189099));
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Both lists are recreated with each view, so markers from an earlier view do not stop
            // RefreshIfNeeded from rebuilding.
            this.mapItems = new List<MapItem>();
            this.markers = new List<IMarker>();
            this.EnsureMap();
        }

        public override void OnResume()
        {
            // Requests the map again on resume; EnsureMap returns at once when a map already
            // exists or a request is pending.
            this.EnsureMap();
            base.OnResume();
        }

        public override void CUT()
        {
            base.CUT();
            // After the base work, markers are rebuilt only when there is data and none have been
            // placed yet.
            this.RefreshIfNeeded();
        }

        private void RefreshIfNeeded()
        {
            var data = this.ActiveData;
            // Returns when there is no data, no groups, or a single empty group; in those cases
            // SZT is not called, so no empty-results toast appears either.
            if (data == null || data.Count() == 0 || (data.Count() == 1 && data.First().Count() == 0))
                return;
            // Existing markers mean a build already happened, so no rebuild is started.
            if (Pelvedor.CollectionExtensions.IsNullOrEmpty<IMarker>(this.markers))
                this.SZT();
        }

        private void EnsureMap()
        {
            // The map arrives through a callback, so mapRequested prevents a second request while
            // one is pending.
            if (this.map != null || this.mapRequested)
                return;
            // After view recreation this field can be null; the fragment is found again by the tag
            // it was displayed with in OnCreateView.
            if (this.mapFragment == null)
                this.mapFragment = ChildFragmentManager.FindFragmentByTag(BWU.J(189099)) as SupportMapFragment;
            IDJ callback = new IDJ();
            callback.G += delegate (object sender, EventArgs args)
            {
                // Cleared first, so a null map lets a later EnsureMap call try again.
                mapRequested = false;
                map = callback.Map;
                if (map != null)
                {
                    map.SetOnMapLoadedCallback(this);
                    // My-location is enabled only after the location permission check reports all
                    // granted, and ShowMyLocation is read again inside the callback.
                    if (this.ShowMyLocation)
                        PermissionsManager.CheckPermission(Permissions.Location, result => map.MyLocationEnabled = this.ShowMyLocation && result.AllGranted, null);
                    map.SetOnInfoWindowClickListener(this);
                    map.SetClustering(new ClusteringSettings());
                }
                // Captured here so ShowNoItemsToast can position itself relative to this view.
                this.View.GetLocationOnScreen(this.screenLocation);
            };
            // Set before the async call so the early return above holds while waiting.
            this.mapRequested = true;
            this.mapFragment.GetExtendedMapAsync(callback);
        }

        /// <summary>
        /// Rebuilds all markers on a thread-pool task. The UI-bound steps (clearing, centering,
        /// adding markers, the toast) are handed to the UI thread with the same token. Each stage
        /// checks the token, so a newer call stops this run's marker placement.
        /// </summary>
        protected override void SZT()
        {
            PET.O(BWU.J(184470), BWU.J(189120));
            // Cancels the previous run before creating a new source; that run's token reports
            // cancellation at its next check.
            if (this.refreshCancellation != null)
                this.refreshCancellation.Cancel();
            this.refreshCancellation = new CancellationTokenSource();
            var token = this.refreshCancellation.Token;
            try
            {
                Task.Run(async () =>
                {
                    try
                    {
                        // Returns when any of these checks on the fragment, its activity or its
                        // view holds, so no work is done for them.
                        if (AndroidExtensions.H(this) || AndroidExtensions.H(this.Activity) || AndroidExtensions.abd(this.View))
                            return;
                        refreshPending = false;
                        try
                        {
                            // Clearing is queued to the UI thread and not awaited; the background
                            // work continues meanwhile.
                            UIManager.RunOnUiThreadAsync(this.ClearMap, token).ConfigureAwait(false);
                        }
                        catch (Exception)
                        {
                            PET.GJ(BWU.J(590202));
                        }

                        if (ActiveData == null)
                            return;
                        var titleField = this.TitleField;
                        // Groups of content are flattened into one list; the title field is read
                        // once above and used for every item.
                        var contents = ActiveData.SelectMany(group => group.ToList()).ToList();
                        // Items whose coordinates are (0,0) or out of range are dropped before
                        // grouping.
                        List<MapItem> items = contents
                            .Select(content => this.CreateMapItem(content, titleField))
                            .Where(HasValidPosition)
                            .ToList();

                        // Items with equal coordinate keys form a group; a group of one is left
                        // unchanged by SpreadOverlapping, while larger groups are fanned out in a
                        // circle.
                        foreach (IGrouping<FPU<double, double>, MapItem> samePosition in items.GroupBy(PositionKey))
                        {
                            if (!token.IsCancellationRequested)
                                this.SpreadOverlapping(samePosition);
                        }
                        // Assigned before centering because CenterMap and GetCameraUpdate read
                        // mapItems.
                        mapItems = items;

                        try
                        {
                            UIManager.RunOnUiThreadAsync(this.CenterMapIfVisible, token).ConfigureAwait(false);
                        }
                        catch (Exception ex)
                        {
                            PET.JJ(BWU.J(590239), ex);
                        }

                        if (items.Count > 0)
                        {
                            // Keyed by each MarkerOptions instance so AddMarkers can attach the
                            // resulting marker back to its item.
                            Dictionary<MarkerOptions, MapItem> markerOptions = new Dictionary<MarkerOptions, MapItem>();
                            foreach (MapItem item in items)
                            {
                                if (token.IsCancellationRequested)
                                    break;
                                // Icons load one item at a time; a failed load yields null
                                // options, and that item gets no marker.
                                var options = await item.CreateMarkerOptionsAsync().ConfigureAwait(false);
                                if (options != null)
                                    markerOptions.Add(options, item);
                            }
                            // Skipped entirely when cancelled, leaving marker placement to the
                            // newer run.
                            if (!token.IsCancellationRequested)
                                this.AddMarkers(markerOptions, token);
                        }
                    }
                    catch (Exception)
                    {
                        PET.GJ(BWU.J(590308));
                    }

                    // Reached even when the build above threw; the toast shows whenever the latest
                    // mapItems is null or empty.
                    if (mapItems == null || mapItems.Count == 0)
                    {
                        try
                        {
                            UIManager.Execute(this.ShowNoItemsToast, token);
                        }
                        catch
                        {
                        }
                    }
                }, token).ConfigureAwait(false);
            }
            catch (Exception)
            {
                PET.GJ(BWU.J(189155));
            }
        }

        private MapItem CreateMapItem(CMSListContent content, string titleField)
        {
            // The title comes from the configured title field, and the description stays empty.
            MapItem item = new MapItem(content, Global.DBString(content.GetValue(titleField)) ?? string.Empty, string.Empty);
            // Replaces MapItem's default readers with the fragment's, which check ExtraFields
            // first so positions written by SetPosition take effect.
            item.GetLatitude = this.ReadLatitude;
            item.GetLongitude = this.ReadLongitude;
            item.MarkerImage = this.GetMarkerImage(content);
            return item;
        }

        private void ClearMap()
        {
            this.mapFragment.NotDisposed(fragment => fragment.ExtendedMap.Clear());
        }

        private static bool HasValidPosition(MapItem item)
        {
            // && binds tighter than ||, so only the exact (0,0) pair is rejected, not every
            // coordinate with one zero; e.g. (0, 12.5) passes, while (95, 10) fails on latitude.
            if (item.Position.Latitude == 0.0 && item.Position.Longitude == 0.0 || Math.Abs(item.Position.Latitude) > 90.0 || Math.Abs(item.Position.Longitude) > 180.0)
                return false;
            return true;
        }

        private static FPU<double, double> PositionKey(MapItem item)
        {
            // Latitude and longitude form the grouping key used in SZT.
            return new FPU<double, double>(item.Position.Latitude, item.Position.Longitude);
        }

        private void CenterMapIfVisible()
        {
            // The same view-state checks as in SZT, repeated because this runs later on the UI
            // thread.
            if (AndroidExtensions.H(this) || AndroidExtensions.H(this.Activity) || AndroidExtensions.abd(this.View))
                return;
            try
            {
                this.CenterMap();
            }
            catch (Exception ex)
            {
                // Centering failures are logged and not rethrown.
                PET.V(BWU.J(590141), ex.ToString());
            }
        }

        private void ShowNoItemsToast()
        {
            Toast toast = Toast.MakeText(this.mapFragment.Activity, A.IZT.U[BWU.J(317294)], ToastLength.Long);
            // Centered on screen and shifted down by the view's top y taken from screenLocation.
            toast.SetGravity(GravityFlags.Center, 0, this.screenLocation[1]);
            toast.Show();
        }

        private void AddMarkers(Dictionary<MarkerOptions, MapItem> markerOptions, CancellationToken token)
        {
            try
            {
                UIManager.Post(delegate
                {
                    // State is checked again on the UI thread, since the fragment may have gone
                    // while icons loaded.
                    if (markerOptions == null || AndroidExtensions.H(this) || AndroidExtensions.H(this.Activity) || AndroidExtensions.abd(this.View))
                        return;
                    if (token.IsCancellationRequested)
                        return;
                    var extendedMap = this.mapFragment.NotDisposed(fragment => fragment.ExtendedMap);
                    if (extendedMap == null)
                        return;
                    foreach (KeyValuePair<MarkerOptions, MapItem> pair in markerOptions)
                    {
                        if (token.IsCancellationRequested)
                            break;
                        // Each added marker is stored both in markers and on its item, so
                        // OnInfoWindowClick can map a marker Id back to content.
                        IMarker marker = extendedMap.AddMarker(pair.Key);
                        markers.Add(marker);
                        pair.Value.Marker = marker;
                    }
                    // Info windows are updated and the camera recentered once all markers are in.
                    UpdateInfoWindows();
                    this.CenterMap();
                }, token);
            }
            catch (Exception ex)
            {
                PET.GJ(ex);
            }
        }

        /// <summary>
        /// With exactly one marker its info window opens; with several, any open window is closed
        /// so none stays visible.
        /// </summary>
        private void UpdateInfoWindows()
        {
            if (this.markers == null)
                return;
            if (this.markers.Count == 1)
            {
                this.markers.FirstOrDefault<IMarker>().ShowInfoWindow();
                return;
            }
            foreach (IMarker marker in this.markers)
            {
                if (marker.IsInfoWindowShown)
                    marker.HideInfoWindow();
            }
        }

        /// <summary>
        /// Moves items that share a spot onto a circle around it, so each marker can be tapped. The
        /// radius in meters is 3·count/2, and bearings are evenly spaced; for 4 items the radius is
        /// 6 m and the bearings are 0, π/2, π and 3π/2 radians. Each new position is written with
        /// SetPosition, which Position then reads back.
        /// </summary>
        private void SpreadOverlapping(IEnumerable<MapItem> items)
        {
            int count = items.Count();
            // A single item is left where it is.
            if (count <= 1)
                return;
            // 3 * count is integer math before the division by 2d; for 3 items this gives 9/2 =
            // 4.5 m.
            double distance = 3 * count / 2d;
            double angleStep = 2 * Math.PI / count;
            int index = 0;
            foreach (MapItem item in items)
            {
                double bearing = angleStep * index;
                double latitude;
                double longitude;
                this.OffsetPosition(item.Position.Latitude, item.Position.Longitude, bearing, distance, out latitude, out longitude);
                item.SetPosition(latitude, longitude);
                ++index;
            }
        }

        private void CenterMap()
        {
            // Not awaited; the camera work runs off the UI thread, and the final change goes
            // through MoveCamera.
            Task.Run(() => this.CenterMapAsync());
        }

        /// <summary>
        /// Picks a camera from the user's location and the items. When YZT() holds and there are
        /// several items but no usable location, it subscribes a one-shot LocationChanged handler
        /// that recenters later, then falls through to the cases below. When YZT() holds and there
        /// are a location, a positive SearchRadius and several items, it frames the items inside
        /// the search square, or else fits all items and adds the user when close. Otherwise, a
        /// single item is framed by its search square, and anything else fits all items.
        /// </summary>
        private async Task CenterMapAsync()
        {
            MWJ locationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<MWJ>();
            WGU myLocation = await locationService.GetLocationAsync();
            // A location with exactly 0 latitude or exactly 0 longitude counts as missing.
            bool hasLocation = myLocation != null && myLocation.Latitude != 0 && myLocation.Longitude != 0;
            LatLngBounds bounds;
            if (this.YZT())
            {
                if (!hasLocation && this.mapItems.Count > 1)
                {
                    EventHandler<LocationEventArgs> handler = null;
                    // The handler removes itself before recentering, so it fires once.
                    handler = (sender, args) =>
                    {
                        locationService.LocationChanged -= handler;
                        this.CenterMap();
                    };
                    locationService.LocationChanged += handler;
                }
                else if (this.SearchRadius > 0 && this.mapItems.Count > 1)
                {
                    Location center = new Location(BWU.J(114758));
                    center.Latitude = myLocation.Latitude;
                    center.Longitude = myLocation.Longitude;
                    // SearchRadius is in kilometers; the value passed is twice it in meters, and
                    // FitItemsAround halves it again. E.g. SearchRadius 5 gives 10000 here and a
                    // 5000 m check.
                    if (this.FitItemsAround(center, (int)(this.SearchRadius * 1000d * 2d)))
                        return;
                    // This call only fills bounds with the box around all items; its camera update
                    // is discarded.
                    this.GetCameraUpdate(out bounds, false);
                    double deltaLongitude = bounds.Center.Longitude - myLocation.Longitude;
                    double deltaLatitude = bounds.Center.Latitude - myLocation.Latitude;
                    double extent = Math.Max(Math.Abs(bounds.Northeast.Latitude - bounds.Southwest.Latitude), Math.Abs(bounds.Northeast.Longitude - bounds.Southwest.Longitude));
                    double distance = Math.Sqrt(deltaLongitude * deltaLongitude + deltaLatitude * deltaLatitude);
                    // Distance and extent are in degrees. The user is included when within 2.5
                    // times the larger of the box's extent and 1°; e.g. a box center 2° away with
                    // extent 0.3° gives 2 ≤ 2.5, so the user is included, while 3° away is not.
                    this.MoveCamera(this.GetCameraUpdate(out bounds, distance <= Math.Max(extent, 1d) * 2.5), true);
                    return;
                }
            }

            if (this.mapItems != null && this.mapItems.Count == 1)
            {
                // The single item is at distance 0 from itself, so FitItemsAround always finds it
                // and frames it with the search square around it.
                Location itemLocation = new Location(BWU.J(114605));
                itemLocation.Latitude = this.mapItems[0].Position.Latitude;
                itemLocation.Longitude = this.mapItems[0].Position.Longitude;
                this.FitItemsAround(itemLocation, (int)(this.SearchRadius * 1000d * 2d));
                return;
            }

            // The user's location is added only when there are no items; the box is then that
            // single point.
            bool includeMyLocation = this.mapItems != null && this.mapItems.Count == 0 && hasLocation;
            this.MoveCamera(this.GetCameraUpdate(out bounds, includeMyLocation), true);
        }

        internal void MoveCamera(CameraUpdate update, bool animate = true)
        {
            // Before the map has loaded, the move is stored as pendingCameraAction and only the
            // last one survives; OnMapLoaded dispatches it.
            if (this.mapLoaded)
                YW.LJ(() => this.ApplyCamera(update, animate));
            else
                this.pendingCameraAction = () => YW.LJ(() => this.ApplyCamera(update, animate));
        }

        private void ApplyCamera(CameraUpdate update, bool animate = true)
        {
            try
            {
                // The lock is static, so camera calls from all instances run one at a time.
                lock (cameraLock)
                {
                    // Skipped when the map fragment fails the check or is detached.
                    if (!AndroidExtensions.H(this.mapFragment) && !this.mapFragment.IsDetached)
                    {
                        // AnimateCamera eases to the target, while MoveCamera jumps there.
                        if (animate)
                            this.mapFragment.ExtendedMap.AnimateCamera(update);
                        else
                            this.mapFragment.ExtendedMap.MoveCamera(update);
                    }
                }
            }
            catch (Exception exception)
            {
                // Failures are logged and not rethrown.
                PET.V(BWU.J(126024));
                AndroidExtensions.Debug(exception, null, true, false);
            }
        }

        /// <summary>
        /// Frames the items within radius/2 meters of center, together with center and the four
        /// corners of a square of half-side radius/2, using 100 px padding. Returns false and moves
        /// nothing when no item is that close, so callers can fall back to fitting all items.
        /// </summary>
        private bool FitItemsAround(Location center, int radius)
        {
            Location probe = new Location(BWU.J(114758));
            // Integer division; e.g. radius 15001 gives 7500.
            int halfRadius = radius / 2;
            var builder = new LatLngBounds.Builder();

            bool found = false;
            mapItems.ForEach(delegate (MapItem item)
            {
                probe.Latitude = item.Position.Latitude;
                probe.Longitude = item.Position.Longitude;
                // DistanceTo returns meters, so halfRadius is compared in meters.
                if (center.DistanceTo(probe) <= halfRadius)
                {
                    found = true;
                    builder.Include(item.Position);
                }
            });
            if (found)
            {
                LatLng latLng = new LatLng(center.Latitude, center.Longitude);
                builder.Include(latLng);
                // Including the corners keeps the view from zooming tighter than the search area,
                // even when only one item is close.
                LatLng[] corners = GetSquareCorners(latLng, halfRadius);
                SUJ.G(corners, delegate (LatLng corner)
                {
                    builder.Include(corner);
                }, 0, int.MaxValue);
                MoveCamera(CameraUpdateFactory.NewLatLngBounds(builder.Build(), 100), true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts radius meters to km, then to degrees: about 110.574 km per degree of latitude,
        /// and 110.572833·cos(latitude) km per degree of longitude. E.g. radius 5000 at latitude
        /// 60° gives 5/110.574 ≈ 0.0452° north and south and 5/55.286 ≈ 0.0904° east and west.
        /// Corners are returned SW, SE, NE, NW.
        /// </summary>
        private LatLng[] GetSquareCorners(LatLng center, int radius)
        {
            double dist = (double)radius / 1000.0;
            // This is π/180, converting latitude to radians for Math.Cos.
            double num1 = 0.017453292519943295 * center.Latitude;
            double num2 = 110.574235;
            double num3 = 110.572833 * Math.Cos(num1);
            double num4 = dist / num2;
            double num5 = dist / num3;
            double num6 = center.Latitude - num4;
            double num7 = center.Longitude - num5;
            double num8 = center.Latitude + num4;
            double num9 = center.Longitude + num5;
            return new LatLng[4]
            {
        new LatLng(num6, num7),
        new LatLng(num6, num9),
        new LatLng(num8, num9),
        new LatLng(num8, num7)
            };
        }

        /// <summary>
        /// Builds a box over all item positions, plus the user's last known location when asked for
        /// and usable, and returns a bounds update with 100 px padding. With no points at all, it
        /// keeps the current camera target at zoom level 2. bounds is assigned on both paths, so
        /// callers can read its center and corners.
        /// </summary>
        private CameraUpdate GetCameraUpdate(out LatLngBounds bounds, bool includeMyLocation = false)
        {
            LST.G(BWU.J(114781), mapItems);
            MWJ locationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<MWJ>();
            // Reads the last known MyLocation synchronously, unlike CenterMapAsync, which awaits
            // GetLocationAsync.
            WGU myLocation = locationService.MyLocation;
            List<LatLng> points = mapItems.Select(item => item.Position)
                .ToList();
            bool hasLocation = myLocation != null && myLocation.Latitude != 0 && myLocation.Longitude != 0;
            if (includeMyLocation && hasLocation)
                points.Add(new LatLng(myLocation.Latitude, myLocation.Longitude));
            var builder = new LatLngBounds.Builder();
            if (points.Count == 0)
            {
                // Uses the map captured in EnsureMap for the current camera target.
                builder.Include(map.CameraPosition.Target);
                bounds = builder.Build();
                return CameraUpdateFactory.NewLatLngZoom(bounds.Center, 2f);
            }
            foreach (LatLng point in points)
            {
                builder.Include(point);
            }
            bounds = builder.Build();
            return CameraUpdateFactory.NewLatLngBounds(bounds, 100);
        }

        internal override void LZT()
        {
        }

        protected override void VZT()
        {
        }

        #region Event handlers

        public void OnInfoWindowClick(IMarker selectedMarker)
        {
            // Nothing is reported when no handler is attached or no build has run yet.
            if (this.ItemSelected == null || this.mapItems == null)
                return;
            // Looks up the item whose stored marker has the clicked marker's Id; only items that
            // received a marker in AddMarkers can match.
            var item = mapItems.FirstOrDefault(i => i.Marker != null && i.Marker.Id == selectedMarker.Id);
            if (item != null)
                ItemSelected(item.DataItem);
        }

        public void OnMapLoaded()
        {
            // Set first, so MoveCamera calls made by the pending action or by SZT apply directly.
            this.mapLoaded = true;
            // Runs the last camera move requested before loading, then clears it so it runs only
            // once.
            SystemExtensions.Dispatch(this.pendingCameraAction);
            this.pendingCameraAction = null;
            if (this.refreshPending)
                this.SZT();
        }

        #endregion

        #region Properties

        internal override JD.DataListView IZT
        {
            get
            {
                return JD.DataListView.Map;
            }
        }

        protected double SearchRadius
        {
            get
            {
                // Values of 50000 and up are shifted down by 50000 and divided by 1000, so 52500
                // gives 2.5 and 50000 gives 0. Smaller values return as they are, so 10 gives 10.
                // Callers treat the result as kilometers.
                int radius = Global.DBInt(PHT.G(this[BWU.J(84427)], BWU.J(331)));
                if (radius >= 50000)
                    return (radius - 50000) / 1000f;
                return radius;
            }
        }

        protected bool ShowMyLocation
        {
            get
            {
                // True only when the setting reads as true and the location service is available.
                return Global.DBBool(PHT.G(this[BWU.J(189192)], BWU.J(83096)))
                       && Pelvedor.AppData.Services.IUserLocationService.LocationServiceIsAvailable;
            }
        }

        protected string TitleField
        {
            get
            {
                // When no title field is configured, the field chosen by FZT for the list type is
                // stored back into the settings, so later reads skip the lookup.
                if (string.IsNullOrEmpty(this[BWU.J(189233)]))
                {
                    Pelvedor.DataModel.AMDataField field = this.FZT(DataContainer.YKT, (Func<Pelvedor.DataModel.AMDataField, bool>)null);
                    if (field != null)
                        this[BWU.J(189233)] = field.Name;
                }
                return this[BWU.J(189233)];
            }
        }

        protected string ValueField
        {
            get
            {
                return Global.DBString(PHT.G(this[BWU.J(189262)], string.Empty));
            }
        }

        private double ToDouble(object value)
        {
            // A list contributes only its first element; an empty list passes null on.
            List<object> objectList = value as List<object>;
            return Global.DBDouble(objectList != null ? objectList.FirstOrDefault<object>() : value);
        }

        private string ToText(object value)
        {
            List<object> objectList = value as List<object>;
            return Global.DBString(objectList != null ? objectList.FirstOrDefault<object>() : value);
        }

        /// <summary>
        /// Sources are tried in order: a value in ExtraFields (as written by SetPosition), the
        /// item's own Long, a field named in the application item, the field cached for the list
        /// type, a field found with the Longitude data type, and then a fixed field name.
        /// </summary>
        private double ReadLongitude(CMSListContent item)
        {
            if (item == null)
                return 0.0;
            if (item.ExtraFields.ContainsKey(BWU.J(189291)))
                return this.ToDouble(item.ExtraFields[BWU.J(189291)]);
            if (item.Long.HasValue)
                return item.Long.Value;
            if (this.DataContainer.ApplicationItem != null)
            {
                string str = this.DataContainer.ApplicationItem[BWU.J(158105)];
                if (!string.IsNullOrEmpty(str))
                    return this.ToDouble(item.GetValue(str));
            }
            // Without a list type there is nothing to search, so longitude reads as 0.0.
            CJT listType = this.DataContainer.YKT;
            if (listType == null)
                return 0.0;
            if (this.longitudeFields.ContainsKey(listType.Id))
                return this.ToDouble(item.GetValue(this.longitudeFields[listType.Id]));
            string longitudeField = CMSListExtensions.J(listType, field => field.DataTypeId == JD.DataTypes.Longitude, 3);
            if (longitudeField != null)
            {
                // Caches the field name so later items of the same list type skip the search.
                this.longitudeFields[listType.Id] = longitudeField;
                return this.ToDouble(item.GetValue(longitudeField));
            }
            return this.ToDouble(item.GetValue(BWU.J(189322)));
        }

        /// <summary>
        /// Mirrors ReadLongitude with latitude keys and the Latitude data type; the ExtraFields key
        /// checked here is the one SetPosition writes latitude to.
        /// </summary>
        private double ReadLatitude(CMSListContent item)
        {
            if (item == null)
                return 0.0;
            if (item.ExtraFields.ContainsKey(BWU.J(189329)))
                return this.ToDouble(item.ExtraFields[BWU.J(189329)]);
            if (item.Lat.HasValue)
                return item.Lat.Value;
            if (this.DataContainer.ApplicationItem != null)
            {
                string str = this.DataContainer.ApplicationItem[BWU.J(158078)];
                if (!string.IsNullOrEmpty(str))
                    return this.ToDouble(item.GetValue(str));
            }
            CJT listType = this.DataContainer.YKT;
            if (listType == null)
                return 0.0;
            if (this.latitudeFields.ContainsKey(listType.Id))
                return this.ToDouble(item.GetValue(this.latitudeFields[listType.Id]));
            string latitudeField = CMSListExtensions.J(listType, field => field.DataTypeId == JD.DataTypes.Latitude, 3);
            if (latitudeField != null)
            {
                this.latitudeFields[listType.Id] = latitudeField;
                return this.ToDouble(item.GetValue(latitudeField));
            }
            return this.ToDouble(item.GetValue(BWU.J(189358)));
        }

        #endregion
        #region Methods
        /// <summary>
        /// Offsets a point the way OffsetPosition does, then builds a T through its constructor
        /// that takes two doubles, latitude first.
        /// </summary>
        private T CreateOffsetPosition<T>(double latitude, double longitude, double bearing, double distance)
        {
            double offsetLatitude;
            double offsetLongitude;
            this.OffsetPosition(latitude, longitude, bearing, distance, out offsetLatitude, out offsetLongitude);
            return TypeExtensions.CreateInstance<T>(typeof(T), new Type[] { typeof(double), typeof(double) }, new object[2]
            { offsetLatitude, offsetLongitude });
        }

        /// <summary>
        /// Great-circle destination on a sphere of radius 6378100 m, with bearing in radians
        /// clockwise from north and distance in meters. E.g. from (0, 0) with bearing 0 and 6 m,
        /// the angular distance is about 9.41e-7 rad, giving a latitude of about 0.0000539° and an
        /// unchanged longitude.
        /// </summary>
        private void OffsetPosition(double latitude, double longitude, double bearing, double distance, out double newLatitude, out double newLongitude)
        {
            double num1 = latitude * Math.PI / 180.0;
            double num2 = longitude * Math.PI / 180.0;
            double num3 = distance / 6378100.0;
            double num4 = Math.Asin(Math.Sin(num1) * Math.Cos(num3) + Math.Cos(num1) * Math.Sin(num3) * Math.Cos(bearing));
            double num5 = num2 + Math.Atan2(Math.Sin(bearing) * Math.Sin(num3) * Math.Cos(num1), Math.Cos(num3) - Math.Sin(num1) * Math.Sin(num4));
            newLatitude = num4 * 180.0 / Math.PI;
            newLongitude = num5 * 180.0 / Math.PI;
        }

        /// <summary>
        /// Returns the configured image field's value for the item, passed through that field's
        /// DisplayFunction when a field definition was found. With no configured field it returns
        /// an empty string, and a list value becomes an empty string before DisplayFunction.
        /// </summary>
        private string GetMarkerImage(CMSListContent item)
        {
            string imageField = this[BWU.J(160025)];
            if (string.IsNullOrEmpty(imageField))
                return string.Empty;
            // Resolved once from the first item and reused for all later items.
            if (this.markerImageField == null)
                this.markerImageField = Pelvedor.DataModel.AMDataField.GetFieldForItem(item, imageField);
            string value = null;
            object obj = item.GetValue(imageField);
            if (obj is List<object>)
                value = string.Empty;
            else
                value = Global.DBString(obj);
            if (this.markerImageField == null)
                return value;
            return this.markerImageField.DisplayFunction(value);
        }

        protected bool MarkerImageFieldMatches
        {
            get
            {
                // True when the configured image field equals a fixed name.
                return string.Equals(Global.DBString(this[BWU.J(160025)]), BWU.J(189365));
            }
        }

        /// <summary>
        /// Reads the value field as a double; without a configured field it returns 0.0.
        /// </summary>
        private double ReadValue(CMSListContent item)
        {
            string valueField = this.ValueField;
            double num = 0.0;
            if (!string.IsNullOrEmpty(valueField))
                num = Global.DBDouble(item.GetValue(valueField));
            return num;
        }
        #endregion

        #region Map item

        /// <summary>
        /// Pairs a content item with its title, description, marker image and placed marker.
        /// Coordinates are not stored but read through the GetLatitude and GetLongitude delegates
        /// on every Position access. The bitmap cache is static, shared by every MapItem and
        /// guarded by cacheLock.
        /// </summary>
        private sealed class MapItem
        {
            /// <summary>
            /// Created on the first CacheBitmap call and dropped as a whole by ClearCache.
            /// </summary>
            private static Dictionary<string, Bitmap> bitmapCache;
            private static readonly object cacheLock = new object();
            private LatLng position;
            private string title;
            private string description;
            private string markerImage;
            private CMSListContent dataItem;
            private Func<CMSListContent, double> getLatitude;
            private Func<CMSListContent, double> getLongitude;
            private IMarker marker;

            internal MapItem(CMSListContent content)
            {
                LST.G(BWU.J(189390), content);
                this.DataItem = content;
                this.title = DataExtensions.RemoveHtmlTags(content.Name ?? string.Empty);
                this.description = DataExtensions.RemoveHtmlTags(content.Description ?? string.Empty);
                // The defaults read the item's own Lat and Long; CreateMapItem replaces them with
                // the fragment's readers.
                this.GetLatitude = DefaultLatitude;
                this.GetLongitude = DefaultLongitude;
            }

            internal MapItem(CMSListContent content, string title, string description)
              : this(content)
            {
                // The chained constructor has already set these from content; they are overwritten
                // with the given values, stripped of HTML.
                this.title = DataExtensions.RemoveHtmlTags(title ?? string.Empty);
                this.description = DataExtensions.RemoveHtmlTags(description ?? string.Empty);
            }

            public LatLng Position
            {
                get
                {
                    // Both delegates are read on every access; the cached LatLng is replaced only
                    // when a coordinate changed, so repeated reads return the same instance.
                    double latitude = this.GetLatitude(this.DataItem);
                    double longitude = this.GetLongitude(this.DataItem);
                    if (this.position == null || this.position.Latitude != latitude || this.position.Longitude != longitude)
                        this.position = new LatLng(latitude, longitude);
                    return this.position;
                }
                set
                {
                    // A value set here lasts only until the next get finds different coordinates
                    // from the delegates.
                    this.position = value;
                }
            }

            public string Title
            {
                get
                {
                    return this.title;
                }
            }

            public string Description
            {
                get
                {
                    return this.description;
                }
            }

            internal string MarkerImage
            {
                get
                {
                    return this.markerImage;
                }
                set
                {
                    this.markerImage = value;
                }
            }

            internal CMSListContent DataItem
            {
                get
                {
                    return this.dataItem;
                }
                set
                {
                    this.dataItem = value;
                }
            }

            internal Func<CMSListContent, double> GetLatitude
            {
                get
                {
                    return this.getLatitude;
                }
                set
                {
                    this.getLatitude = value;
                }
            }

            internal Func<CMSListContent, double> GetLongitude
            {
                get
                {
                    return this.getLongitude;
                }
                set
                {
                    this.getLongitude = value;
                }
            }

            public IMarker Marker
            {
                get
                {
                    return this.marker;
                }
                set
                {
                    this.marker = value;
                }
            }

            public async Task<MarkerOptions> CreateMarkerOptionsAsync()
            {
                try
                {
                    // Any failure, including in icon loading, returns null, which SZT skips.
                    Bitmap icon = await this.LoadMarkerBitmapAsync(this.MarkerImage).ConfigureAwait(false);
                    return this.CreateMarkerOptions(icon);
                }
                catch (Exception ex)
                {
                    PET.V(BWU.J(590407), ex.ToString());
                    return null;
                }
            }

            public MarkerOptions CreateMarkerOptions(Bitmap icon = null)
            {
                MarkerOptions markerOptions = new MarkerOptions();
                markerOptions.Real.SetPosition(this.Position);
                // The title and snippet are converted for right-to-left text; the snippet is set
                // only when a description exists.
                markerOptions.Real.SetTitle(Pelvedor.StringExtensions.ConvertRtl(this.Title));
                if (!string.IsNullOrEmpty(this.Description))
                    markerOptions.Real.SetSnippet(Pelvedor.StringExtensions.ConvertRtl(this.Description));
                // Without an icon the map's default marker is used.
                if (icon != null)
                    markerOptions.InvokeIcon(BitmapDescriptorFactory.FromBitmap(icon));
                return markerOptions;
            }

            public void SetPosition(double latitude, double longitude)
            {
                // These are the ExtraFields keys that ReadLatitude and ReadLongitude check first,
                // so the new position shows through Position once the fragment's readers are
                // injected; the default readers ignore these keys.
                this.DataItem.ExtraFields[BWU.J(189329)] = latitude;
                this.DataItem.ExtraFields[BWU.J(189291)] = longitude;
            }

            private async Task<Bitmap> LoadMarkerBitmapAsync(string url)
            {
                try
                {
                    if (string.IsNullOrEmpty(url))
                        return null;
                    // A cached bitmap that has been recycled is treated as a miss and loaded
                    // again.
                    Bitmap cached = GetCachedBitmap(url);
                    if (!AndroidExtensions.H(cached) && !cached.IsRecycled)
                        return cached;

                    // A failed load returns null, and the marker then gets the default icon.
                    BitmapDrawable drawable = await YCJ.GJ(null, url, CacheMode.Persistent, null, default(System.Drawing.Size)).ConfigureAwait(false);
                    if (AndroidExtensions.H(drawable))
                        return null;

                    // Scaled to 40 by 40 dp before caching, so cached bitmaps are already
                    // icon-sized.
                    Drawable resized = await HCJ.C(null, drawable, AndroidExtensions.Dip(40, null), AndroidExtensions.Dip(40, null), CacheMode.Lru).ConfigureAwait(false);
                    BitmapDrawable scaled = resized as BitmapDrawable;
                    if (AndroidExtensions.H(scaled))
                        return null;
                    return CacheBitmap(url, scaled.Bitmap);
                }
                catch (Exception ex)
                {
                    PET.V(BWU.J(590484), ex.ToString());
                    return null;
                }
            }

            public static Bitmap GetCachedBitmap(string url)
            {
                lock (cacheLock)
                {
                    return bitmapCache != null ? DataExtensions.GetOrDefault<string, Bitmap>(bitmapCache, url) : null;
                }
            }

            public static Bitmap CacheBitmap(string url, Bitmap bitmap)
            {
                // Bitmaps that fail the check are not cached, and null is returned.
                if (AndroidExtensions.H(bitmap))
                    return null;
                lock (cacheLock)
                {
                    if (bitmapCache == null)
                        bitmapCache = new Dictionary<string, Bitmap>();
                    // A later load of the same url replaces the earlier entry.
                    bitmapCache[url] = bitmap;
                }
                return bitmap;
            }

            public static void ClearCache()
            {
                lock (cacheLock)
                {
                    // The whole dictionary is dropped, so bitmaps are loaded again on next use.
                    bitmapCache = null;
                }
            }

            private static double DefaultLatitude(CMSListContent content)
            {
                // Falls back to a fixed parsed value when the item has no latitude;
                // DefaultLongitude does the same for longitude.
                if (content.Lat.HasValue)
                    return content.Lat.Value;
                return Global.DBDouble(BWU.J(125988));
            }

            private static double DefaultLongitude(CMSListContent content)
            {
                if (content.Long.HasValue)
                    return content.Long.Value;
                return Global.DBDouble(BWU.J(126005));
            }
        }
        #endregion
    }
}
