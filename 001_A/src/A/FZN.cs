/*
 * Location-based unlock view that reads a target latitude, longitude and radius from the content
 * lock, shows that region on a map with a check button, and watches KXN for region entry and exit.
 * Construction calls G, and G calls Initialize to resolve the services, subscribe to the region
 * events, start monitoring and run one background position check before the layout is built.
 * Entering the region sets unlockIsValid, whether through an event, the button or the background
 * check, and H unlocks for five seconds only while that flag is true. U removes the event
 * handlers.
 */
using System;
using System.Linq;

using Android.Widget;
using Android.Content;
using Android.Views;
using Android.Graphics;
using Android.Util;
using Android.Text;
using Android.Views.InputMethods;
using Android.Text.Method;

using Pelvedor;
using System.Threading.Tasks;
using Android.Gms.Maps.Model;

namespace A {
	internal sealed class FZN : IZN
	{
		KXN locationManager;
		Pelvedor.Services.INotificationService lockApiManager;
		QIN locationUnlockHandler;
		/// <summary>
		/// The region events, the button and the background task all write this flag, and H reads
		/// it, so leaving the region stops any later H call from unlocking.
		/// </summary>
		bool unlockIsValid;

		public FZN (MTN contentLock, XZN parent) : base (contentLock)
		{
			PEL.Q (OJK.N (65314), contentLock);
			PEL.Q (OJK.N (65339), parent);

			ContentLock 	= contentLock;
			O 				= parent;

			G ();
		}

		public FZN (MTN contentLock) : base (contentLock)
		{
		}

		internal override void G ()
		{
			Initialize ();

			LatLng position = new LatLng (Latitude, Longitude);

			// A failure while building the map or the button is caught and logged, and the view
			// may then stay empty while the monitoring started in Initialize keeps running.
			try
			{
				LinearLayout layout 			= new LinearLayout (Context);
				AndroidExtensions.aix (layout, true, true);
				layout.Orientation = Orientation.Vertical;

				FrameLayout mapContainer = new FrameLayout (Context);
				// A height of zero with weight 1 lets the map fill whatever vertical space the
				// button leaves.
				mapContainer.LayoutParameters = new LinearLayout.LayoutParams (-1, 0);
				Pelvedor.AndroidExtensions.SetWeight (mapContainer, 1f);
				layout.AddView (mapContainer);

				Pelvedor.Controls.MapFragment mapView = new Pelvedor.Controls.MapFragment (position, 15f, showCurrentLocation: true);
				mapView.InitDetail (ContentLock.ApplicationItem, position, null, null, null);
				mapView.AddRegionOverlay (position, Radius);
				Pelvedor.Controls.MapFragment map = VZ.Q<Pelvedor.Controls.MapFragment> (mapView, mapContainer, -1, -1, false, null);

				DWButton button = new Pelvedor.DWButton (O.Activity);
				button.SetText (AK.J [OJK.N (65037)], TextView.BufferType.Normal);
				button.KHL += OnCheckLocationClicked;
				LinearLayout.LayoutParams buttonParams = new LinearLayout.LayoutParams (-1, -2);
				buttonParams.Gravity = GravityFlags.Bottom;
				buttonParams.SetMargins (10, 10, 10, 0);
				button.LayoutParameters = buttonParams;
				button.Gravity 			= GravityFlags.Center;
				layout.AddView (button);

				AddView (layout);
			} catch (System.Exception e) {
				e.Debug (OJK.N (251903), true, false);
			}
		}

		internal override void U ()
		{
			Unsubscribe ();
		}

		public double Latitude {
			get { return BN.aev (ContentLock [OJK.N (62760)]); }
		}

		public double Longitude {
			get { return BN.aev (ContentLock [OJK.N (62777)]); }
		}

		public double Radius {
			// The radius never drops below 50, so a stored 20 becomes 50 and a stored 120 stays
			// 120.
			get { return Math.Max (50, BN.aev (ContentLock [OJK.N (200677)])); }
		}

		void Initialize () {
			locationManager = Pelvedor.IoC.ServiceLocator.Default.Resolve<KXN> ();
			lockApiManager = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.INotificationService> ();
			locationUnlockHandler = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN> ();
			StartMonitoring ();
		}

