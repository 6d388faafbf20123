using Xunit;

namespace Tests.Location
{
	// Job 61: the app ranges the beacons of its iBeacon list through the Bluetooth LE scanner: a beacon seen (the host's
	// "beacon" advertisement) runs the list's trigger for its range, and the list shows its proximity and distance.
	public class BeaconProximityTests
	{
		[Fact]
		public void ASeenBeaconRunsItsTriggerAndShowsItsDistance()
		{
			var app = new AppDefinition();
			var beacons = app.Add(AppDefinition.Menu, "Beacons", "IBeacon");
			app.Item(beacons)["WidgetId"] = "85EDF2F0-C061-4079-AE52-67C19DF2AF91";
			app.Data.Tables["ApplicationItems"].Columns.Add("Script");
			app.Item(beacons)["Script"] = "ibeacon.near => app.showmessage(\"Welcome\", \"Near the entrance\")";
			const string uuid = "f7826da6-4fa2-4e98-8024-bc5b71e0893e";
			app.AddList(beacons, "Name=Entrance;ProximityUuid=" + uuid + ";Major=1;Minor=2", "Name=Bar;ProximityUuid=" + uuid + ";Major=1;Minor=3");
			using var device = new Device(app);

			var output = device.Run("beacon " + uuid + " 1 2 -65", "click OK", "click Beacons", "tree");

			Assert.Contains("host: dialog \"Welcome\" \"Near the entrance\" [OK]", output);
			Tree.Shows(output, "DWLabel \"Entrance\"", "DWLabel \"near\"", "DWLabel \"2.01 m\"", "DWLabel \"Bar\"", "DWLabel \"- -\"");
		}
	}
}
