using System.Linq;
using Pelvedor;
using Xunit;
using Method = Pelvedor.Environment.DataProviderMethod;

namespace Tests.Attendees
{
	// The attendees (82) against the app builder's server's API (stubs/AppServer): a signed-in user who opens the list
	// marks himself an attendee (POST attendees/attendee), and the list shows those who did, read through
	// Widgets/Attendees/Definitions; a row opens the attendee's page, whose notes (83) keep what the user wrote.
	[Collection("Device")]
	public class AttendeesTests
	{
		[Fact]
		public void TheAttendeesAreListedAndANoteOnOneIsKept()
		{
			var definition = new AppDefinition();
			definition.Set(AppDefinition.ApplicationItem, "ApiAppKey", "KEY-1");
			definition.Add(AppDefinition.Menu, "People", "Attendees");
			definition.Add(AppDefinition.Menu, "Account", "UserLogin", "ShowLoginControls=true");
			using var server = new ServerHost(definition);
			server.Connect();
			var ann = server.SignUp("ann@example.org", "Ann Smit");
			Assert.Null(AppData.Services.IWebWorkerService.ExecuteAsync(new ExternalWebCall(AppData.MitaDex.ApiUrl + "/attendees/attendee", Method.POST).AddWebHeader("AM-UserId", ann.ToString())).Result.Error);
			AppData.Services.IApplicationUserAccountService.LogOff();
			server.SignUp("bob@example.org", "Bob Visser");
			using var device = server.Device(definition);

			var output = device.Run(ServerHost.SignedIn("bob@example.org", "click People", "show Ann Smit", "click Ann Smit", "show Notes", "tree",
				"click Notes", "type DWTextArea[0] Booth12", "back", "click Notes", "tree"));

			Assert.Contains("api: POST attendees/attendee 200", server.Log.Split("usage: Login").Last());
			Assert.Contains("> SiblingNavigationViewController", output);
			Assert.Contains("DWLabel \"Ann Smit\"", output);
			Assert.Contains("DWButton \"Notes\"", output);
			Assert.Contains("DWTextArea \"Booth12\"", output);
		}
	}
}
