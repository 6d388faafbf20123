/*
 * Shows list content items as markers on a Google map hosted in a child map fragment. The map is
 * requested asynchronously, with at most one request pending at a time. When it is ready, click,
 * load and clustering hooks are attached, and OnMapLoaded runs any camera move that YIN queued
 * earlier. VPN cancels any running load and starts LoadMarkersAsync on a background task. That
 * load clears the map, builds a MarkerData per item with a valid position, fans out items sharing
 * identical coordinates, loads icons and adds the markers on the UI thread. UpdateCameraAsync then
 * frames the markers, the device location and a configured zoom radius.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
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
using Com.Androidmapsextensions;
using MarkerOptions = Com.Androidmapsextensions.MarkerOptions;
using SupportMapFragment = Com.Androidmapsextensions.SupportMapFragment;

namespace A
{
  internal sealed partial class ZHN : PUN, IGoogleMapOnInfoWindowClickListener, IJavaObject, IDisposable, IGoogleMapOnMapLoadedCallback, Android.Gms.Maps.GoogleMap.IOnMapLoadedCallback
  {
    /// <summary>
    /// Cache of the latitude field name found for each CMS list Id, so the field search in
    /// GetLatitude runs once per list.
    /// </summary>
    private readonly Dictionary<Guid, string> latitudeFieldNames = new Dictionary<Guid, string>();
    /// <summary>
    /// Same per-list cache as latitudeFieldNames, used by GetLongitude.
    /// </summary>
    private readonly Dictionary<Guid, string> longitudeFieldNames = new Dictionary<Guid, string>();
    /// <summary>
    /// Markers currently on the map, filled by AddMarkers on the UI thread and read by
    /// UpdateInfoWindows.
    /// </summary>
    private List<Com.Androidmapsextensions.IMarker> markers;
    /// <summary>
    /// Marker data of the latest completed load. It is replaced as a whole by LoadMarkersAsync and
    /// is searched by OnInfoWindowClick and the camera methods.
    /// </summary>
    private List<ZHN.MarkerData> markerData;
    /// <summary>
    /// Receives the view's on-screen x and y in OnMapReady; ShowNoData uses the y value to place
    /// its toast.
    /// </summary>
    private int[] screenLocation = new int[2];
    private SupportMapFragment mapFragment;
    private IGoogleMap map;
    /// <summary>
    /// Set once OnMapLoaded fires. Until then YIN stores camera moves instead of applying them.
    /// </summary>
    private bool mapLoaded;
    private bool reloadPending;
    /// <summary>
    /// True while GetExtendedMapAsync is outstanding, so repeated RequestMap calls from
    /// OnViewCreated and OnResume do not start a second request.
    /// </summary>
    private bool mapRequested;
    /// <summary>
    /// Holds only the most recent camera move asked for before the map loaded; each earlier one is
    /// overwritten.
    /// </summary>
    private Action pendingCameraAction;
    /// <summary>
    /// Source of the token for the running load. VPN cancels it before creating a new one, so an
    /// older load stops adding markers.
    /// </summary>
    private CancellationTokenSource loadCancellation;
    /// <summary>
    /// Resolved from the first item passed to GetMarkerImage and then reused for all later items.
    /// </summary>
    private Pelvedor.DataModel.AMDataField markerImageField;
    internal const string UOL = "EnableClustering";

    public ZHN()
    {
    }

    internal ZHN(XVN dataContainer)
      : base(0, dataContainer)
    {
    }

    public ZHN(IntPtr handle, JniHandleOwnership transfer)
      : base(handle, transfer)
    {
    }

    /// <summary>
    /// Static, so camera moves from every instance of this fragment are serialized against one
    /// another.
    /// </summary>
    private static object CameraLock = new object();

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      View view = inflater.Inflate(2130903125, container, false);
      // Enables scroll gestures, zoom controls and zoom gestures, and sets map type 1, which the
      // Maps API defines as the normal map.
      GoogleMapOptions options = new GoogleMapOptions().InvokeScrollGesturesEnabled(true).InvokeZoomControlsEnabled(true).InvokeZoomGesturesEnabled(true).InvokeMapType(1);
      // Reuses the existing map fragment when the view is recreated, so the map is not built
      // again.
      if (this.mapFragment == null)
        this.mapFragment = SupportMapFragment.NewInstance(options);
      // The tag passed here is the one RequestMap uses to find the fragment again when the field
      // is null.
      Com.Androidmapsextensions.SupportMapFragment supportMapFragment = Pelvedor.AndroidExtensions.DisplayAt<SupportMapFragment>(this.mapFragment, this, 2131493216, -1, -1, false, OJK.N(280620));
      return view;
    }

    public override void OnViewCreated(View view, Bundle savedInstanceState)
    {
      base.OnViewCreated(view, savedInstanceState);
      // Fresh lists on each view creation; the map request below fills them once data loads.
      this.markerData = new List<ZHN.MarkerData>();
      this.markers = new List<Com.Androidmapsextensions.IMarker>();
      this.RequestMap();
    }

    public override void OnResume()
    {
      // Has no effect if the map is already set or a request is pending.
      this.RequestMap();
      base.OnResume();
    }

    public override void EVL()
    {
      base.EVL();
      this.RefreshMarkersIfNeeded();
    }

    private void RefreshMarkersIfNeeded()
    {
      XVN dataContainer = this.DataContainer;
      IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> activeData = this.ActiveData;
      // Skips the reload when there are no groups, when the only group is empty, or when the WG.N
      // check on markers fails.
      if (activeData == null || Enumerable.Count<IGrouping<string, Pelvedor.CMSListContent>>(activeData) == 0 || Enumerable.Count<IGrouping<string, Pelvedor.CMSListContent>>(activeData) == 1 && Enumerable.Count<Pelvedor.CMSListContent>(Enumerable.First<IGrouping<string, Pelvedor.CMSListContent>>(activeData)) == 0 || !WG.N<Com.Androidmapsextensions.IMarker>(this.markers))
        return;
      this.VPN();
    }

    private void RequestMap()
    {
      // Guard against repeated requests; mapRequested is cleared in OnMapReady.
      if (this.map != null || this.mapRequested)
        return;
      if (this.mapFragment == null)
        this.mapFragment = this.ChildFragmentManager.FindFragmentByTag(OJK.N(280620)) as SupportMapFragment;
      AYN callback = new AYN();
      // The lambda captures the callback so OnMapReady can read its Map property once the event
      // fires.
      callback.N += (sender, e) => this.OnMapReady(callback);
      this.mapRequested = true;
      this.mapFragment.GetExtendedMapAsync(callback);
    }

    private void OnMapReady(AYN callback)
    {
      // Cleared before checking the result, so a null map lets a later RequestMap try again.
      this.mapRequested = false;
      this.map = callback.Map;
      if (this.map != null)
      {
        this.map.SetOnMapLoadedCallback(this);
        if (this.ShowMyLocation)
          PermissionsManager.CheckPermission(Permissions.Location, result => this.map.MyLocationEnabled = this.ShowMyLocation && result.AllGranted, null);
        this.map.SetOnInfoWindowClickListener(this);
        this.map.SetClustering(new ClusteringSettings());
      }
      // Records where the view sits on screen; ShowNoData shifts its toast by the y value.
      this.View.GetLocationOnScreen(this.screenLocation);
    }

    protected override void VPN()
    {
      YK.U(OJK.N(63378), OJK.N(280641));
      // Cancels the previous load so that only the newest one can add markers; the old token is
      // still checked by LoadMarkersAsync and AddMarkers.
      if (this.loadCancellation != null)
        this.loadCancellation.Cancel();
      this.loadCancellation = new CancellationTokenSource();
      CancellationToken token = this.loadCancellation.Token;
      try
      {
        // Runs the load on the thread pool and does not wait for it; start failures are caught
        // below.
        Task.Run(() => this.LoadMarkersAsync(token), token).ConfigureAwait(false);
      }
      catch (Exception)
      {
        YK.H(OJK.N(280676));
      }
    }

    private async Task LoadMarkersAsync(CancellationToken token)
    {
      try
      {
        if (Pelvedor.AndroidExtensions.T(this) || Pelvedor.AndroidExtensions.T(this.Activity) || Pelvedor.AndroidExtensions.aje(this.View))
          return;
        // Clears the reload flag that OnMapLoaded checks before calling VPN again.
        this.reloadPending = false;
        try
        {
          // Clearing the map is posted to the UI thread and not awaited, so the work below
          // continues at once.
          UIManager.RunOnUiThreadAsync(() => Pelvedor.AndroidExtensions.NotDisposed<SupportMapFragment>(this.mapFragment, ClearMap), token).ConfigureAwait(false);
        }
        catch (Exception)
        {
          YK.H(OJK.N(598532));
        }
        if (this.ActiveData == null)
          return;
        string titleField = this.TitleField;
        // Flattens all groups into one list, builds a MarkerData per item and drops items with
        // unusable coordinates. The inner ToList takes a snapshot of ActiveData first.
        List<ZHN.MarkerData> items = this.ActiveData
          .SelectMany(group => group.ToList())
          .ToList()
          .Select(item => this.CreateMarkerData(item, titleField))
          .Where(ZHN.IsValidPosition)
          .ToList();
        // Groups items by exact latitude/longitude pair. Items at identical coordinates share a
        // group and are fanned out by SpreadOverlapping; a group of one is left unchanged.
        foreach (IGrouping<Q<double, double>, ZHN.MarkerData> group in items.GroupBy(item => new Q<double, double>(item.Position.Latitude, item.Position.Longitude)))
        {
          if (!token.IsCancellationRequested)
            this.SpreadOverlapping(group);
        }
        // Published only after spreading, so the camera update and info window click lookup see
        // the final positions.
        this.markerData = items;
        try
        {
          // The camera is framed from the positions now, before any marker exists; AddMarkers
          // frames it again once markers are placed.
          UIManager.RunOnUiThreadAsync(() => this.UpdateCameraIfAttached(), token).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
          YK.V(OJK.N(598569), ex);
        }
        // An empty list after filtering skips marker creation and leads to the no-data toast
        // below.
        if (items.Count > 0)
        {
          // Keyed by the options object so AddMarkers can link each placed marker back to its
          // MarkerData.
          Dictionary<MarkerOptions, ZHN.MarkerData> markerOptions = new Dictionary<MarkerOptions, ZHN.MarkerData>();
          foreach (ZHN.MarkerData item in items)
          {
            if (token.IsCancellationRequested)
              break;
            // Icons load one item at a time. A null result means the options could not be built,
            // and that item gets no marker.
            MarkerOptions options = await item.CreateMarkerOptionsAsync().ConfigureAwait(false);
            if (options != null)
              markerOptions.Add(options, item);
          }
          // Marker adding is skipped when a newer load has already cancelled this one.
          if (!token.IsCancellationRequested)
            this.AddMarkers(markerOptions, token);
        }
      }
      catch (Exception)
      {
        YK.H(OJK.N(598638));
      }
      // Reached after a finished or failed load, but not after the early returns above. An empty
      // or missing list shows the no-data toast.
      if (this.markerData == null || Enumerable.Count<ZHN.MarkerData>(this.markerData) == 0)
      {
        try
        {
          UIManager.Execute(() => this.ShowNoData(), token);
        }
        catch
        {
        }
      }
    }

    private ZHN.MarkerData CreateMarkerData(Pelvedor.CMSListContent item, string titleField)
    {
      // The snippet is always empty here, so CreateMarkerOptions never sets one.
      string title = BN.aeo(item.GetValue(titleField));
      return new ZHN.MarkerData(item, title ?? string.Empty, string.Empty)
      {
        GetLatitude = new Func<Pelvedor.CMSListContent, double>(this.GetLatitude),
        GetLongitude = new Func<Pelvedor.CMSListContent, double>(this.GetLongitude),
        MarkerImage = this.GetMarkerImage(item)
      };
    }

    private static bool IsValidPosition(ZHN.MarkerData item)
    {
      // Treats exactly (0, 0) as a missing position. For example, (0, 0) is rejected, (91, 10)
      // fails the latitude range, and (45, 181) fails the longitude range.
      if (item.Position.Latitude == 0.0 && item.Position.Longitude == 0.0)
        return false;
      if (Math.Abs(item.Position.Latitude) <= 90.0)
        return Math.Abs(item.Position.Longitude) <= 180.0;
      return false;
    }

    private void UpdateCameraIfAttached()
    {
      if (Pelvedor.AndroidExtensions.T(this) || Pelvedor.AndroidExtensions.T(this.Activity) || Pelvedor.AndroidExtensions.aje(this.View))
        return;
      try
      {
        this.UpdateCamera();
      }
      catch (Exception ex)
      {
        YK.G(OJK.N(579193), ex.ToString());
      }
    }

    private void ShowNoData()
    {
      // Centered, then moved down by the map view's on-screen y recorded in OnMapReady.
      Toast toast = Toast.MakeText(this.mapFragment.Activity, AK.J[OJK.N(347702)], ToastLength.Long);
      toast.SetGravity(GravityFlags.Center, 0, this.screenLocation[1]);
      toast.Show();
    }

    private void AddMarkers(Dictionary<MarkerOptions, ZHN.MarkerData> markerOptions, CancellationToken token)
    {
      try
      {
        UIManager.RunOnUiThreadAsync(() =>
        {
          // Checks the token again on the UI thread, because a newer load may have started while
          // this action waited.
          if (markerOptions == null || Pelvedor.AndroidExtensions.T(this) || Pelvedor.AndroidExtensions.T(this.Activity) || Pelvedor.AndroidExtensions.aje(this.View) || token.IsCancellationRequested)
            return;
          IGoogleMap googleMap = Pelvedor.AndroidExtensions.NotDisposed<SupportMapFragment, IGoogleMap>(this.mapFragment, fragment => fragment.ExtendedMap);
          if (googleMap != null)
          {
            foreach (KeyValuePair<MarkerOptions, ZHN.MarkerData> current in markerOptions)
            {
              if (token.IsCancellationRequested)
                break;
              Com.Androidmapsextensions.IMarker marker = googleMap.AddMarker(current.Key);
              // Each marker is stored both in the list and on its MarkerData, so OnInfoWindowClick
              // can map a clicked marker back to its data item.
              this.markers.Add(marker);
              current.Value.Marker = marker;
            }
            // After markers are placed, the info windows are refreshed and the camera is framed
            // again.
            this.UpdateInfoWindows();
            this.UpdateCamera();
          }
        }, token);
      }
      catch (Exception ex)
      {
        YK.H(ex);
      }
    }

    private void UpdateInfoWindows()
    {
      if (this.markers == null)
        return;
      // A single marker opens its info window right away. With several markers, any open window is
      // closed so none covers the others.
      if (this.markers.Count == 1)
      {
        Enumerable.FirstOrDefault<Com.Androidmapsextensions.IMarker>(this.markers).ShowInfoWindow();
      }
      else
      {
        using (List<Com.Androidmapsextensions.IMarker>.Enumerator enumerator = this.markers.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            Com.Androidmapsextensions.IMarker current = enumerator.Current;
            if (current.IsInfoWindowShown)
              current.HideInfoWindow();
          }
        }
      }
    }

    /// <summary>
    /// Places every item of an overlapping group on a small circle around the shared point, so
    /// clustered markers can be told apart.
    /// </summary>
    private void SpreadOverlapping(IEnumerable<ZHN.MarkerData> items)
    {
      int num = Enumerable.Count<ZHN.MarkerData>(items);
      if (num <= 1)
        return;
      // The radius in meters grows with the group size, and the angle is split evenly. For
      // example, 4 items give a radius of 3 * 4 / 2 = 6 m and a step of 2π/4 = π/2, so bearings
      // are 0, π/2, π and 3π/2.
      double num1 = 3.0 * (double) num / 2.0;
      double num2 = 2.0 * Math.PI / (double) num;
      int num3 = 0;
      using (IEnumerator<ZHN.MarkerData> enumerator = items.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          ZHN.MarkerData current = enumerator.Current;
          double num4 = num2 * (double) num3;
          double lat;
          double num5;
          this.OffsetCoordinates(current.Position.Latitude, current.Position.Longitude, num4, num1, out lat, out num5);
          // Writes the new coordinates into the item's ExtraFields. The Position getter then
          // returns them through GetLatitude/GetLongitude.
          current.SetPosition(lat, num5);
          ++num3;
        }
      }
    }

    /// <summary>
    /// Before OnMapLoaded the move is stored and replaces any earlier stored move; after that it is
    /// applied right away.
    /// </summary>
    internal void YIN(CameraUpdate cameraUpdate, bool animate = true)
    {
      if (this.mapLoaded)
        BX.IL(() => this.ApplyCamera(cameraUpdate, animate));
      else
        this.pendingCameraAction = () => BX.IL(() => this.ApplyCamera(cameraUpdate, animate));
    }

    private void ApplyCamera(CameraUpdate cameraUpdate, bool animate = true)
    {
      try
      {
        lock (ZHN.CameraLock)
        {
          // Skips the move if the fragment is detached; failures are logged and do not propagate.
          if (!Pelvedor.AndroidExtensions.T(this.mapFragment) && !this.mapFragment.IsDetached)
          {
            if (animate)
              this.mapFragment.ExtendedMap.AnimateCamera(cameraUpdate);
            else
              this.mapFragment.ExtendedMap.MoveCamera(cameraUpdate);
          }
        }
      }
      catch (Exception ex)
      {
        YK.G(OJK.N(280713));
        Pelvedor.AndroidExtensions.Debug(ex, (string) null, true, false);
      }
    }

    /// <summary>
    /// Frames the markers lying within distance / 2 meters of the location. It returns false,
    /// leaving the camera alone, when none are found.
    /// </summary>
    private bool ZoomToNearby(Location location, int distance)
    {
      Location probe = new Location(OJK.N(28501));
      // Callers pass twice the zoom radius, so this is the radius itself. For example,
      // ZoomRadiusKm 2.5 gives 5000 here and 2500 m.
      int radius = distance / 2;
      LatLngBounds.Builder builder = new LatLngBounds.Builder();
      bool found = false;
      this.markerData.ForEach(item =>
      {
        probe.Latitude = item.Position.Latitude;
        probe.Longitude = item.Position.Longitude;
        if (location.DistanceTo(probe) <= radius)
        {
          found = true;
          builder.Include(item.Position);
        }
      });
      if (!found)
        return false;
      LatLng latLng = new LatLng(location.Latitude, location.Longitude);
      builder.Include(latLng);
      // Adds the corners of a square reaching radius meters from the center, so the framed area is
      // at least twice the radius across even for a single nearby marker.
      WG.Q<LatLng>(this.GetSquareAround(latLng, radius), point => builder.Include(point), 0, int.MaxValue);
      // 100 is the padding in pixels around the bounds.
      this.YIN(CameraUpdateFactory.NewLatLngBounds(builder.Build(), 100), true);
      return true;
    }

    /// <summary>
    /// Returns the four corners of a square reaching distance meters from the center on each side,
    /// going clockwise from the south-west.
    /// </summary>
    private LatLng[] GetSquareAround(LatLng center, int distance)
    {
      // The distance is converted to km and divided by the km-per-degree factors; a degree of
      // longitude shrinks with the cosine of the latitude. For example, 5000 m at latitude 60
      // gives about 5 / 110.574 ≈ 0.045° of latitude and 5 / (110.573 * 0.5) ≈ 0.090° of
      // longitude.
      double num1 = (double) distance / 1000.0;
      double num2 = 0.017453292519943295 * center.Latitude;
      double num3 = 110.574235;
      double num4 = 110.572833 * Math.Cos(num2);
      double num5 = num1 / num3;
      double num6 = num1 / num4;
      double latitude1 = center.Latitude - num5;
      double longitude1 = center.Longitude - num6;
      double latitude2 = center.Latitude + num5;
      double longitude2 = center.Longitude + num6;
      return new LatLng[4]
      {
        new LatLng(latitude1, longitude1),
        new LatLng(latitude1, longitude2),
        new LatLng(latitude2, longitude2),
        new LatLng(latitude2, longitude1)
      };
    }

    /// <summary>
    /// Builds a camera update that fits all marker positions, optionally adding the device
    /// location, and returns the bounds used.
    /// </summary>
    private CameraUpdate GetCameraUpdate(out LatLngBounds bounds, bool includeMyLocation = false)
    {
      PEL.Q(OJK.N(28524), this.markerData);
      NXN myLocation = Pelvedor.IoC.ServiceLocator.Default.Resolve<KXN>().MyLocation;
      List<LatLng> list = Enumerable.ToList<LatLng>(Enumerable.Select<ZHN.MarkerData, LatLng>(this.markerData, item => item.Position));
      // A location of exactly 0 latitude or 0 longitude counts as unknown.
      bool hasLocation = myLocation != null && myLocation.Latitude != 0.0 && myLocation.Longitude != 0.0;
      if (includeMyLocation & hasLocation)
        list.Add(new LatLng(myLocation.Latitude, myLocation.Longitude));
      LatLngBounds.Builder builder1 = new LatLngBounds.Builder();
      // With no points, bounds made from only the current camera target are used and the update
      // zooms out to level 2 at that point.
      if (list.Count == 0)
      {
        LatLngBounds.Builder builder2 = builder1.Include(this.map.CameraPosition.Target);
        bounds = builder1.Build();
        return CameraUpdateFactory.NewLatLngZoom(bounds.Center, 2f);
      }
      using (List<LatLng>.Enumerator enumerator = list.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          LatLng current = enumerator.Current;
          LatLngBounds.Builder builder3 = builder1.Include(current);
        }
      }
      bounds = builder1.Build();
      return CameraUpdateFactory.NewLatLngBounds(bounds, 100);
    }

    internal override void QJN()
    {
    }

    protected override void HPN()
    {
    }

    public void OnInfoWindowClick(Com.Androidmapsextensions.IMarker selectedMarker)
    {
      if (this.ItemSelected == null)
        return;
      if (this.markerData != null)
      {
        // Compares marker Ids, because the marker instance passed in need not be the same object
        // stored on the MarkerData.
        ZHN.MarkerData selected = Enumerable.FirstOrDefault<ZHN.MarkerData>(this.markerData, item => item.Marker != null && item.Marker.Id == selectedMarker.Id);
        if (selected != null)
          this.ItemSelected(selected.DataItem);
      }
    }

    public void OnMapLoaded()
    {
      // From here on YIN applies camera moves immediately; any move stored earlier is run now and
      // then dropped.
      this.mapLoaded = true;
      WG.Q(this.pendingCameraAction);
      this.pendingCameraAction = null;
      if (!this.reloadPending)
        return;
      // Reloads only if reloadPending has been set since the last load began.
      this.VPN();
    }

    internal override Pelvedor.Environment.DataListView ZPN
    {
      get
      {
        return Pelvedor.Environment.DataListView.Map;
      }
    }

    protected double ZoomRadiusKm
    {
      get
      {
        // Settings of 50000 or more encode a finer radius. For example, 52500 becomes (52500 -
        // 50000) / 1000 = 2.5 km, while 3 stays 3 km.
        int num = BN.aen(GSL.Q(this[OJK.N(16385)], OJK.N(13822)));
        if (num >= 50000)
          return (num - 50000) / 1000f;
        return (double) num;
      }
    }

    protected bool ShowMyLocation
    {
      get
      {
        if (BN.W(GSL.Q(this[OJK.N(280760)], OJK.N(15054))))
          return AppData.Services.IUserLocationService.LocationServiceIsAvailable;
        return false;
      }
    }

    protected string TitleField
    {
      get
      {
        // On first use, the title field is filled from GPN for the current list and written back
        // to the setting, so later reads skip the lookup.
        if (string.IsNullOrEmpty(this[OJK.N(280801)]))
        {
          Pelvedor.DataModel.AMDataField mfn = this.GPN(this.DataContainer.CMSList, (string) null);
          if (mfn != null)
            this[OJK.N(280801)] = mfn.Name;
        }
        return this[OJK.N(280801)];
      }
    }

    protected string ValueField
    {
      get
      {
        return BN.aeo(GSL.Q(this[OJK.N(280830)], string.Empty));
      }
    }

    private double ToDouble(object value)
    {
      // Multi-value fields arrive as List<object>; only the first entry is converted.
      List<object> list = value as List<object>;
      return BN.aev(list != null ? Enumerable.FirstOrDefault<object>(list) : value);
    }

    private string ToText(object value)
    {
      List<object> list = value as List<object>;
      return BN.aeo(list != null ? Enumerable.FirstOrDefault<object>(list) : value);
    }

    /// <summary>
    /// Looks up the longitude in this order: a spread value in ExtraFields, the item's Long, the
    /// field named by the application item, a cached or discovered Longitude-type field of the
    /// list, then a fallback field name. It returns 0 when the item or list is null.
    /// </summary>
    private double GetLongitude(Pelvedor.CMSListContent item)
    {
      if (item == null)
        return 0.0;
      if (item.ExtraFields.ContainsKey(OJK.N(280859)))
        return this.ToDouble(item.ExtraFields[OJK.N(280859)]);
      if (item.Long.HasValue)
        return item.Long.Value;
      if (this.DataContainer.ApplicationItem != null)
      {
        string str = this.DataContainer.ApplicationItem[OJK.N(217469)];
        if (!string.IsNullOrEmpty(str))
          return this.ToDouble(item.GetValue(str));
      }
      LJL ljl = this.DataContainer.CMSList;
      if (ljl == null)
        return 0.0;
      // The field search result is cached per list Id, so each list is searched only once.
      if (this.longitudeFieldNames.ContainsKey(ljl.Id))
        return this.ToDouble(item.GetValue(this.longitudeFieldNames[ljl.Id]));
      string str1 = Pelvedor.CMSListExtensions.N(ljl, field => field.DataTypeId == Pelvedor.Environment.DataTypes.Longitude, 3);
      if (str1 != null)
      {
        this.longitudeFieldNames[ljl.Id] = str1;
        return this.ToDouble(item.GetValue(str1));
      }
      return this.ToDouble(item.GetValue(OJK.N(280890)));
    }

    /// <summary>
    /// Uses the same lookup order as GetLongitude, with the item's Lat and Latitude-type fields;
    /// ExtraFields holds values written by MarkerData.SetPosition.
    /// </summary>
    private double GetLatitude(Pelvedor.CMSListContent item)
    {
      if (item == null)
        return 0.0;
      if (item.ExtraFields.ContainsKey(OJK.N(280897)))
        return this.ToDouble(item.ExtraFields[OJK.N(280897)]);
      if (item.Lat.HasValue)
        return item.Lat.Value;
      if (this.DataContainer.ApplicationItem != null)
      {
        string str = this.DataContainer.ApplicationItem[OJK.N(217442)];
        if (!string.IsNullOrEmpty(str))
          return this.ToDouble(item.GetValue(str));
      }
      LJL ljl = this.DataContainer.CMSList;
      if (ljl == null)
        return 0.0;
      if (this.latitudeFieldNames.ContainsKey(ljl.Id))
        return this.ToDouble(item.GetValue(this.latitudeFieldNames[ljl.Id]));
      string str1 = Pelvedor.CMSListExtensions.N(ljl, field => field.DataTypeId == Pelvedor.Environment.DataTypes.Latitude, 3);
      if (str1 != null)
      {
        this.latitudeFieldNames[ljl.Id] = str1;
        return this.ToDouble(item.GetValue(str1));
      }
      return this.ToDouble(item.GetValue(OJK.N(94821)));
    }

    private TResult Offset<TResult>(double latitude, double longitude, double bearing, double distance)
    {
      double newLatitude;
      double newLongitude;
      this.OffsetCoordinates(latitude, longitude, bearing, distance, out newLatitude, out newLongitude);
      return NDL.J<TResult>(typeof (TResult), new Type[2]
      {
        typeof (double),
        typeof (double)
      }, new object[2]
      {
        newLatitude,
        newLongitude
      });
    }

    /// <summary>
    /// Computes the point reached by moving distance meters from the start along bearing, given in
    /// radians clockwise from north, on a sphere of radius 6378100 m. For example, bearing 0 and 6
    /// m from (0, 0) gives a latitude of 6 / 6378100 rad ≈ 0.0000539° with longitude unchanged.
    /// </summary>
    private void OffsetCoordinates(double latitude, double longitude, double bearing, double distance, out double newLatitude, out double newLongitude)
    {
      double d1 = latitude * Math.PI / 180.0;
      double num1 = longitude * Math.PI / 180.0;
      double d2 = distance / 6378100.0;
      double num2 = Math.Asin(Math.Sin(d1) * Math.Cos(d2) + Math.Cos(d1) * Math.Sin(d2) * Math.Cos(bearing));
      double num3 = num1 + Math.Atan2(Math.Sin(bearing) * Math.Sin(d2) * Math.Cos(d1), Math.Cos(d2) - Math.Sin(d1) * Math.Sin(num2));
      newLatitude = num2 * 180.0 / Math.PI;
      newLongitude = num3 * 180.0 / Math.PI;
    }

    private string GetMarkerImage(Pelvedor.CMSListContent item)
    {
      // With no image field configured, the empty string makes LoadIconAsync return null, so the
      // marker keeps the default icon.
      string s = this[OJK.N(280926)];
      if (string.IsNullOrEmpty(s))
        return string.Empty;
      if (this.markerImageField == null)
        this.markerImageField = Pelvedor.DataModel.AMDataField.GetFieldForItem(item, s);
      string str = (string) null;
      object obj = item.GetValue(s);
      // Multi-value image fields give an empty string; otherwise the value is converted to text.
      str = !(obj is List<object>) ? BN.aeo(obj) : string.Empty;
      if (this.markerImageField == null)
        return str;
      // When a field definition was found, its display function turns the raw value into the image
      // reference.
      return this.markerImageField.DisplayFunction(str);
    }

    protected bool UsesDefaultMarkerImage
    {
      get
      {
        return string.Equals(BN.aeo(this[OJK.N(280926)]), OJK.N(280943));
      }
    }

    private double GetNumericValue(Pelvedor.CMSListContent item)
    {
      string valueField = this.ValueField;
      if (!string.IsNullOrEmpty(valueField))
        return BN.aev(item.GetValue(valueField));
      return 0.0;
    }

    private void UpdateCamera()
    {
      // Started on the thread pool without waiting for it, so the location lookup does not block
      // the caller.
      Task.Run(new Func<Task>(this.UpdateCameraAsync));
    }

    private async Task UpdateCameraAsync()
    {
      KXN locationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<KXN>();
      NXN location = await locationService.GetLocationAsync();
      bool hasLocation = location != null && location.Latitude != 0.0 && location.Longitude != 0.0;
      LatLngBounds bounds;
      if (this.UPN())
      {
        // Without a location and with several markers, a one-shot handler is added that removes
        // itself and retries once the location changes; the camera is not moved now.
        if (!hasLocation && this.markerData.Count > 1)
        {
          EventHandler<LocationEventArgs> handler = null;
          handler = (sender, e) =>
          {
            locationService.LocationChanged -= handler;
            this.UpdateCamera();
          };
          locationService.LocationChanged += handler;
        }
        else if (this.ZoomRadiusKm > 0.0 && this.markerData.Count > 1)
        {
          Location current = new Location(OJK.N(28501));
          current.Latitude = location.Latitude;
          current.Longitude = location.Longitude;
          // First tries to frame only the markers within ZoomRadiusKm of the user.
          if (!this.ZoomToNearby(current, (int) (this.ZoomRadiusKm * 1000.0 * 2.0)))
          {
            CameraUpdate cameraUpdate = this.GetCameraUpdate(out bounds, false);
            double num3 = bounds.Center.Longitude - location.Longitude;
            double num4 = bounds.Center.Latitude - location.Latitude;
            double num5 = Math.Max(Math.Abs(bounds.Northeast.Latitude - bounds.Southwest.Latitude), Math.Abs(bounds.Northeast.Longitude - bounds.Southwest.Longitude));
            double num6 = Math.Sqrt(num3 * num3 + num4 * num4);
            // If no marker is that close, the user's location is added to the framing only when
            // its distance in degrees to the marker bounds' center is within 2.5 times the larger
            // bounds span, taken as at least 1°. For example, a 0.4° span gives a limit of 2.5°,
            // so a location 1.8° away is included.
            this.YIN(this.GetCameraUpdate(out bounds, num6 <= Math.Max(num5, 1.0) * 2.5), true);
          }
          return;
        }
      }
      // A single marker is framed by ZoomToNearby around its own position, which always finds at
      // least that marker.
      if (this.markerData != null && this.markerData.Count == 1)
      {
        Location single = new Location(OJK.N(28348));
        single.Latitude = this.markerData[0].Position.Latitude;
        single.Longitude = this.markerData[0].Position.Longitude;
        this.ZoomToNearby(single, (int) (this.ZoomRadiusKm * 1000.0 * 2.0));
      }
      else
      {
        // The user's location is added to the framing only when there are no markers and the
        // location is known.
        bool includeMyLocation = (this.markerData != null && this.markerData.Count == 0) & hasLocation;
        this.YIN(this.GetCameraUpdate(out bounds, includeMyLocation), true);
      }
    }

    /// <summary>
    /// Holds one map entry: the data item, its title and snippet, the delegates that derive its
    /// position, its icon reference and the marker placed for it.
    /// </summary>
    private sealed class MarkerData
    {
      /// <summary>
      /// Static and shared by every instance, guarded by IconLock. It stays null until the first
      /// icon is cached and is reset to null by ClearIconCache.
      /// </summary>
      private static Dictionary<string, Bitmap> iconCache;
      private LatLng position;
      private string title;
      private string snippet;
      private string markerImage;
      private Pelvedor.CMSListContent dataItem;
      private Func<Pelvedor.CMSListContent, double> getLatitude;
      private Func<Pelvedor.CMSListContent, double> getLongitude;
      private Com.Androidmapsextensions.IMarker marker;

      internal MarkerData(Pelvedor.CMSListContent data)
      {
        PEL.Q(OJK.N(579176), data);
        this.DataItem = data;
        this.title = NDL.J(data.Name ?? string.Empty);
        this.snippet = NDL.J(data.Description ?? string.Empty);
        // Default position lookups. CreateMarkerData replaces both with the fragment's own
        // lookups.
        this.GetLatitude = _ =>
        {
          if (_.Lat.HasValue)
            return _.Lat.Value;
          return BN.aev(OJK.N(62760));
        };
        this.GetLongitude = _ =>
        {
          if (_.Long.HasValue)
            return _.Long.Value;
          return BN.aev(OJK.N(62777));
        };
      }

      internal MarkerData(Pelvedor.CMSListContent data, string title, string snippet)
        : this(data)
      {
        // Overrides the title and snippet taken from the item's name and description.
        this.title = NDL.J(title ?? string.Empty);
        this.snippet = NDL.J(snippet ?? string.Empty);
      }

      private static object IconLock = new object();

      public LatLng Position
      {
        get
        {
          // The position is read again from the delegates on every access; a new LatLng is made
          // only when a value changed.
          double num1 = this.GetLatitude(this.DataItem);
          double num2 = this.GetLongitude(this.DataItem);
          if (this.position == null || this.position.Latitude != num1 || this.position.Longitude != num2)
            this.position = new LatLng(num1, num2);
          return this.position;
        }
        set
        {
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

      public string Snippet
      {
        get
        {
          return this.snippet;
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

      internal Pelvedor.CMSListContent DataItem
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

      internal Func<Pelvedor.CMSListContent, double> GetLatitude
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

      internal Func<Pelvedor.CMSListContent, double> GetLongitude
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

      public Com.Androidmapsextensions.IMarker Marker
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

      /// <summary>
      /// Loads the icon and builds the options, returning null on any failure so the caller leaves
      /// that item out.
      /// </summary>
      public async Task<MarkerOptions> CreateMarkerOptionsAsync()
      {
        try
        {
          Bitmap bitmap = await this.LoadIconAsync(this.MarkerImage).ConfigureAwait(false);
          return this.CreateMarkerOptions(bitmap);
        }
        catch (Exception ex)
        {
          YK.G(OJK.N(598388), ex.ToString());
          return null;
        }
      }

      public MarkerOptions CreateMarkerOptions(Bitmap icon = null)
      {
        MarkerOptions markerOptions = new MarkerOptions();
        Android.Gms.Maps.Model.MarkerOptions markerOptions1 = markerOptions.Real.SetPosition(this.Position);
        Android.Gms.Maps.Model.MarkerOptions markerOptions2 = markerOptions.Real.SetTitle(WG.aka(this.Title));
        if (!string.IsNullOrEmpty(this.Snippet))
        {
          Android.Gms.Maps.Model.MarkerOptions markerOptions3 = markerOptions.Real.SetSnippet(WG.aka(this.Snippet));
        }
        // Without a loaded icon, the options keep the map's default marker image.
        if (icon != null)
        {
          MarkerOptions markerOptions3 = markerOptions.InvokeIcon(BitmapDescriptorFactory.FromBitmap(icon));
        }
        return markerOptions;
      }

      /// <summary>
      /// Stores the position under the same ExtraFields keys that GetLatitude and GetLongitude read
      /// first, so later Position reads return these values.
      /// </summary>
      public void SetPosition(double latitude, double longitude)
      {
        this.DataItem.ExtraFields[OJK.N(280897)] = latitude;
        this.DataItem.ExtraFields[OJK.N(280859)] = longitude;
      }

      /// <summary>
      /// Returns null for an empty reference, reuses a cached bitmap that has not been recycled, or
      /// else loads the image, scales it to 40 dp square and caches the result under the reference.
      /// </summary>
      private async Task<Bitmap> LoadIconAsync(string imageUrl)
      {
        try
        {
          if (string.IsNullOrEmpty(imageUrl))
            return null;
          Bitmap cached = ZHN.MarkerData.GetCachedIcon(imageUrl);
          if (!Pelvedor.AndroidExtensions.T(cached) && !cached.IsRecycled)
            return cached;
          BitmapDrawable drawable = await XE.G((Android.Views.View) null, imageUrl, CacheMode.Persistent).ConfigureAwait(false);
          if (Pelvedor.AndroidExtensions.T(drawable))
            return null;
          BitmapDrawable bitmapDrawable = await QE.I((Android.Views.View) null, drawable, Pelvedor.AndroidExtensions.Dip(40, (Android.Content.Context) null), Pelvedor.AndroidExtensions.Dip(40, (Android.Content.Context) null), CacheMode.Lru).ConfigureAwait(false) as BitmapDrawable;
          if (Pelvedor.AndroidExtensions.T(bitmapDrawable))
            return null;
          return ZHN.MarkerData.CacheIcon(imageUrl, bitmapDrawable.Bitmap);
        }
        catch (Exception ex)
        {
          YK.G(OJK.N(598465), ex.ToString());
          return null;
        }
      }

      public static Bitmap GetCachedIcon(string key)
      {
        lock (ZHN.MarkerData.IconLock)
          return ZHN.MarkerData.iconCache != null ? WG.Q<string, Bitmap>(ZHN.MarkerData.iconCache, key) : (Bitmap) null;
      }

      public static Bitmap CacheIcon(string key, Bitmap bitmap)
      {
        // Nothing is stored for a missing bitmap, and null is returned.
        if (Pelvedor.AndroidExtensions.T(bitmap))
          return (Bitmap) null;
        lock (ZHN.MarkerData.IconLock)
        {
          if (ZHN.MarkerData.iconCache == null)
            ZHN.MarkerData.iconCache = new Dictionary<string, Bitmap>();
          ZHN.MarkerData.iconCache[key] = bitmap;
        }
        return bitmap;
      }

      public static void ClearIconCache()
      {
        lock (ZHN.MarkerData.IconLock)
          ZHN.MarkerData.iconCache = (Dictionary<string, Bitmap>) null;
      }
    }
  }
}
