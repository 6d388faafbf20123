/*
 * Shows a single location on a Google map with a titled marker, and offers an action bar button
 * that opens directions. QBI reads the title and coordinates from the item's arguments and then
 * starts LoadMap, which OnResume also calls. The isLoadingMap flag and the map field allow only
 * one asynchronous map request at a time, and SetUpMap runs once the callback delivers a non-null
 * map. NBI adds the directions action and UBI removes it.
 */
namespace A
{
    using System;
    using System.Runtime;
    using Android.Gms.Maps;
    using Android.Gms.Maps.Model;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V4.App;
    using Android.Views;
    using Pelvedor;
    using Xamarin.Android.Net;

    internal sealed class WFU : VK
    {
        private double latitude;
        private double longitude;
        private string title;
        private Pelvedor.Controls.ActionBar.DelegateAction directionsButton;
        private GoogleMap map;
        private LatLng position;
        private float zoom;
        private SupportMapFragment mapFragment;
        private bool isLoadingMap;

        public WFU()
            : base(Resource.Layout.AMMap, Resource.Id.Content)
        {
        }

        public WFU(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        internal override bool FBI
        {
            get
            {
                return false;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.AMMapFragment, container, false);
            // Scroll gestures, zoom gestures and zoom controls are enabled before the options are
            // handed to a new map fragment.
            GoogleMapOptions options = new GoogleMapOptions().InvokeScrollGesturesEnabled(true).InvokeZoomControlsEnabled(true).InvokeZoomGesturesEnabled(true).InvokeMapType(1);

            // An existing fragment is reused, so recreating the view does not build a second map
            // fragment.
            if (mapFragment == null)
            {
                mapFragment = Com.Androidmapsextensions.SupportMapFragment.NewInstance(options);
            }

            // The fragment is shown under the same tag that LoadMap later uses to find it when the
            // field is null.
            SupportMapFragment displayedFragment = mapFragment.DisplayAt(this, Resource.Id.MapFrame, -1, -1, false, WEB.U(86168));
            return view;
        }

        protected override void QBI()
        {
            double lat, lng;

            base.QBI();
            title = EDI.N(ApplicationItem, WEB.U(83940), string.Empty);
            // Position comes from a single combined argument if present, otherwise from two
            // separate coordinate arguments when both exist, otherwise it falls back to 0,0.
            if (ApplicationItem.Arguments.ContainsKey(WEB.U(114525)))
            {
                position = EDI.N(ApplicationItem, WEB.U(114525), new LatLng(0, 0));
            }
            else
            {
                if (ApplicationItem.Arguments.ContainsKey(WEB.U(84132)) && ApplicationItem.Arguments.ContainsKey(WEB.U(84156)))
                {
                    lat = EDI.N(ApplicationItem, WEB.U(84132), 0d);
                    lng = EDI.N(ApplicationItem, WEB.U(84156), 0d);
                    position = new LatLng(lat, lng);
                }
                else
                {
                    position = new LatLng(0, 0);
                }
            }

            // The zoom argument, or the default string when it is absent, is converted by
            // DBDoubleNull; a null result becomes 15.
            zoom = (float)(global::MitaDex.Global.DBDoubleNull(EDI.N(ApplicationItem, WEB.U(114542), WEB.U(198255))) ?? 15);

            LoadMap();
        }

        public override void OnResume()
        {
            base.OnResume();

            LoadMap();
        }

        public override void NBI()
        {
            base.NBI();

            if (position != null)
            {
                directionsButton = new Pelvedor.Controls.ActionBar.DelegateAction(OnDirectionsButtonClick, Resource.Drawable.FAB);
                View buttonView = AMActionBar.AddAction(directionsButton, true, GravityFlags.CenterVertical);
            }
        }

        public override void UBI()
        {
            base.UBI();
            if (directionsButton != null)
            {
                int result = AMActionBar.RemoveAction(directionsButton);
            }
        }

        private void LoadMap()
        {
            // Returns when a map is already held or a request is pending, so the calls from QBI
            // and OnResume issue a single request.
            if (map != null || isLoadingMap)
            {
                return;
            }

            if (mapFragment == null)
            {
                mapFragment = ChildFragmentManager.FindFragmentByTag(WEB.U(86168)) as Com.Androidmapsextensions.SupportMapFragment;
            }

            Pelvedor.Helpers.MyOnMapReady callback = new Pelvedor.Helpers.MyOnMapReady();

            callback.MapReady += (sender, e) =>
            {
                // The flag is cleared before the null check, so a request that yields no map lets
                // a later LoadMap try again.
                isLoadingMap = false;
                map = callback.Map;
                if (map != null)
                {
                    SetUpMap();
                }
            };

            isLoadingMap = true;
            mapFragment.GetMapAsync(callback);
        }

        private void SetUpMap()
        {
            map.UiSettings.RotateGesturesEnabled = false;
            map.UiSettings.TiltGesturesEnabled = false;

            // The permission result turns the my-location layer on only when all requested
            // permissions are granted.
            PermissionsManager.CheckPermission(Permissions.Location, OnLocationPermissionResult, null);

            if (position != null)
            {
                // Clearing first keeps repeated setups from stacking markers; the camera then
                // centers on the position at zoom 15.
                map.Clear();

                MarkerOptions markerOpt1 = new MarkerOptions().SetPosition(position).SetTitle(title);
                Marker marker1 = map.AddMarker(markerOpt1);
                map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(position, 15));
            }
        }

        private void OpenDirections()
        {
            // A non-empty address argument takes precedence; otherwise a route intent is built
            // from the coordinates converted to strings.
            string address = EDI.N(ApplicationItem, WEB.U(124870), string.Empty);

            // ActivityNotFoundException is caught and ignored, so a tap does nothing when no
            // installed app can handle the intent.
            try
            {
                if (!string.IsNullOrEmpty(address))
                {
                    StartActivity(Pelvedor.Helpers.IntentHelper.CreateLocationIntent(address));
                }
                else
                {
                    StartActivity(Pelvedor.Helpers.IntentHelper.CreateRouteLocationIntent(position.Latitude.ToString(), position.Longitude.ToString()));
                }
            }
            catch (Android.Content.ActivityNotFoundException)
            {
            }
        }

        private void OnDirectionsButtonClick()
        {
            OpenDirections();
        }

        private void OnLocationPermissionResult(PermissionsResult result)
        {
            // This runs after SetUpMap has obtained the map, because the permission check is
            // started there.
            map.MyLocationEnabled = result.AllGranted;
        }
    }
}
