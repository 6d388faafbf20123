using Xunit;

namespace Tests.Media
{
	// Screens of pictures, pages and tracks opened from the app's first menu, with the rows of their CMS lists.
	public class MediaScreenTests
	{
		// Job 27: the intro shows its pages in a pager, with the page indicator.
		[Fact]
		public void IntroShowsItsPagesInAPager()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Intro", "Intro"), "First page", "Second page");
			using var device = new Device(app);

			var output = device.Run("click Intro", "tree");

			Tree.Shows(output, "FrameLayout #mainFrame", "ViewPager #pager", "TextView #tvText \"First page\"", "TextView #tvText \"Second page\"",
				"CirclePageIndicator #indicator");
		}

		// Job 27: at the first launch the app's intro (the item of the intro's widget id) pops up with its slides, which its
		// CMS list of the intro type holds.
		[Fact]
		public void TheIntroPopsUpAtTheFirstLaunch()
		{
			var app = new AppDefinition();
			var intro = app.Add(AppDefinition.Menu, "Welcome", "Intro");
			app.Item(intro)["WidgetId"] = new System.Guid("153C2BC1-DFB6-44EB-BD6E-34E059E50242");
			app.SetListType(app.AddList(intro, "First page", "Second page"), "0815E5BA-E903-430E-9FAE-C1A8CBB24CD6");
			using var device = new Device(app);

			var output = device.Run("show First page");

			Tree.Shows(output, "ViewPager #pager", "TextView #tvText \"First page\"", "TextView #tvText \"Second page\"");
		}

		// Job 45: the gallery shows a cell for each photo in its grid.
		[Fact]
		public void GalleryShowsACellForEachPhoto()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Photos", "foto2"), "Name=One;ImageId=http://127.0.0.1:9/1.jpg", "Name=Two;ImageId=http://127.0.0.1:9/2.jpg");
			using var device = new Device(app);

			var output = device.Run("click Photos", "tree");

