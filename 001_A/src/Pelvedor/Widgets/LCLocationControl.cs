using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.Widgets;
using MitaDex;
using static Pelvedor.Environment;
using static MitaDex.Global;
using Math = System.Math;

namespace Pelvedor.Widgets {
	/// <summary>
	/// Location lock content control.
	/// </summary>
	class LCLocationControl : LCUnlockControl {
		#region - - - - - - Properties - - - - - -

		/// <summary>
		/// Gets a value indicating whether this <see cref="LCLocationControl"/> is unlockg.
		/// </summary>
		/// <value><c>true</c> if is unlockg; otherwise, <c>false</c>.</value>
		bool unlockIsValid { get; set; }


		/// <summary>
		/// Gets the latitude.
		/// </summary>
		/// <value>The latitude.</value>
		public double Latitude { get { return DBDouble(ContentLock["Latitude"]); } }

		/// <summary>
		/// Gets the longitude.
		/// </summary>
		/// <value>The longitude.</value>
		public double Longitude { get { return DBDouble(ContentLock["Longitude"]); } }

		/// <summary>
		/// Gets the radius.
		/// </summary>
		/// <value>The radius.</value>
		public double Radius { get { return Math.Max(50, DBDouble(ContentLock["Radius"])); } }

		/// <summary>
		/// Resolved in InitializeServices, so they stay null until Initialize runs.
		/// </summary>
		IUserLocationService userLocationService;
		INotificationService notificationService;
		IApplicationService applicationService;

		#endregion

		#region - - - - - - Constructors - - - - - -

