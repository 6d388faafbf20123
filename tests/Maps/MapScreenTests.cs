using Xunit;

namespace Tests.Maps
{
	// Map screens from the app's start: the host prints each map's shown markers after it ("MapView [title]...").
	public class MapScreenTests
	{
		// Job 58: a data list in its map mode shows a marker for each row of its CMS list at the row's Lat/Lon.
		[Fact]
		public void TheDataListMapShowsAMarkerPerRow()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Places", "DataList", "IsListViewEnabled=true", "IsMapViewEnabled=true", "DefaultView=1"),
				"Name=Dam;Lat=52.37;Lon=4.89", "Name=Zuid;Lat=52.34;Lon=4.87");
			using var device = new Device(app);

			var output = device.Run("click Places", "tree");

			Tree.Shows(output, "MapView [Dam] [Zuid]", "ImageButton #btnToggleView");
		}

		// Job 59: a tap on a contact page's map opens the location on a map of its own, whose route button asks the
		// navigation app for the route to the address.
		[Fact]
		public void TheContactsMapOpensTheLocationWithItsRoute()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Office", "Contact", "Naam=Office", "Latitude=52.37", "Longitude=4.89", "adres=Dam 1, Amsterdam");
			using var device = new Device(app);

			var output = device.Run("click Office", "click MapView[0]", "tree", "click ImageButton[0]");

			Tree.Shows(output, "FrameLayout #map", "MapView [Dam 1, Amsterdam]", "TextView \"Dam 1, Amsterdam\"", "ImageButton");
			Assert.Contains("host: intent android.intent.action.VIEW google.navigation:q=Dam+1,+Amsterdam", output);
		}
	}
}
