using Xunit;

namespace Tests.Comments
{
	[Collection("Device")]
	public class CommentsTests
	{
		// A comments block with its provider: the list gets the footer of Widgets/Comments/Templates, a field to write a
		// comment in and its send button, and its web services are built from the comment definitions; the list asks the
		// comments API (the system.https.api.v1 setting, here the listener) for the feed.
		[Fact]
		public void CommentsShowTheFieldToWriteIn()
		{
			var app = new AppDefinition();
			var provider = app.Add(AppDefinition.Menu, "Provider", "CommentProvider", "DataProviderCompany=1");
			app.Item(provider)["WidgetId"] = System.Guid.NewGuid().ToString();
			app.Add(AppDefinition.Menu, "Comments", "Comments", "CommentProviderId=" + provider);
			using var listener = new Listener();
			using var device = new Device(app, "system.https.api.v1=" + listener.Address + "/api/v1");

			var output = device.Run("click Comments", "tree");

			Assert.Contains("DWTextField", output);
			Assert.Contains("DWButton \"Send\"", output);
			Assert.Contains("Read input definition from file.", output);
			Assert.Contains(listener.Requests, head => head.StartsWith("GET /api/v1/comments/"));
		}

		// Job 44: a user signed in through a provider (the Application item's LoginProviders) writes a comment on the block's
		// item: the app posts it to the comments API (the app builder's server) with the access token that the sign-in gave,
		// and the block's list shows it with its writer's name above it, also at the block's second open; a long press on it
		// deletes it.
		[Fact]
		public void ASignedInUsersCommentIsPostedAndListedWithItsWriter()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "LoginProviders", "[{\"Name\":\"google\",\"DisplayName\":\"Google\"}]");
			app.Add(AppDefinition.Menu, "Account", "UserLogin", "ShowLoginControls=true");
			var provider = app.Add(AppDefinition.Menu, "Provider", "CommentProvider", "DataProviderCompany=1");
			app.Item(provider)["WidgetId"] = System.Guid.NewGuid().ToString();
			app.Add(AppDefinition.Menu, "Comments", "Comments", "CommentProviderId=" + provider);
			using var server = new ServerHost(app);
			server.AddLogin("google", "ann@example.org");
			using var device = server.Device(app);
			device.Log = () => server.Log;

			var output = device.Run("click Account", "click DWButton[1]", "show Sign out", "back", "click Comments", "waitfor api: GET comments/", "back",
				"click Comments", "type DWTextField[0] \"Great app\"",
				"click Send", "show Your message has been sent.", "click Ok", "show Great app", "tree", "longpress Great app", "waitfor api: DELETE");

			Assert.Contains("api: POST comments/PelveDor/", server.Log);
			Assert.Matches("api: DELETE comments/PelveDor/\\S+ 200", server.Log);
			Tree.Shows(output, "AdvancedGridView #CellListView", "DWLabel \"Ann Smit\"", "DWLabel \"Great app\"", "TextView #16908292 \"There are no comments.\" (gone)");
		}

		// Job 44 (mend of MQJ.cs, EGW.cs; DLListControl's long press): in a comments list with section headers (HeaderField),
		// a long press on a comment deletes that comment, which the pressed row gives, not the item at the row's position.
		[Fact]
		public void ALongPressInAListWithSectionHeadersDeletesThePressedComment()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "LoginProviders", "[{\"Name\":\"google\",\"DisplayName\":\"Google\"}]");
			app.Add(AppDefinition.Menu, "Account", "UserLogin", "ShowLoginControls=true");
			var provider = app.Add(AppDefinition.Menu, "Provider", "CommentProvider", "DataProviderCompany=1");
			app.Item(provider)["WidgetId"] = System.Guid.NewGuid().ToString();
			app.Add(AppDefinition.Menu, "Comments", "Comments", "CommentProviderId=" + provider, "HeaderField=message");
			using var server = new ServerHost(app);
			server.AddLogin("google", "ann@example.org");
			using var device = server.Device(app);
			device.Log = () => server.Log;

			device.Run("click Account", "click DWButton[1]", "show Sign out", "back", "click Comments", "waitfor api: GET comments/",
				"type DWTextField[0] Alpha", "click Send", "show Your message has been sent.", "click Ok", "show Alpha",
				"type DWTextField[0] Beta", "click Send", "show Your message has been sent.", "click Ok", "show Beta",
				"longpress Beta", "waitfor api: DELETE");

			var deleted = System.Text.RegularExpressions.Regex.Match(server.Log, "api: DELETE (comments/PelveDor/\\S+)/\\S+ 200");
			Assert.True(deleted.Success);
			using var client = new System.Net.Http.HttpClient();
			var left = client.GetStringAsync(server.Base + "/" + deleted.Groups[1].Value).Result;
			Assert.Contains("\"Alpha\"", left);
			Assert.DoesNotContain("\"Beta\"", left);
		}
	}
}
