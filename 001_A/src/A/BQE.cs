/*
 * A location unlock view. It draws a map around a latitude and longitude read from the content
 * lock and adds a button for a manual check. The unlockIsValid flag is set by region enter and
 * leave events, by the button, and by a background check of the current position. J resolves the
 * services and starts monitoring before it builds the UI. T passes a true flag to ContentLock.Q,
 * and G detaches the event handlers.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;

namespace A
{
	internal sealed class BQE : DQE
	{
		private WVE regionService;
		private YZL notificationService;
		private FML applicationService;
		private bool unlockValid;

		/// <summary>
		/// Checks both arguments, stores them, then builds the view with J at once; the
		/// one-argument constructor below does none of this, so no services are resolved and no
		/// monitoring starts for instances made through it.
		/// </summary>
		public BQE(HEL contentLock, QQE item) : base(contentLock)
		{
			CJL.H(GPO.O(194071), contentLock);
			CJL.H(GPO.O(194096), item);
			ContentLock = contentLock;
			this.H = item;
			J();
		}

		public BQE(HEL contentLock) : base(contentLock)
		{
		}

		internal override void J()
		{
			// Services must be resolved first, because InitializeServices goes on to subscribe to
			// regionService and start the background location check.
			InitializeServices();
			LatLng location = new LatLng(Z, HE);
			try
			{
				LinearLayout layout = new LinearLayout(Context);
				Pelvedor.AndroidExtensions.aav(layout, true, true);
				layout.Orientation = Orientation.Vertical;

				FrameLayout mapContainer = new FrameLayout(Context);
				mapContainer.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0);
				Pelvedor.AndroidExtensions.Q(mapContainer, 1f);
				layout.AddView(mapContainer);

				LJ map = new LJ(location, 15f, true);
				map.WSL(ContentLock.ApplicationItem, location, null, null, null);
				map.WSL(location, EE);
				OOE.H<LJ>(map, mapContainer, -1, -1, false, null);

				Pelvedor.DWButton checkButton = new Pelvedor.DWButton(this.H.Activity);
				checkButton.SetText(DCL.D[GPO.O(193794)], TextView.BufferType.Normal);
				// The button runs the same in-region test as the background check, on demand.
				checkButton.SU += OnCheckLocationClick;
				LinearLayout.LayoutParams buttonParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
				buttonParameters.Gravity = GravityFlags.Bottom;
				buttonParameters.SetMargins(10, 10, 10, 0);
				checkButton.LayoutParameters = buttonParameters;
				checkButton.Gravity = GravityFlags.Center;
				layout.AddView(checkButton);

				AddView(layout);
			}
			catch (System.Exception ex)
			{
				// A failure while building the layout is logged, not thrown, so monitoring that
				// has already started keeps running.
				Pelvedor.AndroidExtensions.Debug(ex, GPO.O(194129), true, false);
			}
		}

		internal override void G()
		{
			StopMonitoring();
		}

		private bool unlockIsValid
		{
			get { return unlockValid; }
			set { unlockValid = value; }
		}

		public double Z
		{
			get { return GOL.anc(ContentLock[GPO.O(125889)]); }
		}

		public double HE
		{
			get { return GOL.anc(ContentLock[GPO.O(125906)]); }
		}

		public double EE
		{
			// The value used as the region size has a floor of 50: a stored 20 yields 50, and a
			// stored 120 stays 120.
			get { return Math.Max(50d, GOL.anc(ContentLock[GPO.O(194216)])); }
		}

		private void InitializeServices()
		{
			regionService = Pelvedor.IoC.ServiceLocator.Default.Resolve<WVE>();
			notificationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<YZL>();
			applicationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<FML>();
			StartMonitoring();
		}

		private void OnDidEnterRegion(object sender, XGL region)
		{
			// Regions are matched by exact double equality with Z and HE, so events for other
			// regions are ignored; the region built in OnCheckLocationClick takes Z and HE
			// directly, so it always passes.
			if (region.Latitude == Z)
			{
				if (region.Longitude == HE)
				{
					QXL.HE(GPO.O(194229), new object[0]);
					BHL applicationItem = applicationService.JE.Items.FirstOrDefault(IsLockedApplicationItem);
					// If no listed item has a content lock tied to this lock's application item,
					// the handler logs and returns before it sets the flag.
					if (applicationItem == null)
					{
						QXL.Z(GPO.O(194272), new object[0]);
						return;
					}
					ZFL parameters = new ZFL().D(GPO.O(194371), ContentLock.ApplicationItem.Id).D(GPO.O(149818), applicationItem.Id);
					// Schedules a notification one second from now, keyed by the application item
					// Id and carrying both item Ids as parameters.
					notificationService.N(ContentLock.ApplicationItem.Id, DCL.D[GPO.O(194398)], System.DateTime.Now.AddSeconds(1d), string.Format(GPO.O(194544), ContentLock.ApplicationItem.Id), parameters, QZL.H);
					unlockIsValid = true;
					T(null);
				}
			}
		}

		private void OnDidLeaveRegion(object sender, XGL region)
		{
			if (region.Latitude == Z)
			{
				if (region.Longitude == HE)
				{
					QXL.HE(GPO.O(194579), new object[0]);
					// Leaving only clears the flag; it does not reverse a call already made to
					// ContentLock.Q.
					unlockIsValid = false;
				}
			}
		}

		internal override bool T(ZFL parameters)
		{
			if (unlockIsValid)
			{
				// Callers here pass null parameters; a false flag returns false without touching
				// ContentLock.
				ContentLock.Q(null, TimeSpan.FromSeconds(5d));
				return true;
			}
			return false;
		}

		private void StopMonitoring()
		{
			regionService.DidEnterRegion -= OnDidEnterRegion;
			regionService.DidLeaveRegion -= OnDidLeaveRegion;
		}

		private void StartMonitoring()
		{
			regionService.DidEnterRegion += OnDidEnterRegion;
			regionService.DidLeaveRegion += OnDidLeaveRegion;
			regionService.StartMonitoringForRegion(Z, HE, EE, ContentLock.ApplicationItem.Id.ToString());
			// The current position is checked on the thread pool, so a device already inside the
			// region is detected without waiting for an event.
			Task.Run(() => CheckCurrentLocation());
		}

		private void OnCheckLocationClick(object sender, EventArgs e)
		{
			if (regionService != null)
			{
				XZL location = regionService.MyLocation;
				if (location != null && regionService.IsInRegion(location.Latitude, location.Longitude, Z, HE, EE))
				{
					XGL region = new XGL(Z, HE, EE, string.Empty);
					OnDidEnterRegion(this, region);
					return;
				}
				// Reached when the position is unknown or outside the region; shows a message with
				// an empty first argument.
				PQ.O(string.Empty, DCL.D[GPO.O(194614)]);
			}
		}

		private bool IsLockedApplicationItem(BHL applicationItem)
		{
			if (applicationItem.ContentLock != null)
			{
				if (applicationItem.ContentLock.ApplicationItem != null)
				{
					// Items with no content lock or no application item never match.
					return applicationItem.ContentLock.ApplicationItem.Id == ContentLock.ApplicationItem.Id;
				}
			}
			return false;
		}

		private void CheckCurrentLocation()
		{
			XZL location = regionService.MyLocation;
			if (location != null)
			{
				// Unlike OnDidEnterRegion, this path sets the flag directly, with no notification
				// and no list lookup, and it can set the flag to false.
				unlockIsValid = regionService.IsInRegion(location.Latitude, location.Longitude, Z, HE, EE);
				QXL.LE(GPO.O(194689), new object[] { location.Latitude, location.Longitude, Z, HE, EE, unlockIsValid });
				T(null);
			}
		}
	}
}
