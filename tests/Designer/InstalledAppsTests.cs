using Xunit;

namespace Tests.Designer
{
	// The previewer: a runtime whose settings have no drawing number opens the list of installed apps.
	public class InstalledAppsTests
	{
		// Job 1: the installed app is a row of the list with its name and drawing number, under the header with the start button.
		[Fact]
		public void ThePreviewerListsTheInstalledApps()
		{
			using var device = new Device(new AppDefinition(), "drawing=");

			var output = device.Run("tree");

			Assert.Contains("host: activities: InstalledAppsActivity", output);
			Assert.Contains("Button #btnStartApp", output);
			Assert.Contains("TextView #View_DWSingleImageTextCell_Title \"Demo\"", output);
			Assert.Contains("TextView #tvTitle2 \"1234AB\"", output);
		}

		// A tap on the row starts the app behind the loading screen; back from its first screen closes the app and
		// returns to the list.
		[Fact]
		public void BackOutOfAnAppReturnsToTheList()
		{
			using var device = new Device(new AppDefinition(), "drawing=");

			var output = device.Run("click Demo", "back");

			Assert.Contains("host: activities: WidgetFragmentActivity\n", output.Replace("\r", ""));
			Assert.EndsWith("host: activities: InstalledAppsActivity", output.TrimEnd());
		}

		// Job 6: a build for another environment than production shows a tab per environment; a tap on one switches
		// the runtime to it and the list shows that environment's installed apps (none in production here), under the
		// tabs, which lead back.
		[Fact]
		public void ATabSwitchesTheEnvironment()
		{
			using var device = new Device(new AppDefinition(), "drawing=", "url=http://mobile.accept.localhost:9/mobilewebservice.asmx");

			var output = device.Run("tree", "click Production", "tree", "click Accept", "tree");

			Assert.Contains("Switch env Production -> Accept", output);
			var before = output.Substring(0, output.IndexOf("Switch env Accept -> Production"));
			var after = output.Substring(before.Length, output.IndexOf("Switch env Production -> Accept") - before.Length);
			Assert.Contains("TextView #tvEnvironment \"Installed apps: ACCEPT\"", before);
			Assert.Contains("\"Demo\"", before);
			Assert.Contains("Live omgeving", after);
			Assert.DoesNotContain("\"Demo\"", after);
			Assert.Contains("TextView #View_DWSingleImageTextCell_Title \"Demo\"", output.Substring(before.Length + after.Length));
		}

		// Jobs 1 and 4 on a fresh device, where no app is installed yet: the list's header with the start button stays, and
		// the number typed there fetches the app from the server and starts it.
		[Fact]
		public void AFreshPreviewerStartsAnAppByItsNumber()
		{
			using var server = new ServerHost(new AppDefinition());
			using var device = server.Device(null, "drawing=");

			var output = device.Run("click btnStartApp", "type EditText[0] 1234ab", "click Start", "show News", "tree");

			Assert.Contains("host: activities: InstalledAppsActivity > DrawingNumberActivity", output);
			Assert.Contains("TextView #View_DWSingleImageTextCell_Title \"News\"", output);
		}

		// Job 4: the start button opens the drawing-number screen; the number typed into its field (a hint, no text)
		// starts that app behind the loading screen, which gives way to the app's first screen.
		[Fact]
		public void ADrawingNumberStartsItsApp()
		{
			using var device = new Device(new AppDefinition(), "drawing=");

			var output = device.Run("click btnStartApp", "type EditText[0] 1234ab", "click Start", "tree");

			Assert.Contains("host: activities: InstalledAppsActivity > DrawingNumberActivity", output);
			Assert.Contains("host: activities: WidgetFragmentActivity", output);
			Assert.Contains("TextView #View_DWSingleImageTextCell_Title \"News\"", output);
		}

		// Jobs 4 and 5: a drawing number that the server does not know leaves the loading screen with a dialog, whose OK
		// goes back to the list.
		[Fact]
		public void AnUnknownDrawingNumberSaysSo()
		{
			using var server = new ServerHost(new AppDefinition());
			using var device = server.Device(new AppDefinition(), "drawing=");

			var output = device.Run("click btnStartApp", "type EditText[0] \" 9999zz \"", "click Start", "waitfor host: dialog \"Something went wrong\"", "click OK", "tree");

			Assert.Contains("host: dialog \"Something went wrong\"", output);
			Assert.EndsWith("host: activities: InstalledAppsActivity", output.Substring(0, output.LastIndexOf("\nFrameLayout\n")).TrimEnd());
		}

		// Job 2: the login button opens the designer's sign-in; his e-mail and password (designers.xml on the server) open
		// the list of his apps, the installed one and one the device does not have yet.
		[Fact]
		public void TheDesignerSignsInAndSeesHisApps()
		{
			using var server = new ServerHost(new AppDefinition());
			DesignerTests.AddAppAndDesigner(server, System.Guid.NewGuid());
			using var device = server.Device(new AppDefinition(), "drawing=");

			var output = device.Run(SignIn);

			Assert.Contains("host: activities: InstalledAppsActivity > KnownApplicationsListActivity", output);
			Tree.Shows(output, "TextView \"Own\"", "ListView #dataView", "TextView #View_DWSingleImageTextCell_Title \"Demo\"", "TextView #tvTitle2 \"1234AB\"",
				"TextView #View_DWSingleImageTextCell_Title \"Second\"", "TextView #tvTitle2 \"5678CD\"");
		}

