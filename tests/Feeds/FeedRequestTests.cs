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

		// Jobs 51, 52: a tap on a SoundCloud track runs the list's script (app.playtracklist), which hands the tracks, each
		// with its stream URL, to the music player.
		[Fact]
		public void TappedSoundCloudTrackPlaysInThePlayer()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Music", "Muziek", "datasource=2", "user=someartist");
			using var listener = new Listener(head => head.StartsWith("GET http://api.soundcloud.com/") ? System.Text.Encoding.UTF8.GetBytes("[{\"id\":1,\"title\":\"First track\",\"stream_url\":\"http://stream.example.org/1\"}]") :
				head.StartsWith("GET http://stream.example.org/1") ? Tests.Media.MediaScreenTests.SilentMp3(5) : null);
			using var device = new Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			var output = device.Run("click Music", "show First track", "click First track", "show #tvTrackTitle \"First track\"");

			Tree.Shows(output, "RelativeLayout #cntRoot", "TextView #tvTrackTitle \"First track\"");
		}

		// Job 34: an RSS item lists the stories of its feed (URL, fetched through the proxy), each row with its title (the
		// list cell's title view); a tap shows the story with its text, the next story beside it.
		[Fact]
		public void RssListShowsTheFeedsStoriesAndATapOpensOne()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Feed", "RSS", "URL=http://feeds.example.com/rss.xml");
			using var listener = new Listener(head => head.StartsWith("GET http://feeds.example.com/rss.xml ") ? "<rss version=\"2.0\"><channel><title>T</title>" +
				"<item><title>First story</title><description>Body of the first</description></item>" +
				"<item><title>Second story</title><description>Body of the second</description></item></channel></rss>" : null);
			using var device = new Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			var output = device.Run("click Feed", "show First story", "tree", "click First story", "tree");

			Tree.Shows(output.Substring(0, output.LastIndexOf("tapped")), "ListView #listview", "TextView #View_DWSingleImageTextCell_Title \"First story\"",
				"TextView #View_DWSingleImageTextCell_Title \"Second story\"");
			Tree.Shows(output, "TextView #tvTitle \"First story\"", "DWWebView #wvContent <about:blank> \"Body of the first\"", "TextView #tvTitle \"Second story\"");
		}

		// Job 39: a Twitter item with a user shows that user's timeline (statuses/user_timeline, https: the listener answers
		// inside the tunnel) under a header with the account's name and counts; a tap on a tweet shows it.
		[Fact]
		public void TwitterTimelineShowsTheUsersTweetsAndATapOpensOne()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Tweets", "Twitter", "user=someone");
			using var listener = new Listener(head => head.StartsWith("GET https://api.twitter.com/1.1/statuses/user_timeline.json?screen_name=someone&") ?
				"[{\"id\":1,\"text\":\"Hello from the timeline\",\"user\":{\"name\":\"Some One\",\"screen_name\":\"someone\",\"statuses_count\":9}}]" : null) { Intercept = true };
			using var device = new Device(app);
			device.Environment["https_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";
			device.Environment["SSL_CERT_FILE"] = Listener.Authority;

			var output = device.Run("click Tweets", "show Hello from the timeline", "tree", "click Hello from the timeline", "tree");

			Tree.Shows(output.Substring(0, output.LastIndexOf("tapped")), "LinearLayout #LinMaster", "ListView", "TextView #TextViewScreenName \"Some One\"",
				"TextView #TextViewUserName \"@someone\"", "TextView #TextViewTweetCount \"9\"", "TextView #View_DWSingleImageTextCell_Title \"Hello from the timeline\"");
			Tree.Shows(output, "LinearLayout #linTopArea", "TextView #tvUsername \"@someone\"", "TextView #tvContent \"Hello from the timeline\"");
		}

		// Job 40: with UseUsersAsFilter the users' timelines (source 3) are merged and only the tweets with one of the item's
		// hashtags are listed.
		[Fact]
		public void TwitterUsersAsFilterListOnlyTheirTweetsWithTheHashtag()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Tweets", "Twitter", "user=alice,bob", "UseUsersAsFilter=true", "hash=dotnet");
			using var listener = new Listener(head => !head.StartsWith("GET https://api.twitter.com/1.1/statuses/user_timeline.json?screen_name=") ? null :
				head.Contains("screen_name=alice&") ? "[{\"id\":1,\"text\":\"Plain words\"},{\"id\":2,\"text\":\"Alice loves #dotnet today\"}]" : "[{\"id\":3,\"text\":\"Bob on #dotnet too\"}]")
				{ Intercept = true };
			using var device = new Device(app);
			device.Environment["https_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";
			device.Environment["SSL_CERT_FILE"] = Listener.Authority;

			var output = device.Run("click Tweets", "show Alice loves #dotnet today", "show Bob on #dotnet too", "tree");

			Assert.Contains("TextView #View_DWSingleImageTextCell_Title \"Alice loves #dotnet today\"", output);
			Assert.Contains("TextView #View_DWSingleImageTextCell_Title \"Bob on #dotnet too\"", output);
			Assert.DoesNotContain("Plain words", output);
		}

		// Job 40: an item with hashtags and no user searches (source 2) for the tweets with any of them, each encoded once
		// and joined with OR, and lists what it finds.
		[Fact]
		public void TwitterSearchAsksForAnyOfTheTermsAndListsTheTweets()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Tweets", "Twitter", "hash=dotnet,csharp");
			using var listener = new Listener(head => head.StartsWith("GET https://api.twitter.com/1.1/search/tweets.json?q=%23dotnet%20OR%20%23csharp&count=40 ") ?
				"{\"statuses\":[{\"id\":1,\"text\":\"Found by the search #dotnet\"}]}" : null) { Intercept = true };
			using var device = new Device(app);
			device.Environment["https_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";
			device.Environment["SSL_CERT_FILE"] = Listener.Authority;

			var output = device.Run("click Tweets", "show Found by the search #dotnet");

			Assert.Contains("TextView #View_DWSingleImageTextCell_Title \"Found by the search #dotnet\"", output);
		}

		// Jobs 37, 38: a Facebook item shows its page's wall (with the app token that the Application item's FacebookAppId and
		// FacebookAppSecret get) under a header with the page's name; "Comments" on a post opens the post above its comments.
		[Fact]
		public void FacebookWallListsThePostsAndAPostsCommentsOpenUnderIt()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "FacebookAppId", "123");
			app.Set(AppDefinition.ApplicationItem, "FacebookAppSecret", "456");
			app.Add(AppDefinition.Menu, "Wall", "Facebook", "account=somepage");
			var graph = "GET https://graph.facebook.com/v2.9/";
			using var listener = new Listener(head =>
				head.StartsWith(graph + "oauth/access_token?client_id=123&client_secret=456&") ? "{\"access_token\":\"tok\"}" :
				head.StartsWith(graph + "somepage?") ? "{\"id\":\"99\",\"name\":\"Some Page\",\"fan_count\":12}" :
				head.StartsWith(graph + "somepage/posts?") && head.Contains("access_token=tok") ? "{\"data\":[{\"id\":\"99_1\",\"message\":\"First post\"},{\"id\":\"99_2\",\"message\":\"Second post\"}]}" :
				head.StartsWith(graph + "99_1/comments?") ? "{\"data\":[{\"id\":\"c1\",\"message\":\"Nice post!\",\"from\":{\"id\":\"5\",\"name\":\"Fan One\"}}]}" : null) { Intercept = true };
			using var device = new Device(app);
			device.Environment["https_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";
			device.Environment["SSL_CERT_FILE"] = Listener.Authority;

			var output = device.Run("click Wall", "show Second post", "tree", "click Comments", "show Nice post!", "tree");

			var wall = output.Substring(0, output.LastIndexOf("clicked"));
			Tree.Shows(wall, "ListView", "TextView #lblTitle \"Some Page\"", "TextView #textViewAdditionalInformation_7f080026 \"12 people like this\"",
				"TextView #Title \"First post\"", "TextView #Title \"Second post\"");
			Tree.Shows(output, "LinearLayout #comment_item", "ListView", "TextView #Title \"First post\"", "TextView #textViewAdditionalInformation_7f080026 \"Fan One\"",
				"TextView #View_DWSingleImageTextCell_Title \"Nice post!\"");
		}

		// Job 41: a Google+ item lists the account's public activities (its web services built from the definitions) under a
		// header with the account's name from its profile.
		[Fact]
		public void GooglePlusListsTheAccountsActivitiesUnderItsName()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Plus", "GooglePlus", "account=12345");
			using var listener = new Listener(head =>
				head.StartsWith("GET https://www.googleapis.com/plus/v1/people/12345/activities/public ") ? "{\"items\":[{\"id\":\"a1\",\"title\":\"First activity\"},{\"id\":\"a2\",\"title\":\"Second activity\"}]}" :
				head.StartsWith("GET https://www.googleapis.com/plus/v1/people/12345 ") ? "{\"displayName\":\"Plus Person\"}" : null) { Intercept = true };
			using var device = new Device(app);
			device.Environment["https_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";
			device.Environment["SSL_CERT_FILE"] = Listener.Authority;

			var output = device.Run("click Plus", "show Second activity", "tree");

			Tree.Shows(output, "AdvancedGridView #CellListView", "FixedWidthFrameLayout", "DWLabel \"Plus Person\"", "DWLabel \"First activity\"", "DWLabel \"Second activity\"");
		}

		// Job 54: the artist's albums, asked for at the fixed address over https (answered inside the tunnel), are listed.
		[Fact]
		public void SpotifyListsTheArtistsAlbums()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Albums", "Spotify", "ArtistId=0OdUWJ0sBjDrqHygGUXeCF");
			using var listener = new Listener(head => head.StartsWith("GET https://api.spotify.com/v1/artists/0OdUWJ0sBjDrqHygGUXeCF/albums ")
				? "{\"items\":[{\"id\":\"al1\",\"name\":\"First album\"},{\"id\":\"al2\",\"name\":\"Second album\"}]}" : null) { Intercept = true };
			using var device = new Device(app);
			device.Environment["https_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";
			device.Environment["SSL_CERT_FILE"] = Listener.Authority;

			var output = device.Run("click Albums", "show Second album", "tree");

			Assert.Contains(listener.Requests, head => head.Contains("Host: api.spotify.com"));
			Tree.Shows(output, "AdvancedGridView #CellListView", "DWLabel \"First album\"", "DWLabel \"Second album\"");
		}

		// Job 54: a tap on an album lists that album's tracks (the tapped row's AlbumId in the track service's address);
		// a tap on a track plays its preview (the list's script, app.playmusic) in the music player.
		[Fact]
		public void SpotifyAlbumTapListsItsTracks()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Albums", "Spotify", "ArtistId=0OdUWJ0sBjDrqHygGUXeCF");
			using var listener = new Listener(head =>
				head.StartsWith("GET https://api.spotify.com/v1/artists/0OdUWJ0sBjDrqHygGUXeCF/albums ") ? System.Text.Encoding.UTF8.GetBytes("{\"items\":[{\"id\":\"al1\",\"name\":\"First album\"},{\"id\":\"al2\",\"name\":\"Second album\"}]}") :
				head.StartsWith("GET https://api.spotify.com/v1/albums/al2/tracks ") ? System.Text.Encoding.UTF8.GetBytes("{\"items\":[{\"name\":\"Opening track\",\"track_number\":1,\"disc_number\":1,\"preview_url\":\"https://p.scdn.co/mp3-preview/t1\"}]}") :
				head.StartsWith("GET https://p.scdn.co/mp3-preview/t1 ") ? Tests.Media.MediaScreenTests.SilentMp3(5) : null) { Intercept = true };
			using var device = new Device(app);
			device.Environment["https_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";
			device.Environment["SSL_CERT_FILE"] = Listener.Authority;

			var output = device.Run("click Albums", "show Second album", "click Second album", "show Opening track", "click Opening track",
				"show #tvDuration \"00:05\"");

			Assert.Contains(listener.Requests, head => head.StartsWith("GET https://api.spotify.com/v1/albums/al2/tracks "));
			Assert.Contains(listener.Requests, head => head.StartsWith("GET https://p.scdn.co/mp3-preview/t1 "));
			Tree.Shows(output, "RelativeLayout #cntRoot", "TextView #tvTrackTitle \"Opening track\"", "TextView #tvDuration \"00:05\"");
		}

		// Job 41: a tap on a Google+ activity lists its comments, asked for with the tapped activity's id, each with its writer and text,
		// under a header with the tapped activity's title.
		[Fact]
		public void GooglePlusActivityTapListsItsComments()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Plus", "GooglePlus", "account=12345");
			using var listener = new Listener(head =>
				head.StartsWith("GET https://www.googleapis.com/plus/v1/people/12345/activities/public ") ? "{\"items\":[{\"id\":\"a1\",\"title\":\"First activity\"},{\"id\":\"a2\",\"title\":\"Second activity\"}]}" :
				head.StartsWith("GET https://www.googleapis.com/plus/v1/people/12345 ") ? "{\"displayName\":\"Plus Person\"}" :
				head.StartsWith("GET https://www.googleapis.com/plus/v1/activities/a2/comments ") ? "{\"items\":[{\"actor\":{\"displayName\":\"Commenter\"},\"object\":{\"content\":\"Nice one\"}}]}" : null) { Intercept = true };
			using var device = new Device(app);
			device.Environment["https_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";
			device.Environment["SSL_CERT_FILE"] = Listener.Authority;

			var output = device.Run("click Plus", "show Second activity", "click Second activity", "show Nice one");

			Assert.Contains(listener.Requests, head => head.StartsWith("GET https://www.googleapis.com/plus/v1/activities/a2/comments "));
			Tree.Shows(output, "AdvancedGridView #CellListView", "DWLabel \"Second activity\"", "DWLabel \"Commenter\"", "DWLabel \"Nice one\"", "TextView #16908292 \"There are no comments\" (gone)");
		}
	}
}
