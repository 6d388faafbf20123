using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Web
{
	// Job 30: a custom HTML/JS item downloads its app (a zip, from the documents address of the web service's host),
	// unpacks it and shows its start page in the screen's web view, served by the app's local web server.
	public class CustomJSTests
	{
		// The page's App.Audio.playTrack (its request app/audio/playTrack to that server, sent here as the page's script sends
		// it, on the port that the item's id gives, once the server takes it) plays the track in the app's player, which
		// offers Buy for the track's purchase url.
		[Fact]
		public void ACustomJSItemShowsItsAppsStartPage()
		{
			var zip = new MemoryStream();
			using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
			using (var page = new StreamWriter(archive.CreateEntry("index.html").Open(), Encoding.UTF8))
				page.Write("<html><body><h1>Hello from the custom app</h1></body></html>");
			using var listener = new Listener(head => head.StartsWith("GET /documents/?id=5d1b4c1e-0000-4000-8000-000000000001 ") ? zip.ToArray()
				: head.StartsWith("GET /track.mp3 ") ? Tests.Media.MediaScreenTests.SilentMp3(5) : null);
			var app = new AppDefinition();
			var item = app.Add(AppDefinition.Menu, "Custom", "CustomJS", "src=5d1b4c1e-0000-4000-8000-000000000001");
			using var device = new Device(app, "url=" + listener.Address + "/mobilewebservice.asmx");
			var play = "http://localhost:" + (30001 + item.ToByteArray().Sum(b => b) % 5000) + "/app/audio/playTrack?name=Song&artist=Band&artwork=" + System.Uri.EscapeDataString(listener.Address + "/cover.png")
				+ "&purchaseUrl=" + System.Uri.EscapeDataString(listener.Address + "/buy") + "&url=" + System.Uri.EscapeDataString(listener.Address + "/track.mp3");
			var script = Task.Run(async () =>
			{
				using var http = new HttpClient();
				for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 60000; await Task.Delay(200))
					try { if ((await http.GetAsync(play)).IsSuccessStatusCode) return true; } catch (HttpRequestException) { }
				return false;
			});

			var output = device.Run("click Custom", "show Hello from the custom app", "show #tvDuration \"00:05\"");

			Assert.Matches("WebView #WebViewRoot <http://localhost:\\d+/> \"Hello from the custom app\"", output);
			Assert.True(script.Result);
			Tree.Shows(output, "TextView #tvDuration \"00:05\"");
			Assert.Matches("(?m)DWButton #btnBuy \"Buy\"$", output);
		}

		// The page's theme style sheet (pelvedor/theme.css, from the app's theme) gives a translucent colour its alpha from 0 to 1,
		// as CSS reads it: the background #80FF0000 as rgba(255,0,0,0.502).
		[Fact]
		public void APageThemeGivesATranslucentColourItsCssAlpha()
		{
			var zip = new MemoryStream();
			using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
			using (var page = new StreamWriter(archive.CreateEntry("index.html").Open(), Encoding.UTF8))
				page.Write("<html><body><h1>Hello from the custom app</h1></body></html>");
			using var listener = new Listener(head => head.StartsWith("GET /documents/?id=5d1b4c1e-0000-4000-8000-000000000001 ") ? zip.ToArray() : null);
			var app = new AppDefinition();
			app.Data.Tables["ApplicationItems"].Columns.Add("Theme");
			app.Item(AppDefinition.ApplicationItem)["Theme"] = "<Theme><Color Name=\"BackgroundColor\" Value=\"#80FF0000\" /></Theme>";
			var item = app.Add(AppDefinition.Menu, "Custom", "CustomJS", "src=5d1b4c1e-0000-4000-8000-000000000001");
			using var device = new Device(app, "url=" + listener.Address + "/mobilewebservice.asmx");
			var css = string.Empty;
			device.Log = () => css;
			var theme = Task.Run(async () =>
			{
				using var http = new HttpClient();
				for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 60000; await Task.Delay(200))
					try { css = await http.GetStringAsync("http://localhost:" + (30001 + item.ToByteArray().Sum(b => b) % 5000) + "/pelvedor/theme.css"); return; } catch (HttpRequestException) { }
			});

			device.Run("click Custom", "show Hello from the custom app", "waitfor background-color:");

			Assert.Contains("background-color: rgba(255,0,0,0.502);", css);
		}

		// A track whose name holds a double quote (12" Mix, sent by the page's playTrack) shows that name in the player.
		[Fact]
		public void APageTrackNamedWithAQuoteShowsItsNameInThePlayer()
		{
			var zip = new MemoryStream();
			using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
			using (var page = new StreamWriter(archive.CreateEntry("index.html").Open(), Encoding.UTF8))
				page.Write("<html><body><h1>Hello from the custom app</h1></body></html>");
			using var listener = new Listener(head => head.StartsWith("GET /documents/?id=5d1b4c1e-0000-4000-8000-000000000001 ") ? zip.ToArray()
				: head.StartsWith("GET /track.mp3 ") ? Tests.Media.MediaScreenTests.SilentMp3(5) : null);
			var app = new AppDefinition();
			var item = app.Add(AppDefinition.Menu, "Custom", "CustomJS", "src=5d1b4c1e-0000-4000-8000-000000000001");
			using var device = new Device(app, "url=" + listener.Address + "/mobilewebservice.asmx");
			var play = "http://localhost:" + (30001 + item.ToByteArray().Sum(b => b) % 5000) + "/app/audio/playTrack?name=" + System.Uri.EscapeDataString("12\" Mix")
				+ "&url=" + System.Uri.EscapeDataString(listener.Address + "/track.mp3");
			var script = Task.Run(async () =>
			{
				using var http = new HttpClient();
				for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 60000; await Task.Delay(200))
					try { if ((await http.GetAsync(play)).IsSuccessStatusCode) return true; } catch (HttpRequestException) { }
				return false;
			});

			var output = device.Run("click Custom", "show Hello from the custom app", "show #tvDuration \"00:05\"");

			Assert.True(script.Result);
			Tree.Shows(output, "TextView #tvTrackTitle \"12\" Mix\"");
		}
	}
}
