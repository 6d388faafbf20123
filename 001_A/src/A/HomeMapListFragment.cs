/*
 * Displays content items as markers on a Google map hosted in a child SupportMapFragment from the
 * Android Maps Extensions library. A refresh (LW) runs on a background task. It wraps each item of
 * ActiveData in a MapMarkerItem, resolves coordinates through a chain of fallbacks, drops invalid
 * positions and spreads markers that share a point onto a small circle. It then loads marker icons
 * and hands marker adding and camera moves to IW. Each refresh cancels the previous one through a
 * shared CancellationTokenSource, and a refresh or camera move requested before the map is ready
 * is deferred until OnMapLoaded. Clicking an info window finds the item whose marker has that id
 * and passes its content to ItemSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Gms.Maps;
using Android.Widget;



namespace A {
	internal sealed partial class HomeMapListFragment : RYB, GoogleMap.IOnInfoWindowClickListener, GoogleMap.IOnMapLoadedCallback
    {
        internal const string EnableClusteringKey = "EnableClustering";

        /// <summary>
        ///     View model class for map markers.
        /// </summary>
        private sealed class MapMarkerItem
        {
            /// <summary>
            ///     Initializes a new instance of the <see cref="MapMarkerItem" />
            ///     class.
            /// </summary>
            /// <param name="item">The content item of the marker.</param>
            internal MapMarkerItem(Pelvedor.CMSListContent item)
            {
                DIU.U ("item", item);

                this.DataItem = item;

                // Title and description are taken from the content item here; the three-argument
                // constructor below overwrites both, which is allowed because readonly fields may
                // be assigned more than once inside constructors.
                this.name = PLU.U (item.Name ?? string.Empty);
                this.desc = PLU.U (item.Description ?? string.Empty);

                // These defaults read only the item's own Lat and Long; LW replaces both delegates
                // with ExtractLatitude and ExtractLongitude through an object initializer.
                GetLatitude = it => it.Lat ?? UGU.jwv("0"); 
                GetLongitude = it => it.Long ?? UGU.jwv("0");
            }

            internal MapMarkerItem(Pelvedor.CMSListContent item, string name, string desc)
                : this(item)
            {
                this.name = PLU.U (name ?? string.Empty);
                this.desc = PLU.U(desc ?? string.Empty);
            }

            /// <summary>
            /// Cached LatLng, rebuilt only when the delegates report different coordinates, so a
            /// SetPosition call that changes what they read is picked up on the next Position read.
            /// </summary>
            LatLng position;
            public LatLng Position
            {
                get
                {
                    double probX = GetLatitude (DataItem);
                    double probY = GetLongitude (DataItem);
                    // Example: if the cached position is (10, 20) and SetPosition writes 10.00005
                    // into map_lat, the latitude comparison fails and a new LatLng is built.
                    if (position == null || position.Latitude != probX || position.Longitude != probY) {
                        position = new LatLng(probX, probY);
                    }
                    return position;
                }

                set { position = value; }
            }

            private readonly string name;

            public string Title
            {
                get { return name; }
            }

            private readonly string desc;

            public string Description
            {
                get { return desc; }
            }

            /// <summary>
            /// Static cache shared by every MapMarkerItem and fragment instance, keyed by image
            /// URL; it is created lazily in CacheBitmap and is null again after ClearCache.
            /// </summary>
            private static Dictionary<string, Bitmap> imageCache;
            private static readonly object cacheLock = new object();

            private static async Task<Android.Graphics.Bitmap> GetBitmapAsync(string url)
            {
                // Prepare image for Xamarin.GoogleMaps
                // Note, do NOT dispose of these bitmaps if returned from cache.
                try
                {
                    if (string.IsNullOrEmpty(url))
                    {
                        return null;
                    }

                    Bitmap bitmap = MapMarkerItem.GetCachedBitmap(url);
                    // A cached bitmap is reused only if it has not been recycled; a recycled one
                    // falls through to a fresh load, which then replaces the cache entry.
                    if (!Pelvedor.AndroidExtensions.U(bitmap))
                    {
                        if (!bitmap.IsRecycled)
                        {
                            return bitmap;
                        }
                    }

                    // The image is loaded with the persistent cache mode and then scaled to 40 by
                    // 40 dip with the LRU mode; only a BitmapDrawable result reaches the static
                    // cache.
                    BitmapDrawable drawable = await IAB.U(null, url, Pelvedor.CacheMode.Persistent, null, default(System.Drawing.Size)).ConfigureAwait(false);
                    if (Pelvedor.AndroidExtensions.U(drawable))
                    {
                        return null;
                    }
                    Drawable scaled = await ZAB.U(null, drawable, Pelvedor.AndroidExtensions.Dip(40, null), Pelvedor.AndroidExtensions.Dip(40, null), Pelvedor.CacheMode.Lru).ConfigureAwait(false);
                    BitmapDrawable result = scaled as BitmapDrawable;
                    if (Pelvedor.AndroidExtensions.U(result))
                    {
                        return null;
                    }
                    // CacheBitmap returns the same bitmap it stores, so the caller gets the cached
                    // instance.
                    return MapMarkerItem.CacheBitmap(url, result.Bitmap);
                }
                catch (Exception e)
                {
                    CHU.U("XamarinMaps:GetBitmapAsync error: {0}", new object[] { e.ToString() });
                }
                return null;
            }

            /// <summary>
            /// Any failure while loading the icon is logged and yields null, and LW then skips that
            /// item when building markers.
            /// </summary>
            public async Task<Com.Androidmapsextensions.MarkerOptions> CreateMarkerOptionsAsync()
            {
                try
                {
                    Com.Androidmapsextensions.MarkerOptions marker = null;

                    var bitmap = await GetBitmapAsync(MarkerImage).ConfigureAwait(false);
                    marker = CreateMarkerOptions(bitmap);

                    return marker;
                }
                catch (Exception e)
                {
                    CHU.U("XamarinMaps:Error {0}", new object[] { e.ToString() });
                }
                return null;
            }

            public static Bitmap GetCachedBitmap(string key)
            {
                Bitmap cached;
                // Reads and writes of imageCache all happen under cacheLock, because refreshes
                // load icons from background tasks.
                lock (cacheLock)
                {
                    cached = imageCache != null ? QGB.U<string, Bitmap>(imageCache, key) : null;                    
                }
                return cached;
            }

            public static Bitmap CacheBitmap(string key, Bitmap bitmap)
            {
                if (Pelvedor.AndroidExtensions.U(bitmap))
                {
                    return null;
                }
                lock (cacheLock)
                {
                    if (imageCache == null)
                    {
                        imageCache = new Dictionary<string, Bitmap>();
                    }
                    imageCache[key] = bitmap;
                }
                return bitmap;
            }

            /// <summary>
            /// Dropping the dictionary rather than clearing it leaves any bitmaps already returned
            /// to callers untouched.
            /// </summary>
            public static void ClearCache()
            {
                lock (cacheLock)
                {
                    imageCache = null;
                }
            }

            
            /// <summary>
            /// Builds the options synchronously from the current Position, so any spreading done by
            /// SetPosition must happen before this is called.
            /// </summary>
            public Com.Androidmapsextensions.MarkerOptions CreateMarkerOptions(Bitmap icon = null)
            {
                var options = new Com.Androidmapsextensions.MarkerOptions();
                options.Real.SetPosition(this.Position);
                options.Real.SetTitle (QGB.jmg (this.Title));

                // The snippet is set only for a non-empty description; LW always passes an empty
                // description, so its markers carry a title only.
                if (!string.IsNullOrEmpty(this.Description))
                {
                    options.Real.SetSnippet (QGB.jmg(this.Description));
                }

                // Without an icon the marker keeps the library's default appearance.
                if (icon != null)
                {
                    options.InvokeIcon(BitmapDescriptorFactory.FromBitmap(icon));
                }

                return options;
            }

            internal string MarkerImage { get; set; }
            internal Pelvedor.CMSListContent DataItem { get; set; }
            public Com.Androidmapsextensions.IMarker Marker { get; set; }
            internal Func<Pelvedor.CMSListContent, double> GetLatitude { get; set; }
            internal Func<Pelvedor.CMSListContent, double> GetLongitude { get; set; }

            /// <summary>
            /// Writes into the data item's ExtraFields, which ExtractLatitude and ExtractLongitude
            /// check first, so the new point wins over every other coordinate source; the change
            /// stays on the content item itself.
            /// </summary>
            public void SetPosition(double latitude, double longitude)
            {
                DataItem.ExtraFields["map_lat"] = latitude;
                DataItem.ExtraFields["map_long"] = longitude;
            }
        }

        public HomeMapListFragment()
        {
        }

        internal HomeMapListFragment(NVU dataContainer) : base(0, dataContainer)
        {
        }

        public HomeMapListFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected double MapZoom
        {
            get
            {
                // The MapZoom setting is an integer, defaulting to 50000.
                int probX = UGU.jwn(FWU.U(this["MapZoom"], "50000"));
                // Values of 50000 or more encode a decimal: 51500 gives (51500 - 50000) / 1000 =
                // 1.5, and the default 50000 gives 0. Smaller values are returned unchanged.
                if (probX >= 50000)
                {
                    return (probX - 50000) / 1000f;
                } 
				else
				{
                    return probX;                        
                }
            }
        }

        protected bool IsMyLocation
        {
            // The setting defaults to "Yes"; when it passes UGU.G, the result comes from
            // EVU.RSU.U.U, otherwise it is false. GetMap copies it into MyLocationEnabled.
            get { return UGU.G(FWU.U(this["MapShowUserLocation"], "Yes")) ? EVU.RSU.U.U : false; }
        }

        protected string MapTitle
        {
            get
            {
                // When no title field is configured, the name of the field found by TW is written
                // back into the setting, so the lookup runs only until a field is found.
                if (string.IsNullOrEmpty (this["MapTitle"])) {
                    Pelvedor.DataModel.AMDataField titleField = TW (DataContainer.YZ, null);
                    if (titleField != null) {
                        this["MapTitle"] = titleField.Name;
                    }
                }
                return this ["MapTitle"];                        
            }
        }

        protected string MapDescription
        {
            // Holds a field name, not text; GetDescriptionValue reads that field from each item.
            get { return UGU.jwo(FWU.U(this["MapDescription"], string.Empty)); }
        }

        private double ParseDouble(object value)
        {
            // Some extra fields can arrive as translation lists; the first translation available is used.
            List<object> k = value as List<object>;
            return UGU.jwv((k != null ? k.FirstOrDefault() : value));
        }
        /// <summary>
        /// Same list rule as ParseDouble, applied to text values.
        /// </summary>
        private string ParseString(object value)
        {
            List<object> k = value as List<object>;
            return UGU.jwo((k != null ? k .FirstOrDefault() : value));
        }

        /// <summary>
        /// Extracts longitude from data item values
        /// </summary>
        private double ExtractLongitude(Pelvedor.CMSListContent item)
        {
            // Coordinates are looked up in a fixed order: map_long in ExtraFields (written by
            // SetPosition), the item's Long, the field named by the application setting mr_lo, the
            // field found for the current page, and finally a field called "longitude".
            if (item == null)
            {
                return 0;
            }

            if (item.ExtraFields.ContainsKey("map_long"))
            {
                return this.ParseDouble(item.ExtraFields["map_long"]);
            }

            if (item.Long != null)
            {
                return item.Long.Value;
            }

            if (DataContainer.ApplicationItem != null)
            {
                string attributeName = DataContainer.ApplicationItem["mr_lo"];
                if (!string.IsNullOrEmpty(attributeName))
                {
                    return this.ParseDouble(item.GetValue(attributeName));
                }
            }

            // A missing page stops the search with 0, which IsValidPosition then rejects if
            // latitude is also 0.
            var page = DataContainer.YZ;

            if (page == null)
            {
                return 0;
            }

            // The field name found for a page is cached by page id, so the search over the page's
            // fields runs once per page.
            if (pageLongitudeMapping.ContainsKey(page.Id))
            {
                return this.ParseDouble(item.GetValue(pageLongitudeMapping[page.Id]));
            }

            // Searches the page for a field whose data type is AT.GU.R, passing 3 as the last
            // argument; a null result falls through to the "longitude" field.
            string pageMapping = Pelvedor.CMSListExtensions.U(page, val => val.DataTypeId == AT.GU.R, 3);
            if (pageMapping != null)
            {
                pageLongitudeMapping[page.Id] = pageMapping;
                return this.ParseDouble(item.GetValue(pageMapping));
            }

            // Default
            return this.ParseDouble(item.GetValue("longitude"));
        }

        /// <summary>
        /// Extracts latitude from data item values
        /// </summary>
        private double ExtractLatitude(Pelvedor.CMSListContent item)
        {
            // Mirrors ExtractLongitude: map_lat, then Lat, then the mr_la setting, then a page
            // field of type AT.GU.I, then a field called "latitude".
            if (item == null)
            {
                return 0;
            }
                   
            if (item.ExtraFields.ContainsKey("map_lat"))
            {
                return this.ParseDouble(item.ExtraFields["map_lat"]);
            }

            if (item.Lat != null)
            {
                return item.Lat.Value;
            }

            if (DataContainer.ApplicationItem != null)
            {
                
                string attributeName = DataContainer.ApplicationItem["mr_la"];
                if (!string.IsNullOrEmpty(attributeName))
                {
                    return this.ParseDouble(item.GetValue(attributeName));
                }
            }

            var page = DataContainer.YZ;

            if (page == null)
            {
                return 0;
            }

            if (pageLatitudeMapping.ContainsKey(page.Id))
            {
                return this.ParseDouble(item.GetValue(pageLatitudeMapping[page.Id]));
            }

            string pageMapping = Pelvedor.CMSListExtensions.U(page, val => val.DataTypeId == AT.GU.I, 3);
            if (pageMapping != null)
            {
                pageLatitudeMapping[page.Id] = pageMapping;
                return this.ParseDouble(item.GetValue(pageMapping));
            }

            // Default
            return this.ParseDouble(item.GetValue("latitude"));
        }

        /// <summary>
        /// Offsets a point with ComputeOffset and builds a T from the new latitude and longitude,
        /// passed as a pair of doubles in that order.
        /// </summary>
        private T CreateOffsetPosition<T>(double latitude, double longitude, double bearing, double distance)
        {
            double newLatitude, newLongitude;

            ComputeOffset(latitude, longitude, bearing, distance, out newLatitude, out newLongitude);

            return PLU.U<T>(typeof(T), new[] { typeof (double), typeof (double) }, new object[] { newLatitude, newLongitude });
        }

        /// <summary>
        /// Moves a point over a sphere of radius 6378100 m; bearing is in radians and distance in
        /// metres.
        /// </summary>
        private void ComputeOffset(double latitude, double longitude, double bearing, double distance, out double newLatitude, out double newLongitude)
        {
            double lat = latitude * Math.PI / 180;
            double lon = longitude * Math.PI / 180;
            // Angular distance in radians. Example: 6378.1 m gives 0.001 rad.
            double num1 = distance / 6.3781e6;
            // From (0, 0) with bearing 0 and 6378.1 m, this gives asin(sin 0.001) = 0.001 rad,
            // which is about 0.0573 degrees north.
            double num2 = Math.Asin(Math.Sin(lat) * Math.Cos(num1) + Math.Cos(lat) * Math.Sin(num1) * Math.Cos(bearing));
            // With bearing 0 the sine term is 0, so atan2 returns 0 and the longitude is
            // unchanged.
            double num3 = lon + Math.Atan2(Math.Sin(bearing) * Math.Sin(num1) * Math.Cos(lat), Math.Cos(num1) - Math.Sin(lat) * Math.Sin(num2));
            newLatitude = num2 * 180 / Math.PI;
            newLongitude = num3 * 180 / Math.PI;
        }

        /// <summary>
        /// Returns the marker image value for an item, or an empty string when no MapMarkerImage
        /// field is configured.
        /// </summary>
        private string GetMarkerImage(Pelvedor.CMSListContent item)
        {

            string field = this["MapMarkerImage"];

            if (string.IsNullOrEmpty(field))
            {
                return string.Empty;
            }

            // The field definition is resolved from the first item that reaches this point and
            // reused for every later item and refresh.
            if (markerImageField == null)
            {
                markerImageField = Pelvedor.DataModel.AMDataField.GetFieldForItem(item, field);
            }

            string number;
            var maybeImage = item.GetValue(field);
            // List values, such as translation lists, yield an empty image value instead of being
            // converted.
            if (maybeImage is List<object>)
            {
                number = string.Empty;
            }
            else
            {
                number = UGU.jwo(maybeImage);
            }

			// Without a field definition the raw value is returned; otherwise the field's
			// DisplayFunction maps it.
			if (markerImageField == null) {
				return number;
			}

            return markerImageField.DisplayFunction(number);
        }

        protected bool UsesExtraFieldsMarkerImage
        {
            get
            {
                // string.Equals on two strings compares ordinally, so only the exact lower-case
                // "extrafields" counts.
                return string.Equals(UGU.jwo(this["MapMarkerImage"]), "extrafields");
            }
        }

        /// <summary>
        /// Extracts the numeric value of the description field
        /// </summary>
        private double GetDescriptionValue(Pelvedor.CMSListContent item)
        {
            // Returns 0 when no description field is configured; otherwise the field's value is
            // converted with UGU.jwv.
            string field = MapDescription;
            if (!string.IsNullOrEmpty(field))
			{
				var targetValue = item.GetValue(field);
				return UGU.jwv(targetValue);
            }
            return 0;
        }

        /// <summary>
        /// Set when a refresh found no map; OnMapLoaded then runs LW again.
        /// </summary>
        private bool isWaitingOnMapLoad = false;
        /// <summary>
        /// Holds the most recent camera move requested before the map loaded; a newer request
        /// overwrites an older one.
        /// </summary>
        private Action onMapLoaded = null;
		/// <summary>
		/// Markers added to the map, appended by TryRefreshMap and used by UpdateInfoWindows.
		/// </summary>
		private List<Com.Androidmapsextensions.IMarker> markers;
		/// <summary>
		/// View models of the latest refresh; CenterMap, GenerateMapZoom and OnInfoWindowClick all
		/// read this list.
		/// </summary>
		private List<MapMarkerItem> items;
		private Com.Androidmapsextensions.SupportMapFragment mapFrag;
		private GoogleMap map;
		/// <summary>
		/// Volatile because OnMapLoaded sets it while MoveCamera may read it from the refresh task.
		/// </summary>
		private volatile bool isMapLoaded;
		/// <summary>
		/// Replaced on every refresh after cancelling the previous source, so only the newest
		/// refresh keeps running.
		/// </summary>
		private CancellationTokenSource cancelMapRefreshTokenSource;
		private Pelvedor.DataModel.AMDataField markerImageField;
		/// <summary>
		/// Screen position of the fragment view; index 1 (y) offsets the "no data" toast.
		/// </summary>
		private int[] screenLocation = new int[2];
		private readonly Dictionary<Guid, string> pageLatitudeMapping = new Dictionary<Guid, string>();
		private readonly Dictionary<Guid, string> pageLongitudeMapping = new Dictionary<Guid, string>();

		/// <summary>
		/// Static, so camera updates from every instance of this fragment are serialized.
		/// </summary>
		private static object syncRoot = new object();

        public override View OnCreateView(
			LayoutInflater inflater, 
			ViewGroup container, 
			Bundle savedInstanceState)
        {
			View root = inflater.Inflate(Pelvedor.Resource.Layout.MapListViewWithAttachment, container, false);

			GoogleMapOptions mapOptions = new GoogleMapOptions ()
				.InvokeScrollGesturesEnabled(true)
				.InvokeZoomControlsEnabled(true)
				.InvokeZoomGesturesEnabled (true)
				.InvokeMapType (GoogleMap.MapTypeNormal);
			// The child map fragment is created once and reused when the view is recreated.
			if (this.mapFrag == null) 
			{
				this.mapFrag = Com.Androidmapsextensions.SupportMapFragment.NewInstance (mapOptions);
			}

			// Shown in attachmentHolder under the tag "map", the tag GetMap uses to find it again.
			Pelvedor.AndroidExtensions.DisplayAt<Com.Androidmapsextensions.SupportMapFragment>(
				this.mapFrag, this, Pelvedor.Resource.Id.attachmentHolder, -1, -1, false, "map");

            return root;
        }

        public override void OnViewCreated(
			View view, 
			Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			
			// Fresh lists per view, so markers from an earlier view are not kept.
			items = new List<MapMarkerItem>();
			markers = new List<Com.Androidmapsextensions.IMarker> ();
			GetMap ();
		}

        public override void OnResume()
        {
            // Acquires the map before base.OnResume runs.
            GetMap();

            base.OnResume();
        }

		public override void PB()
		{
			base.PB ();
			RefreshIfNoMarkers();
		}

		private void RefreshIfNoMarkers()
		{
			var groups = this.ActiveData;

			// Only refresh markers if data is available and no markers were added yet
			if (groups != null) {
				// No groups, or a single empty group, means nothing to place.
				if (groups.Count () == 0) {
					return;
				}

				if (groups.Count () == 1) {
					if (groups.First ().Count () == 0) {
						return;
					}
				}

				if (QGB.G<Com.Androidmapsextensions.IMarker>(markers)) {
					LW ();
				}
			}
		}

		private void GetMap()
		{
			// Runs only while the map is unknown; once map is set, later calls do nothing,
			// including the screen-location update.
			if (map == null) {
				if (mapFrag == null) {
					mapFrag = ChildFragmentManager.FindFragmentByTag ("map") as Com.Androidmapsextensions.SupportMapFragment;
				}

				if (mapFrag != null) {
					// Registers this fragment as the map-loaded callback and info-window listener
					// and applies IsMyLocation.
					map = mapFrag.Map;

					if (map != null) {
						map.SetOnMapLoadedCallback (this);
						map.MyLocationEnabled = IsMyLocation;
						map.SetOnInfoWindowClickListener (this);
					}
					
					// Clustering is enabled with default ClusteringSettings.
					if (mapFrag.ExtendedMap != null) {
						mapFrag.ExtendedMap.SetClustering (new Com.Androidmapsextensions.ClusteringSettings ());
					}
				}

				// Get the position of the fragment on screen so we can use it for positioning the toast when there's no data.
				View.GetLocationOnScreen(screenLocation);
			}
		}

        protected override void LW()
        {
			CHU.G ("HomeMapList", "RefreshList", new object[0]);

			// Cancelling first stops an earlier refresh between steps before this one starts.
			if (cancelMapRefreshTokenSource != null)
			{
				cancelMapRefreshTokenSource.Cancel();
			}

			cancelMapRefreshTokenSource = new CancellationTokenSource();
			var token = cancelMapRefreshTokenSource.Token;

			try
			{
				// Everything after this point runs on a thread-pool task, so work on the map is
				// handed to IW.
				Task.Run(async () =>
					{
						try 
						{
							if (Pelvedor.AndroidExtensions.U(this) || Pelvedor.AndroidExtensions.U(Activity) || Pelvedor.AndroidExtensions.jlj(View))
							{
								return;
							}

							// Without a map, the refresh is deferred; OnMapLoaded checks the flag
							// and calls LW again.
							if (Pelvedor.AndroidExtensions.U(map))
							{
								isWaitingOnMapLoad = true;
								return;
							}

							isWaitingOnMapLoad = false;

							try
							{
								// Clears the existing map contents, passing the token along.
								IW.U(() => Pelvedor.AndroidExtensions.NotDisposed<Com.Androidmapsextensions.SupportMapFragment>(mapFrag, ClearMapFragment), token).ConfigureAwait(false);
							}
							catch (Exception)
							{
								CHU.T("HomeMapList: clearing the map failed", new object[0]);
							}

							if (ActiveData == null) {
								return;
							}

							// The title field name is read once; each marker's title is that
							// field's value.
							var uniqueTitle = MapTitle;

							var data = ActiveData.SelectMany (val => val.ToList ()).ToList ();

							// Positions come from the Extract methods, so items without usable
							// coordinates resolve to 0 or out of range and are filtered out by
							// IsValidPosition.
							var result = data.Select (item1 => new MapMarkerItem (
								item1,
							    UGU.jwo(item1.GetValue(uniqueTitle)) ?? string.Empty,
								string.Empty) {
								GetLatitude = ExtractLatitude,
								GetLongitude = ExtractLongitude,
								MarkerImage = GetMarkerImage (item1)
							}).Where(IsValidPosition).ToList();
						
							// Groups use exact coordinates, so only markers at identical points
							// are spread.
							foreach (var group in result.GroupBy(item => new RTG<double, double>(item.Position.Latitude, item.Position.Longitude)))
							{
								if (!token.IsCancellationRequested)
								{
									// Push out overlapping pins...
									SpreadOverlappingMarkers(group);
								}
							}

							// Published before the camera refresh so CenterMap works on the new
							// list.
							items = result;

							try {
								IW.U(RefreshCamera, token).ConfigureAwait(false);
							} catch (Exception e) {
								CHU.N("HomeMapList: camera refresh failed {0}", new object[] { e });
							}

							if (result != null && result.Count > 0) {

								var recentItems = new Dictionary<Com.Androidmapsextensions.MarkerOptions, MapMarkerItem>();

								// Create map markers for viewmodels
								foreach (var item in result)
								{
									if (token.IsCancellationRequested)
										break;
	
									// Icons are loaded one item at a time; an item whose options
									// come back null gets no marker.
									var options = await item.CreateMarkerOptionsAsync().ConfigureAwait(false);
									if (options != null)
									{
										recentItems.Add (options, item);
									}
								}

								// Perform map refresh on UI thread
								if (!token.IsCancellationRequested)
								{
									// Called without awaiting; AddMarkersAsync catches and logs
									// its own errors.
									AddMarkersAsync(recentItems, token);
								}
							}
						} 
						catch (Exception)
						{
							CHU.T("HomeMapList: refreshing the markers failed", new object[0]);
						}

						// Runs even after a failed refresh; items is only replaced on success, so
						// an earlier list can suppress the toast.
						if (items == null || items.Count() == 0) {
							try {
								IW.G (() => 
									{
										Toast toast = Toast.MakeText (mapFrag.Activity, DWU.U["no_data"], ToastLength.Long);
										// Centres the toast and shifts it by the fragment's
										// on-screen y position.
										toast.SetGravity (GravityFlags.Center, 0, this.screenLocation [1]);
										toast.Show ();
									}, token);
							} catch {}
						}

					}, token).ConfigureAwait(false);
			}
			catch (Exception) 
			{
				CHU.T ("HomeMapList: starting the refresh failed", new object[0]);
			}
        }

		private static bool IsValidPosition(MapMarkerItem item)
		{
			// (0, 0) is treated as missing, since failed coordinate lookups return 0.
			if (item.Position.Latitude == 0 && item.Position.Longitude == 0) {
				return false;
			}

			// Example: latitude 95 or longitude -181 is rejected.
			if (Math.Abs(item.Position.Latitude) > 90 || Math.Abs(item.Position.Longitude) > 180) {
				return false;
			}

			return true;
		}

		private static void ClearMap(Com.Androidmapsextensions.IGoogleMap googleMap)
		{
			googleMap.Clear();
		}

		private void RefreshCamera()
		{
			if (Pelvedor.AndroidExtensions.U(this) || Pelvedor.AndroidExtensions.U(Activity) || Pelvedor.AndroidExtensions.U(map) || Pelvedor.AndroidExtensions.jlj(View)) {
				return;
			}

			try {
				CenterMap();
			} catch (Exception e) {
				CHU.U("HomeMapList: centering the map failed {0}", new object[] { e.ToString() });
			}
		}

		/// <summary>
		/// async void cannot be awaited by the caller, so exceptions are caught and logged here.
		/// </summary>
		private async void AddMarkersAsync(Dictionary<Com.Androidmapsextensions.MarkerOptions, MapMarkerItem> recentItems, CancellationToken token)
		{
			try {
				await IW.U(() => TryRefreshMap(recentItems, token), token);
			} catch (Exception e) {
				CHU.T(e);
			}
		}

		private void UpdateInfoWindows()
		{
			if (markers == null) {
				return;
			}

			// A single marker shows its info window; with several, any open windows are closed.
			if (markers.Count == 1) {
				markers.FirstOrDefault().ShowInfoWindow();
				return;
			}

			foreach (var marker in markers) {
				if (marker.IsInfoWindowShown)
					marker.HideInfoWindow ();
			}
		}

		private void SpreadOverlappingMarkers(IEnumerable<MapMarkerItem> group)
		{
			// Offset markers with the same coordinates in a regular way (circle)
			int n = group.Count();
			if (n <= 1) {
				return;
			}
			// Radius in metres grows with the group: 4 markers give 3 * 4 / 2 = 6 m.
			double radiusMeters = 3 * n / 2d;
			// Even angular spacing in radians; for 4 markers, bearings 0, π/2, π and 3π/2.
			double increment = 2 * Math.PI / n;
			int index = 0;
			foreach (MapMarkerItem item1 in group)
			{
				double angle = increment * index;
				double lat;
				double lon;
				// Each item reads its original shared position, because SetPosition runs only
				// after its own offset is computed.
				ComputeOffset(item1.Position.Latitude, item1.Position.Longitude, angle, radiusMeters, out lat, out lon);
				// Stored in ExtraFields, so the Position getter picks up the new point on its next
				// read.
				item1.SetPosition(lat, lon);
				index++;
			}
		}

		private void CenterMap()
        {
			// Resolves the BWB service; its G value is used as the current location.
			BWB service = Pelvedor.IoC.ServiceLocator.Default.Resolve<BWB> ();

			XQU currentLocation = service.G;

			// A location with latitude or longitude exactly 0 counts as unknown.
			var isValidLocation = currentLocation != null && currentLocation.Latitude != 0 && currentLocation.Longitude != 0;

			if (NW()) {
				// With several items and no location yet, a one-shot handler on service.D re-runs
				// CenterMap; execution then continues to the bounds zoom below.
				if (!isValidLocation) {
					if (items.Count > 1) {
						// User selected [My location] but the location is not known yet; center again once it arrives.
						EventHandler<Android.Gms.Location.LocationEventArgs> handler = null;
						// The handler removes itself first, so it runs once.
						handler = delegate(object sender, Android.Gms.Location.LocationEventArgs e) {
							service.D -= handler;
							CenterMap ();
						};
						service.D += handler;
					}
				} else if (MapZoom > 0 && items.Count > 1) {
					Location hereToThere = new Location ("here");
					hereToThere.Latitude = currentLocation.Latitude;
					hereToThere.Longitude = currentLocation.Longitude;

					// Example: MapZoom 1.5 gives diameter 3000, a 1500 m radius; if any item lies
					// within it, the camera frames those items and the method stops.
					if (DuplicatesButMapZoomInMeters (hereToThere, (int)(MapZoom * 1000 * 2))) 
					{
						return;
					}

					LatLngBounds bounds;
					// The first call is made only to get the items' bounds.
					GenerateMapZoom (out bounds);
                            
					// Span of the bounds in degrees, the larger of its latitude and longitude
					// extents.
					var distanceInDegreeDiff = Math.Max (
						Math.Abs (bounds.Northeast.Latitude - bounds.Southwest.Latitude),
						Math.Abs (bounds.Northeast.Longitude - bounds.Southwest.Longitude));

					var dx = bounds.Center.Longitude - currentLocation.Longitude;
					var dy = bounds.Center.Latitude - currentLocation.Latitude;
					var distanceFromCurrentLocation = Math.Sqrt (dx * dx + dy * dy);
					// The user location is added if the bounds centre is within 2.5 times the
					// span, using at least 1 degree: a 0.4-degree span allows 2.5 degrees.
					var includeCurrentLocation = distanceFromCurrentLocation <= Math.Max(distanceInDegreeDiff, 1.0) * 2.5;

					MoveCamera (
						GenerateMapZoom (out bounds, includeCurrentLocation),
						true);

					return;
				}
			}

			// A single marker is zoomed to with its surroundings
			if (items != null) {
				// A single item is framed with the square around it; the return value is not
				// needed because the item always lies within the radius of itself.
				if (items.Count == 1) 
				{
					Location hereToThere = new Location ("here");
					hereToThere.Latitude = items[0].Position.Latitude;
					hereToThere.Longitude = items[0].Position.Longitude;

					DuplicatesButMapZoomInMeters (hereToThere, (int)(MapZoom * 1000 * 2));
					return;
				}
			}

			// Only when no items remain and the location is known does the zoom include the user
			// location.
			var noEntries = (items != null && items.Count == 0) && isValidLocation;

			LatLngBounds ignore = null;
			var zoomIfOneCoord = GenerateMapZoom(out ignore, noEntries);
			MoveCamera (zoomIfOneCoord, true);
        }

        internal void MoveCamera(Android.Gms.Maps.CameraUpdate cameraUpdate, bool animate = true)
        {
			// Before the map loads, the move is stored and applied from OnMapLoaded.
			if (isMapLoaded) {
				IW.G(() => ApplyCameraUpdate (cameraUpdate, animate));
			} else {
				onMapLoaded = () => IW.G(() => ApplyCameraUpdate (cameraUpdate, animate));
			}
        }

		private void ApplyCameraUpdate(Android.Gms.Maps.CameraUpdate cameraUpdate, bool animate = true)
		{
			try 
			{
				// Under the static lock, checks on the fragment, its detached state and its map
				// each skip the update.
				lock(syncRoot)
				{
			        if (Pelvedor.AndroidExtensions.U(mapFrag))
			        {
				        return;
			        }


			        if (mapFrag.IsDetached)
			        {
				        return;
			        }


			        if (Pelvedor.AndroidExtensions.U(mapFrag.Map))
			        {
				        return;
			        }

					// Animate eases the camera; otherwise it jumps.
					if (animate) {
				        mapFrag.ExtendedMap.AnimateCamera(cameraUpdate);
			        } else {
				        mapFrag.ExtendedMap.MoveCamera(cameraUpdate);
			        }
				}
			}
			catch(Exception e)
			{
				CHU.U ("Map animation/movement error", new object[0]);
				Pelvedor.AndroidExtensions.Debug(e, null, true, false);
			}
		}

        private bool DuplicatesButMapZoomInMeters(Android.Locations.Location center, int diameter) 
        {
            Location n = new Location("here");
            // Integer division: a diameter of 3000 gives a radius of 1500 m.
            int t = diameter/2;
			var boundsBuilder = new LatLngBounds.Builder ();
            bool flag = false;
            // A single Location object is reused for every item; DistanceTo returns metres.
            items.ForEach (delegate(MapMarkerItem p) 
			{
                n.Latitude = p.Position.Latitude;
                n.Longitude = p.Position.Longitude;

                // Items farther than the radius do not count and are not included in the bounds.
                if (center.DistanceTo (n) > t) return;

                flag = true;
                boundsBuilder.Include (p.Position);
            });

			if (flag)
			{
				var uy = new LatLng (center.Latitude, center.Longitude);
				boundsBuilder.Include (uy);

				// Adds the square's four corners, so the view covers at least the full radius
				// around the centre.
				LatLng[] rect = GenerateMapRect (uy, t);
				QGB.U<LatLng> (rect, m =>
					{
						boundsBuilder.Include (m);
					}, 0, int.MaxValue);
				
				// Padding of 100 around the bounds.
				MoveCamera (CameraUpdateFactory.NewLatLngBounds(boundsBuilder.Build(), 100), true);

				return true;
			}

			return false;
        }

        private LatLng[] GenerateMapRect(LatLng latLng, int meters)
        {
            // Metres are converted to kilometres, then to degrees.
            double distanceData = (double)meters / 1000;

            double latRad = (Math.PI / 180) * latLng.Latitude;

            // Kilometres per degree of latitude and of longitude
            double lat_distance = 110.574235;
            // Longitude degrees shrink with cos(latitude): at 60 degrees each is about 55.29 km.
            double lon_distance = 110.572833 * Math.Cos(latRad);

            // Example: 1500 m at the equator gives about 0.01357 degrees for both offsets.
            double x = distanceData / lat_distance;
            double y = distanceData / lon_distance;

            double lat1 = latLng.Latitude - x;
            double lon1 = latLng.Longitude - y;
            double lat2 = latLng.Latitude + x;
            double lon2 = latLng.Longitude + y;

            // Corners are returned in the order south-west, south-east, north-east, north-west.
            return new[] 
			{
                new LatLng(lat1, lon1),
                new LatLng(lat1, lon2),
                new LatLng(lat2, lon2),
                new LatLng(lat2, lon1)
            };
        }

		private CameraUpdate GenerateMapZoom(out LatLngBounds returnBounds, bool includeCurrentLocation = false)
		{
			DIU.U("items", items);

			BWB service = Pelvedor.IoC.ServiceLocator.Default.Resolve<BWB> ();
			var currentLocation = service.G;
			// Points come from the items' current, already spread positions.
			var points = items.Select(val => val.Position).ToList();
				
			var validCurrentLoc = currentLocation != null && currentLocation.Latitude != 0 && currentLocation.Longitude != 0;
			if(includeCurrentLocation)
			{
				if(validCurrentLoc)
				{
					points.Add(new LatLng(currentLocation.Latitude,currentLocation.Longitude));
				}
			}

			var builder = new LatLngBounds.Builder ();                
			// With no points, the camera stays on its current target at zoom level 2.
			if (points.Count == 0) {
				builder.Include (map.CameraPosition.Target);
				returnBounds = builder.Build ();
				return CameraUpdateFactory.NewLatLngZoom (returnBounds.Center, 2);
			}

			foreach (var point in points) {
				builder.Include (point);
			}
			returnBounds = builder.Build ();
			return CameraUpdateFactory.NewLatLngBounds (returnBounds, 100); // Number on last position is a padding
		}

        internal override void DW()
        {
            
        }

		private void TryRefreshMap(Dictionary<Com.Androidmapsextensions.MarkerOptions, MapMarkerItem> markerItems, CancellationToken token)
		{
			// The map and fragment state are checked again because this may run long after the
			// refresh began.
			if (markerItems != null && !Pelvedor.AndroidExtensions.U(this) && !Pelvedor.AndroidExtensions.U(Activity) && !Pelvedor.AndroidExtensions.U(map) && !Pelvedor.AndroidExtensions.jlj(View))
			{
				if (token.IsCancellationRequested) { return; }

				// Markers are added through the extended map, which clustering applies to.
				Com.Androidmapsextensions.IGoogleMap actualMap = Pelvedor.AndroidExtensions.NotDisposed<Com.Androidmapsextensions.SupportMapFragment, Com.Androidmapsextensions.IGoogleMap>(mapFrag, val => val.ExtendedMap);                     

				if (actualMap == null)
				{
					return;
				}

				// Cancellation stops further adds but keeps the markers already added.
				foreach (var entry in markerItems) {
					if (token.IsCancellationRequested) { break; }
					var marker = actualMap.AddMarker (entry.Key);
					// Linking the marker back to its item lets OnInfoWindowClick find the data
					// item by marker id.
					this.markers.Add (marker);
					entry.Value.Marker = marker;
				}

				// Centres again once the markers exist.
				UpdateInfoWindows ();
				CenterMap();
			}
		}

		protected override void WW()
		{
			
		}

		public void OnMapLoaded()
		{
			// Set first so later MoveCamera calls apply directly.
			isMapLoaded = true;

			// The stored move is handed over and then cleared so it is not passed on again.
			QGB.U (onMapLoaded);
			onMapLoaded = null;

			// Re-runs a refresh that was deferred because the map was missing.
			if (isWaitingOnMapLoad) {
				LW ();
			}
		}

		public void OnInfoWindowClick(Android.Gms.Maps.Model.Marker selectedMarker)
		{
			if (ItemSelected != null)
			{
				if (items != null)
				{
					// Items are matched by marker id against the markers stored in TryRefreshMap.
					var value = items.FirstOrDefault(it => it.Marker.Id == selectedMarker.Id);
					if (value != null)
					{
						ItemSelected(value.DataItem);
					}
				}
			}
		}

		internal override AT.DataListView AW 
		{ 
			get 
			{
				// Reports the map view kind for this list.
				return AT.DataListView.Map;
			} 
		}
	}
}
