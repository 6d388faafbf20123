/*
 * GPS-location protection that unlocks the lock while the device is within a margin of a
 * configured point. Initialize resolves the location, status and modifier services and starts
 * monitoring. Monitoring subscribes to reached and lost events, registers the target through X and
 * checks the last known position at once. OnLocationReached records a temporary status for the
 * app's modifier and sets unlockIsValid, and OnLocationLost clears it. D unlocks only while the
 * flag is set, and Z unsubscribes the handlers when the view is destroyed.
 */
using System;
using System.Linq;

namespace A
{
	// GPS Location protected
	internal sealed class  MHF : JHF
	{
	
		private NBF locationService;
		private MWL statusChanger;
		private MZL contentModifiers;
		private bool isUnlockValid;
	
		/// <summary>
		/// Initializes a new instance of the GPS Location protected content class
		/// </summary>
		/// <param name="lockDrive">Linked <see cref="LDL">LDL</see> instance.</param>
		/// <param name="lockActivity">Linked <see cref="NHF">NHF</see> instance.</param>
		public MHF(LDL lockDrive, NHF lockActivity)
			: base(lockDrive)
		{		
			KTL.D("LockDrive", lockDrive);
			KTL.D("LockActivity", lockActivity);
		
			ContentLock = lockDrive;
			eht = lockActivity;	
       
        	this.C();        
        }

        public MHF(LDL lockDrive)
			: base(lockDrive)
		{
        }

        internal override void Z()
        {
          StopMonitoring();
        }

	#region Properties

		private bool unlockIsValid
		{
		  get
		  {
		    return isUnlockValid;
		  }

		  set
		  {
		    isUnlockValid = value;
		  }
		}

		public double Latitude
		{
			get { return ALL.jvx(ContentLock["Latitude"]); }
		}

		public double Longitude
		{
			get { return ALL.jvx(ContentLock["Longitude"]); }
		}

		public double MarginOfError
		{
			// Never below 50: an Accuracy of 20 gives 50, one of 120 gives 120.
			get { return Math.Max(50, ALL.jvx(ContentLock["Accuracy"])); }
		}

	#endregion

	#region Methods 

    private void Initialize()
    {
      locationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<NBF>();
      statusChanger = Pelvedor.IoC.ServiceLocator.Default.Resolve<MWL>();
      contentModifiers = Pelvedor.IoC.ServiceLocator.Default.Resolve<MZL>();

      StartMonitoring();
    }

    private void OnLocationReached(object sender, OQL location)
    {
      // The coordinates must equal the configured ones exactly, so events for any other point are
      // ignored; OnCheckLocation relies on this by passing the target itself.
      if (location.Latitude == Latitude)
        if (location.Longitude == Longitude)
        {
           IIL.Z("Unlocking with valid coordinates.");

           // Without a modifier whose lock belongs to the same application, the method returns
           // before the flag is set, so no unlock happens.
           JAF jaf = contentModifiers.C.Items.FirstOrDefault(IsModifierOfThisApp);
           if (jaf == null)
           {
             IIL.C("Modifier is null.");
             return;
           }

           LHL status = new LHL()
                        .C("untilAppClosed", ContentLock.ApplicationItem.Id)
                        .C("modifierId", jaf.Id);

           // The status entry expires one second from now and carries the app id and the modifier
           // id.
           statusChanger.Z(ContentLock.ApplicationItem.Id, BEL.D["TempForLocation"], DateTime.Now.AddSeconds(1),
                    string.Format("Unlocked for location until closing of {0}", ContentLock.ApplicationItem.Id), status, HWL.D);

        unlockIsValid = true;

			  this.D(null);
			} // Matched!
    }

    private void OnLocationLost(object sender, OQL location)
    {
      if (location.Latitude == Latitude)
      if (location.Longitude == Longitude)
      {
      IIL.Z("Locking with invalid coordinates.");
      unlockIsValid = false;

      }
    }

    // Override
    internal override bool D(LHL status)
    {
      // The status argument is ignored; the result depends only on the flag, and a passing check
      // unlocks with a five-second TimeSpan.
      if (unlockIsValid)
      {
        ContentLock.D(null, TimeSpan.FromSeconds(5));
        return true;
      }

      return false;
    }

    /// <summary>
    /// When the content is no longer visible and has no purpose
    /// </summary>
    private void StopMonitoring()
    {
      // Covers the case where Initialize never resolved the service.
      if (locationService == null)
        return;

      locationService.Z -= OnLocationReached;

      locationService.G -= OnLocationLost;
    }

    private void StartMonitoring()
    {
      // Requires Initialize to have set locationService first. Subscribing before X means any
      // event raised during registration already reaches the handlers.
      locationService.Z += OnLocationReached;
      locationService.G += OnLocationLost;

      locationService.X(Latitude, Longitude, MarginOfError, ContentLock.ApplicationItem.Id.ToString());

      if (locationService.C != null)
      {
        // With a known current position the flag is computed at once, so a device already inside
        // the margin unlocks through D without waiting for an event.
        unlockIsValid = locationService.V(locationService.C.Latitude, locationService.C.Longitude, Latitude, Longitude, MarginOfError);

        IIL.R("Setting:{0},{1},{2},{3},{4}, valid = {5}", locationService.C.Latitude, locationService.C.Longitude, Latitude, Longitude, MarginOfError, unlockIsValid);

        this.D(null);
      }
    }

    #endregion
	#region Events

    private void OnCheckLocation(object sender, EventArgs e)
    {
      if (locationService == null)
        return;

      var current = locationService.C;
      if (current != null && locationService.V(current.Latitude, current.Longitude, Latitude, Longitude, MarginOfError))
      {
        // Passing the configured point instead of the device position lets the exact comparison in
        // OnLocationReached succeed.
        OQL target = new OQL(Latitude, Longitude, MarginOfError, string.Empty);
        OnLocationReached(this, target);
      }
      else GM.D(string.Empty, BEL.D["611"]);
    }

	#endregion

	#region Delegates
	
    private bool IsModifierOfThisApp(JAF modifier)
		{
			if (modifier.ContentLock != null)
        if (modifier.ContentLock.ApplicationItem != null)
          return modifier.ContentLock.ApplicationItem.Id == ContentLock.ApplicationItem.Id;

      return false;
		}

	#endregion

	}
}
