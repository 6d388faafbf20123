using Xunit;

namespace Tests.Comments
{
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
	}
}
