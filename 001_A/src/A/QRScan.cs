/*
 * Lock views that hold content back until a condition is met, then pass the request to the lock
 * kept in ContentLock. AccountLockView needs a signed-in account and offers a button that asks for
 * authorization and then retries. LocationLockView shows a map of the lock's region and unlocks
 * while the device is inside it, using region events, a button press and a one-off background
 * position check. CodeLockView checks a signature string. The two-argument constructors set
 * ContentLock and ParentObject before Configure runs, because Configure builds its controls from
 * ParentObject.Activity.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Gms.Maps.Model;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;
using MitaDex;

namespace A
{
	/// <summary>
	/// Shared base for the lock views. It holds the lock and the owning VRJ, and subclasses build
	/// their UI in Configure, try to unlock in TryUnlock and undo their setup in Release.
	/// </summary>
	internal abstract class LockViewBase : LinearLayout
	{
		protected VRJ ParentObject;

		abstract internal bool TryUnlock (RRT request);
		abstract internal void Configure ();
		abstract internal void Release ();

		public LockViewBase () : base (QP.IU.W)
		{

		}

		public LockViewBase (Android.Content.Context ctx) : base (ctx)
		{

		}

		public LockViewBase (Android.Content.Context ctx, IAttributeSet attrs) : base (ctx, attrs)
		{

		}

		public LockViewBase (Android.Content.Context ctx, IAttributeSet attrs, int defStyle) : base (ctx, attrs, defStyle)
		{

		}

		public LockViewBase(IntPtr a, JniHandleOwnership b) : base(a, b)
		{
		}

		/// <summary>
		/// Chains to the parameterless constructor, so the view gets QP.IU.W as its context, and
		/// then stores the lock.
		/// </summary>
		public LockViewBase (DJT m) : this ()
		{
			LST.G("inputSignature {0}", m);
			this.ContentLock = m;
		}

		internal DJT ContentLock { get; set; }
	}

	/// <summary>
	/// Unlocks only for a signed-in account and reports each outcome as text below a single button.
	/// </summary>
	internal sealed class AccountLockView : LockViewBase
    {
		private DWButton DownloadButton;
		private SB YourInterfaceObjectOutput;

		public AccountLockView (DJT m, VRJ f) : base (m)
		{
			LST.G ("inputSignature {0}", m);
			LST.G (BWU.J(194592), f);
			ContentLock = m;
			this.ParentObject = f;
			Configure ();

			// Tries once at construction, so a user who is already signed in passes without
			// pressing the button. This must follow Configure, because TryUnlock writes its
			// messages to YourInterfaceObjectOutput.
			bool unlocked = TryUnlock (new RRT ());
		}

		/// <summary>
		/// Leaves ParentObject unset and skips Configure, so views built this way never create the
		/// output control that TryUnlock writes to.
		/// </summary>
		public AccountLockView (DJT m) : base (m)
		{
		}

		internal override void Configure ()
		{
			// Builds a vertical stack with the button at the top and the message text below it,
			// each with a 10-unit margin on every side.
			LinearLayout container = new LinearLayout (Context);
			AndroidExtensions.aav (container, true, true);
			container.Orientation = Android.Widget.Orientation.Vertical;

			//content
			DownloadButton = new DWButton(ParentObject.Activity);
            DownloadButton.SetText(IZT.U[BWU.J(194290)], TextView.BufferType.Normal);
            DownloadButton.QI += HandleOnClick;

            LinearLayout.LayoutParams ButtonParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Top
            };

			ButtonParams.SetMargins (10, 10, 10, 10);
			DownloadButton.LayoutParameters = ButtonParams;
			DownloadButton.Gravity = GravityFlags.Center;
			container.AddView (DownloadButton);

			YourInterfaceObjectOutput = new SB(ParentObject.Activity);
			YourInterfaceObjectOutput.TextAlignment = TextAlignment.Center;
            YourInterfaceObjectOutput.SetTextColor(BP.JJ);

            LinearLayout.LayoutParams TextParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Bottom
            };
			TextParams.SetMargins (10, 10, 10, 10);
			YourInterfaceObjectOutput.LayoutParameters = TextParams;
			YourInterfaceObjectOutput.Gravity = GravityFlags.Center;
			container.AddView (YourInterfaceObjectOutput);

			this.AddView (container);
		}

		internal override void Release ()
		{
		}

		private void HandleOnYourInterfaceObjectEmit (string message)
		{
			// The text is set inside the lambda handed to YW.LJ rather than directly. An empty
			// string clears the message.
			YW.LJ (() => { YourInterfaceObjectOutput.VNT = message; });
		}

		internal override bool TryUnlock (RRT m)
		{
			LST.G ("donotcheck {0}", m);

			// The current user comes from MRT.HRT.V.I() on every call, so a sign-in completed
			// after construction is picked up on the next try.
			MLT state = MRT.HRT.V;
			ApplicationUser au = state.I ();

			// A missing user, or one whose AccountId is Guid.Empty, counts as not signed in: a
			// message is shown and the lock is never consulted.
			if (au == null || au.AccountId == Guid.Empty)
			{
				HandleOnYourInterfaceObjectEmit (IZT.U[BWU.J(194322)]);
				return false;
			}

			// The lock first checks the request with H.I. Only on success is the request handed to
			// H with a zero TimeSpan and the message cleared.
			if (ContentLock.H.I (m))
			{
				HandleOnYourInterfaceObjectEmit ("");
				ContentLock.H (m, default(TimeSpan));
				return true;
			}

			HandleOnYourInterfaceObjectEmit (IZT.U[BWU.J(194395)]);
			return false;
		}

        /// <summary>
        /// Waits for the authorization request at level Authorized, then retries with an empty RRT.
        /// The retry's result shows only in the message text.
        /// </summary>
        private async void HandleOnClick(object sender,
                                         EventArgs e)
        {
            await MRT.HRT.V.Q(Pelvedor.Environment.AuthorizationLevel.Authorized, true);
            TryUnlock(new RRT());
        }
	}

    /// <summary>
    /// Unlocks while the device is inside a circular region whose centre and radius are read from
    /// the lock's custom fields, and shows that region on a map above a button.
    /// </summary>
    internal sealed class LocationLockView : LockViewBase
    {
        /// <summary>
        /// Set by region entry, by the button and by the background check, and cleared on region
        /// exit. TryUnlock looks only at this flag.
        /// </summary>
        private bool unlockIsValid = false;
        private MWJ _locationManager;
        private AGU _httpService;
        private JAT _pickupCodeManager;

        public LocationLockView(DJT m, VRJ f) : base(m)
        {
            LST.G("inputSignature {0}", m);
            LST.G(BWU.J(194592), f);
            ContentLock = m;
            this.ParentObject = f;
            Configure();
        }

        public LocationLockView(DJT m) : base(m)
        {
        }

        internal override void Configure()
        {
            // Runs before any view is built and outside the try, so failures while resolving
            // services or starting monitoring propagate instead of being logged below.
            InitializeServices();

            LatLng qrLocationLatLng = new LatLng(Latitude, Longitude);
            try
            {
                LinearLayout container = new LinearLayout(Context);
                AndroidExtensions.aav(container, true, true);
                container.Orientation = Android.Widget.Orientation.Vertical;

                FrameLayout MapFrame = new FrameLayout(Context);
                MapFrame.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0);
                AndroidExtensions.H(MapFrame, 1f);
                container.AddView(MapFrame);

                // The map is built around the lock's coordinates and gets the lock's application
                // item at that point plus the region radius. CUJ.G then places it in MapFrame at
                // full size.
                GS _QRLocationMarker = new GS(qrLocationLatLng, 15f, true);
                _QRLocationMarker.YKT(ContentLock.ApplicationItem, qrLocationLatLng, null, null, null);
                _QRLocationMarker.YKT(qrLocationLatLng, Radius);
                GS map = CUJ.G<GS>(_QRLocationMarker, MapFrame, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, false, null);

                DWButton DownloadButton = new DWButton(ParentObject.Activity);
                DownloadButton.SetText(IZT.U[BWU.J(194290)], TextView.BufferType.Normal);
                DownloadButton.QI += HandleOnClick;
                LinearLayout.LayoutParams ButtonParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                ButtonParams.Gravity = GravityFlags.Bottom;
                ButtonParams.SetMargins(10, 10, 10, 0);
                DownloadButton.LayoutParameters = ButtonParams;
                DownloadButton.Gravity = GravityFlags.Center;
                container.AddView(DownloadButton);

                this.AddView(container);
            }
            catch(Exception ex)
            {
                // Errors while building the layout are logged and swallowed. The view may then
                // stay empty while region monitoring, already started, keeps running.
                ex.Debug("Fout in CheMap inner", true, false);
            }
        }

        internal override void Release()
        {
            StopLocationManager();
        }

        public double Latitude
        {
            // Read from the lock on every access, so the region always follows the lock's current
            // field values.
            get { return Global.DBDouble(ContentLock["CustomLatitude"]); }
        }

        public double Longitude
        {
            get { return Global.DBDouble(ContentLock["CustomLongitude"]); }
        }
 
        public double Radius
        {
            // The stored radius is raised to at least 50: a stored 20 gives 50, and a stored 120
            // stays 120.
            get { return Math.Max(50, Global.DBDouble(ContentLock["CustomRegionRadius"])); }
        }

        private void InitializeServices()
        {
            _locationManager = Pelvedor.IoC.ServiceLocator.Default.Resolve<MWJ>();
            _httpService = Pelvedor.IoC.ServiceLocator.Default.Resolve<AGU>();
            _pickupCodeManager = Pelvedor.IoC.ServiceLocator.Default.Resolve<JAT>();

            StartLocationManager();
        }

        private void _locationManager_DidEnterRegion(object sender, WOT e)
        {
            // Each event carries its region's centre. Events whose coordinates are not exactly
            // equal to this lock's belong to another region and are ignored.
            if (e.Latitude != Latitude || e.Longitude != Longitude)
            {
                return;
            }

            PET.GJ("Enabled download...");
			// The first pickup item whose lock belongs to the same application item supplies the
			// signature. Without one, an error is logged and the flag keeps its value, so this
			// entry unlocks nothing.
			var ci = _pickupCodeManager.SJ.Items.FirstOrDefault(IsModuleOfApplication);
            if (ci == null)
            {
                PET.O(BWU.J(194768));
                return;
            }
			var serverRequestLocal = new RRT ()
				.U ("service", ContentLock.ApplicationItem.Id)
				.U ("signature", ci.Id)
            ;
			// Sends the service id and signature through _httpService.Z, along with a time one
			// second from now and a string formatted with the application item's id.
			Guid ci2 = _httpService.Z(
				ContentLock.ApplicationItem.Id, IZT.U[BWU.J(194894)],
				DateTime.Now.AddSeconds(1), string.Format(BWU.J(195040), ContentLock.ApplicationItem.Id), 
				serverRequestLocal, DGU.G); 
			// The flag is set before TryUnlock, because TryUnlock only reads the flag.
			unlockIsValid = true; 
            TryUnlock(null);
        }

        private void _locationManager_DidLeaveRegion(object sender, WOT e)
        {
            if (e.Latitude != Latitude || e.Longitude != Longitude)
            {
                return;
            }

            PET.GJ("Disabled download...");
            // Only clears the flag, so later TryUnlock calls fail until the device is back inside
            // the region.
            unlockIsValid = false;
        }

        internal override bool TryUnlock(RRT m)
        {
            // The request m is ignored. While the flag is set, the lock's H is called with a null
            // request and five seconds.
            if (unlockIsValid)
            {
                ContentLock.H(null, TimeSpan.FromSeconds(5));
                return true;
            }

            return false;
        }

        void StopLocationManager()
        {
            // Detaches exactly the two handlers that StartLocationManager attached.
            _locationManager.DidEnterRegion -= _locationManager_DidEnterRegion;
            _locationManager.DidLeaveRegion -= _locationManager_DidLeaveRegion;
        }

        void StartLocationManager()
        {
            _locationManager.DidEnterRegion += _locationManager_DidEnterRegion;
            _locationManager.DidLeaveRegion += _locationManager_DidLeaveRegion;

            // The application item's id serves as the identifier of the monitored region.
            _locationManager.StartMonitoringForRegion(Latitude, Longitude, Radius, ContentLock.ApplicationItem.Id.ToString());

            // Position is also checked once on a background task, so a device that is already
            // inside can unlock without waiting for an entry event.
            Task.Run(()=>{DetectPositionInRegion();});
        }

        private void HandleOnClick(object sender, EventArgs ex)
        {
            // Does nothing when services were never resolved, as on views built with the
            // one-argument constructor.
            if(_locationManager == null)
                return;

            WGU myLocation = _locationManager.MyLocation;
            if(myLocation != null && _locationManager.IsInRegion(myLocation.Latitude, myLocation.Longitude, Latitude, Longitude, Radius))
            {	
                // Uses this lock's own coordinates so the exact-match check in
                // _locationManager_DidEnterRegion passes, then runs the same path as a real entry
                // event.
                WOT LocationArgs = new WOT(
                   Latitude, 
                   Longitude, 
                   Radius, 
                   string.Empty);

                _locationManager_DidEnterRegion(this, LocationArgs);

                return;
            }
            // Reached when no position is known or the position is outside the region.
            DR.J(string.Empty, IZT.U[BWU.J(195110)]);
        }

		/// <summary>
		/// Matches items whose lock's application item has the same Id as this lock's. A null lock
		/// or application item on the item gives false.
		/// </summary>
		private bool IsModuleOfApplication(XGT item)
		{
			if (item.ContentLock != null)
			{
				if (item.ContentLock.ApplicationItem != null)
				{
					return item.ContentLock.ApplicationItem.Id == ContentLock.ApplicationItem.Id;
				}
			}

			return false;
		}

        private void DetectPositionInRegion()
        {
            // Runs on a thread-pool task and does nothing when no position is known. Otherwise it
            // overwrites the flag shared with the event handlers. Unlike the entry handler, this
            // path sets the flag without sending the service request.
            WGU myLocation = _locationManager.MyLocation;

            if(myLocation != null)
            {
                unlockIsValid = _locationManager.IsInRegion(myLocation.Latitude, myLocation.Longitude, Latitude, Longitude, Radius);

                PET.TJ("Current lat: {0} long: {1}. Region lat: {2} long: {3}. Region radius: {4}", myLocation.Latitude, myLocation.Longitude, Latitude, Longitude, Radius, unlockIsValid);

                TryUnlock(null);
            }
        }
    }

    /// <summary>
    /// Unlocks with a signature string and builds no controls of its own.
    /// </summary>
    internal sealed class CodeLockView : LockViewBase
    {
        public CodeLockView(DJT m, VRJ f) : base(m)
        {
            LST.G("inputSignature {0}", m);
            LST.G(BWU.J(194592), f);
            ContentLock = m;
            this.ParentObject = f;
            Configure();
        }

        public CodeLockView(DJT m) : base(m)
        {
        }

        internal override void Configure()
        {
        }

        internal override void Release()
        {
        }

        private void HandleOnClick(string aString)
        {
            RRT UnlockPing = new RRT()
               .U("signature", aString);
            
            // The lock validates the signature with H.Y before any unlock is tried. A failed check
            // gives no feedback.
            if (ContentLock.H.Y(UnlockPing))
            {
                TryUnlock(UnlockPing);
            }
        }

        private void Unlock(string aString)
        {
            RRT aPing = new RRT()
               .U("signature", aString);

            // On failure, a dialog with one button is shown through the resolved HWJ service.
            if (!TryUnlock(aPing))
            {
                HWJ _Diagloag = Pelvedor.IoC.ServiceLocator.Default.Resolve<HWJ>();
                _Diagloag.X(IZT.U[BWU.J(195405)], IZT.U[BWU.J(195436)], new string[] { IZT.U[BWU.J(174318)] }, null, false);
            }
        }

        /// <summary>
        /// Uses the same lock check as AccountLockView.TryUnlock, but without requiring a signed-in
        /// account.
        /// </summary>
        internal override bool TryUnlock(RRT m)
        {
            LST.G("donotcheck {0}", m);

            if (ContentLock.H.I(m))
            {
                ContentLock.H(m, default(TimeSpan));
                return true;
            }

            return false;
        }
    }
}