		// Job 2: the designer's sign-in through Facebook opens the provider's page (the system.oauth setting: the app builder's
		// server); its user agreeing (logins.xml), the page leads to the address with his designer id (designers.xml, by
		// e-mail), and the list of his apps opens. Job 9 then, his session the only one: the device, which keeps no e-mail
		// for him and sends no connect, says it is connected, and his live-view command starts the app there.
		[Fact]
		public void TheDesignersFacebookSignInOpensTheListOfHisApps()
		{
			using var server = new ServerHost(new AppDefinition());
			DesignerTests.AddAppAndDesigner(server, System.Guid.NewGuid());
			server.AddLogin("facebook", "dora@example.org", "Dora");
			using var device = server.Device(new AppDefinition(), "drawing=", "system.oauth=" + server.Base + "/account/externallogin?provider={0}&ismobile=true");

			var output = device.Run("click btnLogin", "click btnLoginFacebook", "show automagically", "show 5678CD", "tree");

			Assert.Contains("designer signed in with facebook: dora@example.org", server.Log);
			Assert.Contains("host: activities: InstalledAppsActivity > KnownApplicationsListActivity", output);
			Tree.Shows(output, "TextView #View_DWSingleImageTextCell_Title \"Demo\"", "TextView #View_DWSingleImageTextCell_Title \"Second\"", "TextView #tvTitle2 \"5678CD\"");
			Assert.Contains("host: toast \"Your app is now automagically connected to your browser.\"", output);

			device.Log = () => server.Log;
			var seen = server.Log.Length;
			var designer = System.Threading.Tasks.Task.Run(() =>
			{
				for (var clock = System.Diagnostics.Stopwatch.StartNew(); server.Log.IndexOf("liveViewHub started", seen) < 0 && clock.ElapsedMilliseconds < 90000; System.Threading.Thread.Sleep(100)) { }
				using var client = new System.Net.Http.HttpClient();
				client.PostAsync(server.Base + "/liveview/command?user=dora@example.org", new System.Net.Http.StringContent("{\"method\":\"StartApplication\",\"timestamp\":1,\"params\":[{\"drawingNumber\":\"1234AB\"}]}")).Result.EnsureSuccessStatusCode();
			});
			output = device.Run("click btnLogin", "click btnLoginFacebook", "waitfor liveview: command StartApplication", "show \"News\"", "tree");

			designer.Wait();
			Assert.Contains("liveview: command StartApplication to 1 devices", server.Log);
			Tree.Shows(output, "TextView #View_DWSingleImageTextCell_Title \"News\"");
		}

		static readonly string[] SignIn = { "click btnLogin", "type txtUsername dora@example.org", "type txtPassword design1", "click btnLogin", "tree" };

		// Jobs 3 and 5: a tap on an app of the designer's list that the device does not have fetches it from the server and
		// starts it behind the loading screen, which closes itself when the app launches: the app's first screen is left.
		[Fact]
		public void AnAppOfTheDesignersListLoadsAndStarts()
		{
			using var server = new ServerHost(new AppDefinition());
			DesignerTests.AddAppAndDesigner(server, System.Guid.NewGuid());
			using var device = server.Device(new AppDefinition(), "drawing=");

			var output = device.Run(SignIn[0], SignIn[1], SignIn[2], SignIn[3], "click 5678CD", "tree");

			Assert.Contains("mobile: GetApplicationStructureUpdates", server.Log);
			Assert.EndsWith("host: activities: WidgetFragmentActivity", output.Substring(0, output.LastIndexOf("\nFrameLayout\n")).TrimEnd());
			Tree.Shows(output, "TextView #View_DWSingleImageTextCell_Title \"News\"", "TextView #View_DWSingleImageTextCell_Title \"Contact\"");
		}

		// Job 7: a long press on an installed app asks whether to delete it; Yes removes its folder and its row (the header
		// with the start button stays).
		[Fact]
		public void ALongPressDeletesAnApp()
		{
			using var device = new Device(new AppDefinition(), "drawing=");

			var output = device.Run("longpress Demo", "click Yes", "tree");

			Assert.Contains("host: dialog \"Delete application?\" \"Are you sure you want to delete Demo?\" [Yes] [No]", output);
			var after = output.Substring(output.LastIndexOf("host: activities:"));
			Assert.Contains("Button #btnStartApp", after);
			Assert.DoesNotContain("\"Demo\"", after);
			Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(device.Files, AppDefinition.DrawingNo)));
		}

		// Job 7 with two apps: the long-pressed row's app is the one deleted, and the other stays.
		[Fact]
		public void ALongPressDeletesThatAppAlone()
		{
			using var device = new Device(new AppDefinition(), "drawing=");
			var apps = System.IO.Path.Combine(device.Files, "apps.dat");
			System.IO.File.WriteAllText(apps, System.IO.File.ReadAllText(apps).Replace("</ArrayOfApplicationInfo>",
				"<ApplicationInfo><Id>" + System.Guid.NewGuid() + "</Id><DrawingNo>5678CD</DrawingNo><Name>Second</Name><DefaultLanguage>en</DefaultLanguage></ApplicationInfo></ArrayOfApplicationInfo>"));
			new AppDefinition().Write(System.IO.Path.Combine(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(device.Files, "5678CD")).FullName, "dd.dat"), device.Url);

			var output = device.Run("tree", "longpress Demo", "click Yes", "tree");

			var after = output.Substring(output.LastIndexOf("host: activities:"));
			Assert.Contains("TextView #View_DWSingleImageTextCell_Title \"Second\"", after);
			Assert.DoesNotContain("\"Demo\"", after);
			Assert.True(System.IO.Directory.Exists(System.IO.Path.Combine(device.Files, "5678CD")));
		}
	}
}
