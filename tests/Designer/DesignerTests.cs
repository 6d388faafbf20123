using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Pelvedor;
using Xunit;

namespace Tests.Designer
{
	// The designer's side against the app builder's server (stubs/AppServer): the designer signs in (2) and gets the list of
	// his apps (3) through the manager of the apps as the login screen calls it, and an app named by its drawing number
	// is fetched and installed (4) as its update check does.
	[Collection("Device")]
	public class DesignerTests
	{
		// A second app in the server's folder, with its own id, and the designer who owns both.
		internal static Guid AddAppAndDesigner(ServerHost server, Guid designer, string login = "dora@example.org")
		{
			var other = new AppDefinition().Data;
			var id = Guid.NewGuid();
			foreach (DataRow item in other.Tables["ApplicationItems"].Rows)
				item["ApplicationId"] = id;
			other.Tables["Application"].Rows[0]["Name"] = "Second";
			Directory.CreateDirectory(Path.Combine(server.Folder, "5678CD"));
			other.WriteXml(Path.Combine(server.Folder, "5678CD", "dd.xml"), XmlWriteMode.WriteSchema);
			var designers = new DataTable("Designers");
			foreach (var column in new[] { "Id", "Email", "Password", "Name", "Apps" })
				designers.Columns.Add(column);
			designers.Rows.Add(designer.ToString(), login, "design1", "Dora", "1234AB,5678CD");
			var set = new DataSet("Designers");
			set.Tables.Add(designers);
			set.WriteXml(Path.Combine(server.Folder, "designers.xml"), XmlWriteMode.WriteSchema);
			return id;
		}

		[Fact]
		public void TheDesignerSignsInAndGetsTheListOfHisApps()
		{
			using var server = new ServerHost(new AppDefinition());
			var app = server.Connect();
			var designer = Guid.NewGuid();
			var second = AddAppAndDesigner(server, designer);
			// In the previewer no app is loaded when the designer signs in: the calls go without a user.
			AppData.Services.IApplicationService.SetCurrentApplication(null);

			Assert.False(AppData.MitaDex.Login("dora@example.org", "wrong"));
			Assert.True(AppData.MitaDex.Login("dora@example.org", "design1"));
			Assert.Equal(designer, Session.Current.User.Id);
			var apps = Session.Current.User.Applications;
			Assert.Equal(new[] { "1234AB", "5678CD" }, apps.Select(a => a.DrawingNo).OrderBy(d => d).ToArray());
			Assert.Equal(second, apps.Single(a => a.DrawingNo == "5678CD").Id);
			// The process's device shares its app with the tests that follow (StartTests): it is current again.
			AppData.Services.IApplicationService.SetCurrentApplication(app);
		}

		// A wrong password: the login screen says so and clears the password field, which stays for another try.
		[Fact]
		public void AWrongPasswordLeavesThePasswordFieldToRetry()
		{
			using var server = new ServerHost(new AppDefinition());
			AddAppAndDesigner(server, Guid.NewGuid());
			using var device = server.Device(new AppDefinition(), "drawing=");

			var output = device.Run("click btnLogin", "type txtUsername dora@example.org", "type txtPassword wrong", "click btnLogin",
				"waitfor host: dialog \"Something went wrong\"", "tree");

			Assert.Contains("EditText #txtPassword\n", output.Replace("\r", ""));
		}

		[Fact]
		public void AnAppIsFetchedAndInstalledByItsDrawingNumber()
		{
			using var server = new ServerHost(new AppDefinition());
			server.Connect();
			var second = AddAppAndDesigner(server, Guid.NewGuid());
			AppData.Services.IApplicationService.DeleteApplication("5678CD");

			AppData.MitaDex.CheckForUpdate("5678CD");
			var installed = AppData.Services.IApplicationService.InstalledApplications["5678CD"];
			Assert.Equal(server.Server.Apps.ByDrawing("5678CD").Modified, installed.StructureModified);
			Assert.True(File.Exists(Path.Combine(installed.CacheFolder, "dd.dat")));
			AppData.Services.IApplicationService.DeleteApplication("5678CD");
		}

		// Job 2: a designer whose login name is a drawing number signs in on the previewer with an ordinary password
		// (LoginHelper tests the user name against the drawing-number pattern).
		[Fact]
		public void ADesignerSignsInWithADrawingNumberAsHisName()
		{
			using var server = new ServerHost(new AppDefinition());
			AddAppAndDesigner(server, Guid.NewGuid(), "4321XY");
			using var device = server.Device(new AppDefinition(), "drawing=");

			var output = device.Run("click btnLogin", "type txtUsername 4321XY", "type txtPassword design1", "click btnLogin",
				"waitfor host: toast", "tree");

			Assert.DoesNotContain("Something went wrong", output);
			Assert.Contains("host: toast \"Your app is now automagically connected to your browser.\"", output);
		}

		// Job 9: the designer signs in on the previewer, which connects to the live view's hub (stubs/AppServer, liveViewHub
		// at system.liveview) and finds his session there; a command that the designer gives the server from outside
		// (POST <liveview>/command) reaches the device, whose mirror starts the app and opens the item (News).
		[Fact]
		public void ALiveViewCommandOpensTheItem()
		{
			using var server = new ServerHost(new AppDefinition());
			AddAppAndDesigner(server, Guid.NewGuid());
			using var device = server.Device(new AppDefinition(), "drawing=");
			device.Log = () => server.Log;
			var designer = Task.Run(() =>
			{
				for (var clock = Stopwatch.StartNew(); !server.Log.Contains("liveViewHub started") && clock.ElapsedMilliseconds < 60000; Thread.Sleep(100)) { }
				using var client = new HttpClient();
				foreach (var command in new[] { "{\"method\":\"StartApplication\",\"timestamp\":1,\"params\":[{\"drawingNumber\":\"1234AB\"}]}",
					"{\"method\":\"NavigateTo\",\"timestamp\":2,\"params\":[{\"applicationItemId\":\"a1234ab0-0000-4000-8000-000000000013\",\"drawingNo\":\"1234AB\"}]}" })
					client.PostAsync(server.Base + "/liveview/command?user=dora@example.org", new StringContent(command)).Result.EnsureSuccessStatusCode();
			});

			var output = device.Run("click btnLogin", "type txtUsername dora@example.org", "type txtPassword design1", "click btnLogin",
				"waitfor liveview: command NavigateTo to 1 devices", "show Welcome to the demo app.", "tree");

			designer.Wait();
			Assert.Contains("host: toast \"Your app is now automagically connected to your browser.\"", output);
			Assert.Contains("Welcome to the demo app.", output);
		}
	}
}
