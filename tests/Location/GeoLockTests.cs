using System;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;
using Xunit;

namespace Tests.Location
{
	// A LockContent item locked to a place (LockType 3) asks the registered user location service how far the
	// device is: it stays locked without a fix and outside the radius, and opens inside it.
	[Collection("Device")]
	public class GeoLockTests
	{
		[Fact]
		public void AGpsLockOpensOnlyWithinItsRadius()
		{
			ServiceLocator.Default.RegisterType(typeof(IUserLocationService), typeof(UserLocationService), null, RegistrationType.Singleton);
			var item = new ApplicationItem(Guid.NewGuid(), "Museum") { WidgetId = "B810A398-1C6D-4E02-A4B6-6A54BFD34EFD" };
			item["LockType"] = "3";
			item["Latitude"] = "52.36";
			item["Longitude"] = "4.8852";
			item["Radius"] = "100";
			var geoLock = new ContentLock(item).UserBoundLock;
			Assert.True(geoLock.IsLocked());

			var device = new GoogleApiClient.Builder(Android.App.Application.Context).AddApi(LocationServices.Api).Build();
			device.Connect();
			LocationServices.FusedLocationApi.SetMockMode(device, true);
			LocationServices.FusedLocationApi.SetMockLocation(device, new Android.Locations.Location("gps") { Latitude = 52.3605, Longitude = 4.8852 });
			Assert.False(geoLock.IsLocked());

			LocationServices.FusedLocationApi.SetMockLocation(device, new Android.Locations.Location("gps") { Latitude = 52.37, Longitude = 4.8852 });
			Assert.True(geoLock.IsLocked());
		}
	}
}
