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

		// Job 52: a tap on a track plays it in the music player, which shows the track; its next button goes on to the next.
		[Fact]
		public void TappedTrackPlaysInThePlayerAndNextGoesOn()
		{
			var app = new AppDefinition();
			app.AddList(app.Add(AppDefinition.Menu, "Tracks", "Muziek", "Weergave=3", "datasource=1"),
				"Name=Song one;Url=http://127.0.0.1:9/one.mp3", "Name=Song two;Url=http://127.0.0.1:9/two.mp3");
			using var device = new Device(app);

			var output = device.Run("click Tracks", "click Song one", "tree", "click btnNext", "tree");

			Tree.Shows(output.Substring(0, output.LastIndexOf("clicked")), "RelativeLayout #cntRoot", "TextView #tvTrackCount \"1/2\"",
				"TextView #tvTrackTitle \"Song one\"", "SeekBar #skbScrubber", "ImageButton #btnPlayPause", "ImageButton #btnNext");
			Tree.Shows(output, "RelativeLayout #cntRoot", "TextView #tvTrackCount \"2/2\"", "TextView #tvTrackTitle \"Song two\"");
		}
	}
}
