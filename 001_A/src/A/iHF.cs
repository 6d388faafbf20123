/*
 * Pin-code protection that unlocks the shared lock when the lock accepts a pin. Each pin is
 * wrapped in an LHL status under "untilAppClosed". D asks ContentLock.D.Z whether the status
 * passes and, if so, hands it to ContentLock.D and reports true.
 */
namespace A
{
	// Pin Code protected
	internal sealed class  IHF : JHF
	{
		/// <summary>
		/// Initializes a new instance of the Pin Code protected content class
		/// </summary>
		/// <param name="lockDrive">Linked <see cref="LDL">LDL</see> instance.</param>
		/// <param name="lockActivity">Linked <see cref="NHF">NHF</see> instance.</param>
		public IHF(LDL lockDrive, NHF lockActivity)
			: base(lockDrive)
		{		
			KTL.D("LockDrive", lockDrive);
			KTL.D("LockActivity", lockActivity);
		
			ContentLock = lockDrive;
			eht = lockActivity;			

        this.C();        
      }

        public IHF(LDL lockDrive)
			: base(lockDrive)
		{
			}

		#region Methods
		internal override void C()
		{
		}
		internal override void Z()
		{
		}

		private void UnlockWithPin(string pin)
		{
			LHL status = new LHL().C("untilAppClosed", pin);

			// D is reached only when ContentLock.D.G also accepts the status, so D's own check
			// runs second.
			if (ContentLock.D.G(status))
        this.D(status);
		}

		private void TryPin(string pin)
		{
			LHL status = new LHL().C("untilAppClosed", pin);

			// A rejected pin leaves the lock as it is and shows an alert built from BEL.D texts
			// 612, 613 and 505.
			if (!this.D(status))
			{
			  var dialogs = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IUIService>();
			  dialogs.ShowAlertMessage(BEL.D["612"], BEL.D["613"], new string[] { BEL.D["505"] }, null, false);
			}
		}

    private void OnBackKeyPressed()
		{
		}

	  internal override bool D(LHL status)
		{
			KTL.D("status", status);
			
			if (ContentLock.D.Z(status))
			{
				ContentLock.D(status);
				
				return true;
			}

			return false;
		}

    #endregion
	}
}
