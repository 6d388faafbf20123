using System.Net.Http;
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

		// Job 44: a comment that a signed-up user posted to the comments API (the app builder's server) on the block's item
		// shows in the block's list on a device, with its writer's name above it.
		[Fact]
		public void APostedCommentShowsInTheListWithItsWriter()
		{
			var app = new AppDefinition();
			var provider = app.Add(AppDefinition.Menu, "Provider", "CommentProvider", "DataProviderCompany=1");
			app.Item(provider)["WidgetId"] = System.Guid.NewGuid().ToString();
			var comments = app.Add(AppDefinition.Menu, "Comments", "Comments", "CommentProviderId=" + provider);
			using var server = new ServerHost(app);
			server.Connect();
			var ann = server.SignUp("ann@example.org");
			using (var http = new HttpClient())
			{
				var post = new HttpRequestMessage(HttpMethod.Post, server.Base + "/api/v1/comments/PelveDor/" + comments + "/0") { Content = new StringContent("{\"message\":\"Great app\"}") };
				post.Headers.Add("AM-UserId", ann.ToString());
				http.Send(post).EnsureSuccessStatusCode();
			}
			using var device = server.Device(app);

			var output = device.Run("click Comments", "show Great app", "tree");

			Tree.Shows(output, "AdvancedGridView #CellListView", "DWLabel \"Ann Smit\"", "DWLabel \"Great app\"", "TextView #16908292 \"There are no comments.\" (gone)");
		}
	}
}
