/*
 * Shows one place on a map inside a fragment, with a titled marker and an action-bar button that
 * opens directions. OnCreateView inflates the layout and places a map fragment under a fixed tag.
 * JF reads the title, position and zoom from the item's arguments, then tries to set up the map.
 * Setup needs both the map fragment and its Map, so InitializeMap runs again on each resume until
 * a map is obtained, after which it does nothing. The directions button is added in PF and removed
 * in BF.
 */
using System;

using Android.OS;
using Android.Views;
using Android.Widget;

using Android.Support.V4.App;
using Android.Text;
using Android.Locations;
using Android.Content;

using Android.Gms.Maps;
using Android.Gms.Maps.Model;

using Pelvedor;

namespace A
{
    sealed class EMF : PS
    {
        double latitude;
        double longitude;
        string title;
        Pelvedor.Controls.ActionBar.DelegateAction directionsButton;

        GoogleMap map;
        Android.Gms.Maps.Model.LatLng position;
        float zoom;
        SupportMapFragment mapFragment;

        public EMF() : base(Resource.Layout.pelvedor_master, Resource.Id.pelvedor_master_activity) { }
        public EMF(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal override bool QF { get { return false; } }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var rootView = inflater.Inflate(Resource.Layout.map_fragment, container, false);

            var mapOptions = new GoogleMapOptions()
                .InvokeScrollGesturesEnabled(true)
                .InvokeZoomControlsEnabled(true)
                .InvokeZoomGesturesEnabled(true)
                .InvokeMapType(GoogleMap.MapTypeNormal);

            // The map fragment is created once and kept in the field, so a later OnCreateView
            // reuses it.
            if (mapFragment == null)
                mapFragment = Com.Androidmapsextensions.SupportMapFragment.NewInstance(mapOptions);

            // This tag is the one InitializeMap looks up when mapFragment is null.
            var fragment = mapFragment.DisplayAt(this, Resource.Id.map, -1, -1, false, IPC.D(87101));

            return rootView;
        }

        protected override void JF()
        {
            base.JF();

            title = XEL.D(ApplicationItem, IPC.D(84902), String.Empty);

            // Position comes from one combined argument if present. Otherwise it comes from two
            // separate coordinate arguments, but only when both exist. Failing that it is (0, 0).
            if (ApplicationItem.Arguments.ContainsKey(IPC.D(116420)))
                position = XEL.D(ApplicationItem, IPC.D(116420), new LatLng(0, 0));
            else if (ApplicationItem.Arguments.ContainsKey(IPC.D(85094)) && ApplicationItem.Arguments.ContainsKey(IPC.D(85118)))
            {
                var lat = XEL.D(ApplicationItem, IPC.D(85094), 0D);
                var lng = XEL.D(ApplicationItem, IPC.D(85118), 0D);

                position = new LatLng(lat, lng);
            }
            else
                position = new LatLng(0, 0);

            // When DBDoubleNull yields null, the zoom falls back to 15.
            zoom = (float)(global::MitaDex.Global.DBDoubleNull(XEL.D(ApplicationItem, IPC.D(116437), IPC.D(192059))) ?? 15);

            InitializeMap();
        }

        public override void OnResume()
        {
            base.OnResume();
            // JF can run before Map returns a value; repeating the call here sets the map up once
            // it does.
            InitializeMap();
        }

        public override void PF()
        {
            base.PF();

            if (position != null)
            {
                directionsButton = new Pelvedor.Controls.ActionBar.DelegateAction(OnDirectionsClicked, Resource.Drawable.direction_arrows);

                var actionView = AMActionBar.AddAction(directionsButton, true, GravityFlags.CenterVertical);
            }
        }

        public override void BF()
        {
            base.BF();
            if (directionsButton == null) return;
            AMActionBar.RemoveAction(directionsButton);
        }

        void InitializeMap()
        {
            if (map == null)
            {
                if (mapFragment == null) mapFragment = ChildFragmentManager.FindFragmentByTag(IPC.D(87101)) as Com.Androidmapsextensions.SupportMapFragment;
                if (mapFragment != null)
                {
                    map = mapFragment.Map;

                    if (map != null)
                        SetupMap();
                }
            }
        }

        void SetupMap()
        {
            // Rotate and tilt gestures are turned off, so the user can only pan and zoom.
            map.UiSettings.RotateGesturesEnabled = false;
            map.UiSettings.TiltGesturesEnabled = false;

            map.MyLocationEnabled = true;

            if (position != null)
            {
                // Clear removes earlier markers, so each setup leaves just the one marker.
                map.Clear();

                var markerOptions = new MarkerOptions()
                        .SetPosition(position)
                        .SetTitle(title)
                        ;

                var placeMarker = map.AddMarker(markerOptions);

                // The camera moves without animation to the marker at the stored zoom.
                map.MoveCamera(Android.Gms.Maps.CameraUpdateFactory.NewLatLngZoom(position, zoom));
            }
        }

        void OpenDirections()
        {
            // A non-empty action argument opens that location directly; otherwise a route intent
            // is built from the position's latitude and longitude as strings.
            var action = XEL.D(ApplicationItem, IPC.D(126421), String.Empty);
            // ActivityNotFoundException is caught and ignored, so a device with no app for the
            // intent does nothing instead of crashing.
            try
            {
                if (!String.IsNullOrEmpty(action))
                    StartActivity(Pelvedor.Helpers.IntentHelper.CreateLocationIntent(action));
                else
                    StartActivity(Pelvedor.Helpers.IntentHelper.CreateRouteLocationIntent(position.Latitude.ToString(), position.Longitude.ToString()));
            }
            catch (Android.Content.ActivityNotFoundException) { }
        }
        void OnDirectionsClicked()
        {
            OpenDirections();
        }
    }
}
