using Xunit;

namespace Tests.Location
{
	// Job 90: an item under a location lock shows the lock's map and unlock button; away from the place, unlocking
	// tells the user so. The device's location is the host's "location" fix.
	public class LocationLockTests
	{
		static AppDefinition LockedApp()
		{
			var app = new AppDefinition();
			var lockItem = app.Add(AppDefinition.Menu, "Lock", "LockContent", "LockType=3", "Latitude=52.1", "Longitude=5.1", "Radius=100");
			app.Item(lockItem)["WidgetId"] = "B810A398-1C6D-4E02-A4B6-6A54BFD34EFD";
			app.Add(lockItem, "Secret", "Informatie", "text=<p>secret</p>");
			return app;
		}

		// Job 62: the lock's region is monitored (geofencing): a fix inside it, while the lock is shown, opens the content.
		[Fact]
		public void TheLockOpensWhenTheDeviceEntersItsRegion()
		{
			using var device = new Device(LockedApp());

			var output = device.Run("click Secret", "location 52.1,5.1", "tree");

			Assert.Contains("User did enter region", output);
			Tree.Shows(output, "DWWebView <about:blank> \"secret\"");
		}

		// Job 63: the device's location, known before the item is opened, is within the lock's radius: the item opens.
		[Fact]
		public void TheLockIsOpenWhereTheDeviceIs()
		{
			using var device = new Device(LockedApp());

			var output = device.Run("location 52.1004,5.1", "click Secret", "tree");

			Assert.Contains("AppItem: OPEN lock:Lock", output);
			Tree.Shows(output, "DWWebView <about:blank> \"secret\"");
		}

		// Job 90: a QR lock opened by a scan of its code stays open at the next start of the app.
		[Fact]
		public void AnUnlockIsKeptAtTheNextStart()
		{
			var app = new AppDefinition();
			var lockItem = app.Add(AppDefinition.Menu, "Lock", "LockContent", "LockType=5", "QRCodeValue=open sesame");
			app.Item(lockItem)["WidgetId"] = "B810A398-1C6D-4E02-A4B6-6A54BFD34EFD";
			app.Add(lockItem, "Secret", "Informatie", "text=<p>secret</p>");
			using var device = new Device(app);
			device.Run("click Secret", "scan open sesame", "show \"secret\"");

			var output = device.Run("click Secret", "show \"secret\"");

			Assert.Contains("AppItem: OPEN lock:Lock", output);
			Tree.Shows(output, "DWWebView <about:blank> \"secret\"");
		}

		// Job 90: a password lock asks for its password; the keyboard's Done in the field opens the content.
		[Fact]
		public void APasswordLockOpensOnDoneWithItsPassword()
		{
			var app = new AppDefinition();
			var lockItem = app.Add(AppDefinition.Menu, "Lock", "LockContent", "LockType=1", "Password=open sesame");
			app.Item(lockItem)["WidgetId"] = "B810A398-1C6D-4E02-A4B6-6A54BFD34EFD";
			app.Add(lockItem, "Secret", "Informatie", "text=<p>secret</p>");
			using var device = new Device(app);

			var output = device.Run("click Secret", "type EditText[0] \"open sesame\"", "enter EditText[0]", "tree");

			Tree.Shows(output, "DWWebView <about:blank> \"secret\"");
		}

		[Fact]
		public void ALocationLockShowsItsMapAndRefusesAwayFromThePlace()
		{
			using var device = new Device(LockedApp());

			var output = device.Run("click Secret", "tree", "click Unlock");

			Assert.Contains("MLMapView", output);
			Assert.Contains("DWButton \"Unlock\"", output);
			Assert.Contains("host: dialog \"\" \"You are not within the required range\" [OK]", output);
		}
	}
}
