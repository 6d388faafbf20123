using System;
using Pelvedor;
using Xunit;

namespace Tests.Registration
{
	// The program's id scan (TypeRepository.RegisterTypes, AppmachineID/PelvedorID, read through DataManager) reads only
	// those attributes and runs over the whole app. The widget scan (MitaDexManager.RegisterClasses) reads every
	// attribute of every class and the service scan every [ServiceRegistration]; both make Pelvedor.AdService's
	// [ServiceRegistration] first, whose constructor names its null check by a hidden string
	// (ServiceRegistrationAttribute.cs: VQG.Z(QRM.X(489841), ..)) that UXG.I cannot read: they stop there (tests/Start).
	[Collection("Device")]
	public class RegistrationTests
	{
		[Fact]
		public void TheIdScanFindsScreensAndAService()
		{
			// AdMob's id is on AdViewController and on AdProviderRegistrations, its subclass that the scan meets first.
			Assert.True(typeof(AdViewController).IsAssignableFrom(DataManager.FindSollevanType(new Guid("95B2FF87-0876-43F2-9888-26ECFB727483"))));
			Assert.Equal(typeof(Pelvedor.Widgets.DLController), DataManager.FindSollevanType(new Guid("cd373d3b-48ed-43aa-b8da-4fd97531e8e1")));
			Assert.Equal(typeof(AdService), DataManager.FindSollevanType(new Guid("f3b5d893-9734-4b96-960f-90cdf1f4951b")));
		}
	}
}