		/// <summary>
		/// Initializes a new instance of the <see cref="LCLocationControl"/> class.
		/// </summary>
		/// <param name="lockInstance">Lock instance.</param>
		/// <param name="unlockController">Unlock controller.</param>
		public LCLocationControl(ContentLock lockInstance, LCUnlockController unlockController) : base(lockInstance) {
			// Initialize runs from this constructor, so both arguments must be set before it is
			// reached.
			Arg.NotNull("lockInstance", lockInstance);
			Arg.NotNull("unlockController", unlockController);

			ContentLock = lockInstance;
			this.unlockController = unlockController;

			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LCLocationControl"/> class.
		/// </summary>
		/// <param name="instance">Instance.</param>
		public LCLocationControl(ContentLock instance) : base(instance) { }
		#endregion

		#region - - - - - - Methods - - - - - -

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		internal override void Initialize() {
			// Services are wired before the map is built, so region monitoring starts even if
			// building the layout throws below.
			InitializeServices();

			var center = new LatLng(Latitude, Longitude);

			try {
				var ll = new LinearLayout(Context);
				ll.MatchParent();
				ll.Orientation = Orientation.Vertical;

				var fl = new FrameLayout(Context);
				// Height 0 with weight 1 lets the map fill whatever space the button below leaves.
				fl.LayoutParameters = new LinearLayout.LayoutParams(-1, 0);
				fl.SetWeight(1.0f);
				ll.AddView(fl);


				// The map is centred on the lock point at zoom 15, with the region circle drawn
				// using the same Radius as the unlock check.
				var mapFrag = new MapFragment(center, 15, showCurrentLocation: true);
				mapFrag.InitDetail(ContentLock.ApplicationItem, center);
				mapFrag.AddRegionOverlay(center, Radius);

				mapFrag.DisplayAt(fl);


				var btn = new DWButton(unlockController.Activity);
				btn.SetText(L.S["Unlock"], TextView.BufferType.Normal);
				btn.OnClick += HandleUnlockContent;

				var topMargin = 10;

				var btnParams = new LinearLayout.LayoutParams(-1, -2);
				btnParams.Gravity = GravityFlags.Bottom;
				btnParams.SetMargins(10, topMargin, 10, 0);


				btn.LayoutParameters = btnParams;
				btn.Gravity = GravityFlags.Center;
				ll.AddView(btn);

				AddView(ll);
			} catch (Exception ex) {
				// A failed layout is only logged, leaving the control empty without breaking the
				// lock screen.
				ex.Debug("Error initializing location Lock Controller", true);
			}
		}

		/// <summary>
		/// Cleans up internal stuff...
		/// </summary>
		internal override void CleanUp() {
			// Handlers are removed so the location service no longer holds this control after it
			// is torn down.
			UnwireServiceEvents();
		}

		private void InitializeServices() {
			userLocationService = ServiceLocator.Default.Resolve<IUserLocationService>();
			notificationService = ServiceLocator.Default.Resolve<INotificationService>();
			applicationService = ServiceLocator.Default.Resolve<IApplicationService>();

			WireServiceEvents();
		}

		void HandleUserDidEnterRegion(object sender, RegionEventArgs e) {

			// Only events whose centre exactly equals this lock's coordinates are handled; events
			// for other locks are ignored.
			if (e.Latitude == Latitude && e.Longitude == Longitude) {
				Log.Debug("User did enter region");

				// The notification needs an item that carries this same lock; without one nothing
				// is shown and the lock stays closed.
				var applicationItem = applicationService.CurrentApplication.Items.FirstOrDefault(item => item.ContentLock != null && item.ContentLock.ApplicationItem != null && item.ContentLock.ApplicationItem.Id == ContentLock.ApplicationItem.Id);

				if (applicationItem == null) {
					Log.Warning("The target application item could not be found...");
					return;
				}

				//
				// Show notification
				//
				var args = new ArgumentStore().Add("ContentLockId", ContentLock.ApplicationItem.Id).Add("ApplicationItemId", applicationItem.Id);
				notificationService.CreateLocalNotification(ContentLock.ApplicationItem.Id,
													L.S["You can now unlock some new content, click here to view the new content!"],
													DateTime.Now.AddSeconds(1.0),
													$"UnlockContent:{ContentLock.ApplicationItem.Id}",
													args);
				// The flag is set before Unlock because Unlock only proceeds while it is true.
				unlockIsValid = true;
				Unlock(null); //Unlock it and show...
			}
		}

		void HandleUserDidLeaveRegion(object sender, RegionEventArgs e) {
			if (e.Latitude == Latitude && e.Longitude == Longitude) {
				Log.Debug("User left region.");
				// Leaving the region blocks later unlocks, but content already unlocked stays
				// unlocked.
				unlockIsValid = false;
			}
		}

		/// <summary>
		/// Checks the lock.
		/// </summary>
		/// <returns><c>true</c>, if lock is unlocked, <c>false</c> otherwise.</returns>
		/// <param name="arguments">Optional arguments.</param>
		internal override bool Unlock(ArgumentStore arguments) {
			// Only the region state decides here; the arguments are not used, so callers may pass
			// null.
			if (unlockIsValid) {
				// Unlock
				ContentLock.Unlock(null, TimeSpan.FromSeconds(5));
				return true;
			}

			return false;
		}

		void UnwireServiceEvents() {
			userLocationService.DidEnterRegion -= HandleUserDidEnterRegion;
			userLocationService.DidLeaveRegion -= HandleUserDidLeaveRegion;
		}

		void WireServiceEvents() {
			userLocationService.DidEnterRegion += HandleUserDidEnterRegion;
			userLocationService.DidLeaveRegion += HandleUserDidLeaveRegion;

			// The lock's application item id is the region identifier.
			userLocationService.StartMonitoringForRegion(Latitude, Longitude, Radius, ContentLock.ApplicationItem.Id.ToString());

			// First check where the user is located.
			Task.Run(() => {
				var destination = userLocationService.MyLocation;
				if(destination!=null){
				unlockIsValid = userLocationService.IsInRegion(destination.Latitude, destination.Longitude, Latitude, Longitude, Radius);
				Log.Info("Me: ({0}, {1}), Location: ({2},{3}) r: {4}, Unlocked: {5}", destination.Latitude, destination.Longitude, Latitude, Longitude, Radius, unlockIsValid);

				Unlock(null);
					

				}

			});
		}

		#endregion

		void HandleUnlockContent(object sender, EventArgs e) {
			// Re-check location on button click.
			if (userLocationService != null) {
				var destination = userLocationService.MyLocation;
				// A missing position counts as outside the range, so the user sees the alert.
				if (destination != null && userLocationService.IsInRegion(destination.Latitude, destination.Longitude, Latitude, Longitude, Radius)) {

					// The args carry this lock's own coordinates so they pass the match check in
					// HandleUserDidEnterRegion.
					var args = new RegionEventArgs(Latitude, Longitude, Radius, string.Empty);

					// Fake same as if it would come from the service.
					HandleUserDidEnterRegion(this, args);
				} else {
					DWAlertView.Show(string.Empty, L.S["You are not within the required range"]);
				}
			}
		}
	}
}
