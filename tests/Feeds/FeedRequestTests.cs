using System.Linq;
using Xunit;

namespace Tests.Feeds
{
	// Feeds from outside services, their web services built from the definitions in the app's assets: the request goes
	// to the address the code gives, seen at the test's listener set as the host's proxy.
	public class FeedRequestTests
	{
		[Fact]
		public void SoundCloudTracksAreRequestedWithTheUsersPage()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Music", "Muziek", "datasource=2", "user=http://soundcloud.com/someartist");
			using var listener = new Listener(head => head.StartsWith("GET http://api.soundcloud.com/") ? "[{\"id\":1,\"title\":\"First track\"}]" : null);
			using var device = new Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			device.Run("click Music");

			Assert.Contains(listener.Requests, head => head.StartsWith("GET http://api.soundcloud.com/resolve.json?url=http%3a%2f%2fsoundcloud.com%2fsomeartist%2ftracks&client_id="));
		}

		// The activities and the profile of the account are both asked for (https: their CONNECT lines).
		[Fact]
		public void GooglePlusAsksForTheAccountsActivitiesAndProfile()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Plus", "GooglePlus", "account=12345");
			using var listener = new Listener();
			using var device = new Device(app);
			device.Environment["https_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			device.Run("click Plus");

			Assert.Equal(2, listener.Requests.Count(head => head.StartsWith("CONNECT www.googleapis.com:443 ")));
		}

		// Job 54: the artist's albums, asked for at the fixed address over https (answered inside the tunnel), are listed.
		[Fact]
		public void SpotifyListsTheArtistsAlbums()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Albums", "Spotify", "ArtistId=0OdUWJ0sBjDrqHygGUXeCF");
			using var listener = new Listener(head => head.StartsWith("GET /v1/artists/0OdUWJ0sBjDrqHygGUXeCF/albums ")
				? "{\"items\":[{\"id\":\"al1\",\"name\":\"First album\"},{\"id\":\"al2\",\"name\":\"Second album\"}]}" : null);
			using var device = new Device(app);
			listener.Intercept(device);

			var output = device.Run("click Albums", "waitfor [Web] Async [", "tree");

			Assert.Contains(listener.Requests, head => head.Contains("Host: api.spotify.com"));
			Tree.Shows(output, "AdvancedGridView #CellListView", "DWLabel \"First album\"", "DWLabel \"Second album\"");
		}
	}
}
