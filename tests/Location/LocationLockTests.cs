using Xunit;

namespace Tests.Location
{
	// Job 90: an item under a location lock shows the lock's map and unlock button; away from the place, unlocking
	// tells the user so.
	public class LocationLockTests
	{
		[Fact]
		public void ALocationLockShowsItsMapAndRefusesAwayFromThePlace()
		{
			var app = new AppDefinition();
			var lockItem = app.Add(AppDefinition.Menu, "Lock", "LockContent", "LockType=3", "Latitude=52.1", "Longitude=5.1", "Radius=100");
			app.Item(lockItem)["WidgetId"] = "B810A398-1C6D-4E02-A4B6-6A54BFD34EFD";
			app.Add(lockItem, "Secret", "Informatie", "text=<p>secret</p>");
			using var device = new Device(app);

			var output = device.Run("click Secret", "tree", "click Unlock");

			Assert.Contains("MLMapView", output);
			Assert.Contains("DWButton \"Unlock\"", output);
			Assert.Contains("host: dialog \"\" \"You are not within the required range\" [OK]", output);
		}
	}
}