		void OnRegionEntered (object sender, EIN region)
		{
			// Exact equality of the centre coordinates filters out events for any other monitored
			// region.
			if (region.Latitude == Latitude && region.Longitude == Longitude) {
				YK.H (OJK.N (251990));

				// An unlock-handler item whose lock has this application item's Id is required,
				// and without one the method logs and returns without notifying or unlocking.
				GPL item = locationUnlockHandler.G.Items.FirstOrDefault (X => IsForThisLock (X));
				if (item == null) {
					YK.U (OJK.N (252033));
					return;
				}

				VBL parameters = new VBL ()
					.J (OJK.N (252132), ContentLock.ApplicationItem.Id)
					.J (OJK.N (10832), item.Id);

				// The local notification fires one second from now and carries both the
				// application item Id and the matched item Id. The returned Guid is not used
				// afterwards.
				Guid expectedCodeId = lockApiManager.CreateLocalNotification (ContentLock.ApplicationItem.Id,
					AK.J [OJK.N (252159)],
					DateTime.Now.AddSeconds (1),
					string.Format (OJK.N (252305), ContentLock.ApplicationItem.Id), parameters, Pelvedor.Services.LocalNotificationRepeatInterval.None);

				// The flag must be set before H runs, or H's check fails and nothing unlocks.
				unlockIsValid = true;
				H (null);
			}
		}

		void OnRegionLeft (object sender, EIN region)
		{
			if (region.Latitude == Latitude && region.Longitude == Longitude) {
				YK.H (OJK.N (252340));
				unlockIsValid = false;
			}
		}

		internal override bool H (VBL Q)
		{
			if (unlockIsValid) {
				ContentLock.Unlock (null, TimeSpan.FromSeconds (5));
	        	return true;
		    }

		    return false;
		}

		void Unsubscribe ()
		{
			locationManager.DidEnterRegion -= OnRegionEntered;
            locationManager.DidLeaveRegion -= OnRegionLeft;
		}

		void StartMonitoring ()
		{
			locationManager.DidEnterRegion += OnRegionEntered;
            locationManager.DidLeaveRegion += OnRegionLeft;

            // The region is identified by the application item Id as text.
            locationManager.StartMonitoringForRegion (Latitude, Longitude, Radius, ContentLock.ApplicationItem.Id.ToString ());

            // The current position is checked once on a thread-pool task, so an unlock can happen
            // even without any region event.
            Task.Run (CheckCurrentLocation);
		}

		void OnCheckLocationClicked (object sender, EventArgs e)
		{
			if (locationManager != null) {

				var location = locationManager.MyLocation;

				// A missing position or one outside the radius shows a message instead.
				if (location != null && locationManager.IsInRegion (location.Latitude, location.Longitude, Latitude, Longitude, Radius)) {
					// A synthetic region built on the lock's own centre passes the equality check
					// in OnRegionEntered, so the button follows the same path as a real entry
					// event.
					EIN region = new EIN (Latitude, Longitude, Radius, string.Empty);

					OnRegionEntered (this, region);
					return;
				}

				NS.Q (string.Empty, AK.J [OJK.N (252375)]);
			}
		}

		bool IsForThisLock (GPL item)
		{
			// An item without a content lock or an application item never matches.
			if (item.ContentLock != null) {
				if (item.ContentLock.ApplicationItem != null) {
					return item.ContentLock.ApplicationItem.Id == ContentLock.ApplicationItem.Id;
				}
			}

			return false;
		}

		void CheckCurrentLocation ()
		{
			var location = locationManager.MyLocation;

            if (location != null) {
                // Unlike the region events, this check overwrites the flag with its result and so
                // can also clear it. H unlocks only when the result is true.
                unlockIsValid = locationManager.IsInRegion (location.Latitude, location.Longitude, Latitude, Longitude, Radius);

                YK.QL (OJK.N (252450), location.Latitude, location.Longitude, Latitude, Longitude, Radius, unlockIsValid);

                H (null);
            }
		}
	}
}