			Tree.Shows(output, "LinearLayout #fragment_grid_background", "GridView #photoGrid", "LinearLayout", "DWImageView #imgViewPhoto",
				"LinearLayout", "DWImageView #imgViewPhoto");
		}

		// Job 51: the music list (from the CMS) has a numbered row for each track.
		[Fact]
		public void MusicListHasANumberedRowForEachTrack()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Tracks", "Muziek", "Weergave=3", "datasource=1"),
				"Name=Song one;Url=http://127.0.0.1:9/one.mp3", "Name=Song two;Url=http://127.0.0.1:9/two.mp3");
			using var device = new Device(app);

			var output = device.Run("click Tracks", "tree");

			Tree.Shows(output, "ListView #listView", "TextView #View_DWTrackCell_TrackNumber \"1\"", "TextView #View_DWSingleImageTextCell_Title \"Song one\"",
				"TextView #View_DWTrackCell_TrackNumber \"2\"", "TextView #View_DWSingleImageTextCell_Title \"Song two\"");
		}

		// Job 49: a "VideoNew" item lists its video sources (its data sources), one row each.
		[Fact]
		public void TheVideoMenuListsItsSources()
		{
			var app = new AppDefinition();
			var videos = app.Add(AppDefinition.Menu, "Videos", "VideoNew");
			app.MakeDataSource(app.Add(videos, "Loose", "VideoLosseVideosDataSource"));
			app.MakeDataSource(app.Add(videos, "Channel", "VideoVimeoChannelDataSource"));
			using var device = new Device(app);

			var output = device.Run("click Videos", "tree");

			Tree.Shows(output, "ListView", "TextView #View_DWSingleImageTextCell_Title \"Loose\"", "TextView #View_DWSingleImageTextCell_Title \"Channel\"");
		}

		// Job 53: the radio shows its description and plays its stream (MP3) in the app's player, decoding it to its end,
		// instead of handing it on to another app.
		[Fact]
		public void TheRadioPlaysItsStream()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Radio", "Radio", "Beschrijving=<p>Live</p>", "uri=http://radio.example.org/stream.mp3");
			using var listener = new Listener(head => head.StartsWith("GET http://radio.example.org/stream.mp3 ") ? SilentMp3(2) : null);
			using var device = new Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			var output = device.Run("click Radio", "waitfor saw output EOS.", "tree");

			Assert.Contains("Track info: mime: audio/mpeg sampleRate: 32000 channels: 1", output);
			Assert.Contains("saw output EOS.", output);
			Assert.DoesNotContain("No app found to play the audio", output);
			Tree.Shows(output, "DWWebView <about:blank> \"Live\"", "RelativeLayout #cntRoot", "TextView #tvTrackTitle \"Radio\"");
		}

		// MPEG-1 Layer III frames of silence (32 kHz, 32 kbit/s, mono: 144 bytes, 36 ms each), as long as the seconds given.
		internal static byte[] SilentMp3(int seconds)
		{
			var data = new byte[144 * (seconds * 1000 / 36 + 1)];
			for (int frame = 0; frame < data.Length; frame += 144)
				new byte[] { 0xFF, 0xFB, 0x18, 0xC0 }.CopyTo(data, frame);
			return data;
		}

		// Job 60: the floor plan loads the image of its "map" property into its zoomable view.
		[Fact]
		public void TheFloorPlanLoadsItsImage()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Plan", "Floorplan", "map=http://floor.example.org/plan.png");
			using var listener = new Listener(head => head.StartsWith("GET http://floor.example.org/plan.png ") ? System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGNgYPj/HwADAgH/p+FUWgAAAABJRU5ErkJggg==") : null);
			using var device = new Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			var output = device.Run("click Plan", "tree");

			Assert.Single(listener.Requests, head => head.StartsWith("GET http://floor.example.org/plan.png "));
			Tree.Shows(output, "FrameLayout #pageContainerList", "DWImageView #photo_view_7f0800c9");
		}

		// Job 52: a tap on a track plays it in the music player, which shows the track; its next button goes on to the next.
		[Fact]
		public void TappedTrackPlaysInThePlayerAndNextGoesOn()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Tracks", "Muziek", "Weergave=3", "datasource=1"),
				"Name=Song one;Url=http://tracks.example.org/one.mp3", "Name=Song two;Url=http://tracks.example.org/two.mp3");
			using var listener = new Listener(head => SilentMp3(5));
			using var device = new Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			var output = device.Run("click Tracks", "click Song one", "tree", "click btnNext", "tree");

			Tree.Shows(output.Substring(0, output.LastIndexOf("clicked")), "RelativeLayout #cntRoot", "TextView #tvTrackCount \"1/2\"",
				"TextView #tvTrackTitle \"Song one\"", "SeekBar #skbScrubber", "ImageButton #btnPlayPause", "ImageButton #btnNext");
			Tree.Shows(output, "RelativeLayout #cntRoot", "TextView #tvTrackCount \"2/2\"", "TextView #tvTrackTitle \"Song two\"");
		}

		// Job 51: a music list sorted by title (SortField 3) runs from A to Z.
		[Fact]
		public void MusicListSortedByTitleRunsFromAToZ()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Tracks", "Muziek", "datasource=1", "SortField=3"),
				"Name=B song;Url=http://127.0.0.1:9/b.mp3", "Name=A song;Url=http://127.0.0.1:9/a.mp3");
			using var device = new Device(app);

			var output = device.Run("click Tracks", "show B song");

			Tree.Shows(output, "DWLabel \"A song\"", "DWLabel \"B song\"");
		}

		// Jobs 51, 52: a tap on a track of a "Muziek" 0 list (from the CMS) runs its script's app.playtracklist, which hands the
		// list's tracks to the music player from the tapped one.
		[Fact]
		public void TappedTrackOfTheMusicListPlaysInThePlayer()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Tracks", "Muziek", "datasource=1"),
				"Name=Song one;Url=http://tracks.example.org/one.mp3", "Name=Song two;Url=http://tracks.example.org/two.mp3");
			using var listener = new Listener(head => SilentMp3(5));
			using var device = new Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			var output = device.Run("click Tracks", "show Song two", "click Song two", "show #tvTrackTitle \"Song two\"");

			Tree.Shows(output, "RelativeLayout #cntRoot", "TextView #tvTrackTitle \"Song two\"", "ImageButton #btnNext");
		}

		// Job 52: a tapped track plays for its duration (read from the file), then the next one follows; one that cannot be
		// read (404) raises the player's error.
		[Fact]
		public void TrackPlaysToItsEndThenTheNextFollows()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Tracks", "Muziek", "Weergave=3", "datasource=1"),
				"Name=Song one;Url=http://tracks.example.org/one.mp3", "Name=Song two;Url=http://tracks.example.org/two.mp3");
			using var listener = new Listener(head => head.StartsWith("GET http://tracks.example.org/one.mp3 ") ? SilentMp3(5) : null);
			using var device = new Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			var output = device.Run("click Tracks", "click Song one", "show #tvDuration \"00:05\"", "waitfor Media Player Error");

			Assert.Contains("TextView #tvTrackTitle \"Song one\"", output);
			Assert.Contains("TextView #tvDuration \"00:05\"", output);
			Assert.Contains(listener.Requests, head => head.StartsWith("GET http://tracks.example.org/two.mp3 "));
			Assert.Contains("Media Player Error: Unknown", output);
		}

		// Job 52: a track over an hour long shows its length with the hours counted in the minutes (1:00:05 as 60:05).
		[Fact]
		public void ATrackOverAnHourShowsItsWholeLength()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Tracks", "Muziek", "Weergave=3", "datasource=1"), "Name=Long one;Url=http://tracks.example.org/long.mp3");
			using var listener = new Listener(head => SilentMp3(3605));
			using var device = new Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			var output = device.Run("click Tracks", "click Long one", "show #tvDuration \"60:05\"");

			Tree.Shows(output, "TextView #tvTrackTitle \"Long one\"", "TextView #tvDuration \"60:05\"");
		}

		// Job 52: the player's close button slides the player out; the button that shows it again is left.
		[Fact]
		public void ClosingThePlayerLeavesItsShowButton()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Tracks", "Muziek", "Weergave=3", "datasource=1"), "Name=Song one;Url=http://tracks.example.org/one.mp3");
			using var listener = new Listener(head => SilentMp3(5));
			using var device = new Device(app);
			device.Environment["http_proxy"] = listener.Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";

			var output = device.Run("click Tracks", "click Song one", "click btnClose", "show RelativeLayout (gone)");

			Tree.Shows(output, "ImageButton #btnShow", "RelativeLayout (gone)", "FrameLayout", "DWImageView #player_background", "RelativeLayout #cntRoot");
		}
	}
}
