using System;
using Android.App;
using Android.Content;
using Pelvedor;
using Xunit;

namespace Tests.Registration
{
	// The program's three scans over the whole app: the id scan (TypeRepository.RegisterTypes, AppmachineID/PelvedorID,
	// read through DataManager), and, when Main makes the runtime, the widget scan (MitaDexManager.RegisterClasses:
	// [Widget], [DataConnector]) and the service scan ([ServiceRegistration]).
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

		[Fact]
		public void TheStartRegistersScreensDataConnectorsAndServices()
		{
			ActivityThread.Launch(new Intent(Android.App.Application.Context, typeof(Main)));

			Assert.Equal(typeof(SlidingActivity), Widget.FindView("Menu", 15));
			Assert.Equal(typeof(RssDataConnector), Widget.FindDataconnector("RSS", 1));
			Assert.IsType<Pelvedor.Services.CalendarService>(Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.ICalendarService>());
		}

		// The type repository looks a type's properties up once and gives the same list again, instead of reflecting and
		// storing them anew on every call.
		[Fact]
		public void TheTypeRepositoryKeepsATypesPropertiesOnce()
		{
			var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;

			Assert.Same(DataManager.TypeFactory.GetPropertiesForType(typeof(ApplicationItem), flags), DataManager.TypeFactory.GetPropertiesForType(typeof(ApplicationItem), flags));
		}
	}
}
