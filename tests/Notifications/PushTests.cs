using Xunit;

namespace Tests.Notifications
{
	// Push (jobs 103-105): the app's push widget names a Firebase project, so the launched app sets up push and
	// registers the token that the push service issues; a push message shows a notification, and its tap opens the
	// item that the message names, from the menu and from another item's screen (the menu comes back between); a second push
	// before the tap replaces the first one's notification, and the tap opens the second push's item.
	public class PushTests
	{
		[Fact]
		public void ATappedPushNotificationOpensTheItemItNames()
		{
			var app = new AppDefinition();
			var push = app.Add(AppDefinition.Root, "Push", "Pushberichten", "FirebaseProjectId=demo");
			app.Item(push)["WidgetId"] = "9d2c102e-fbd6-e111-be16-00155d130a1e";
			using var device = new Device(app);

			var output = device.Run("push Hello|Call us|ApplicationItemId=a1234ab0-0000-4000-8000-000000000014", "notification", "show \"012 345 678\"",
				"push Hello|Call us again|ApplicationItemId=a1234ab0-0000-4000-8000-000000000014", "push Hello|Come and see the news|ApplicationItemId=a1234ab0-0000-4000-8000-000000000013", "notification", "show \"Welcome to the demo app.\"");

			Assert.Contains("Device registered: ", output);
			int news = output.IndexOf("tapped notification \"Hello\": \"Come and see the news\"");
			Assert.Contains("TextView \"012 345 678\"", output.Substring(0, news));
			Assert.Contains("DWWebView <about:blank> \"Welcome to the demo app.\"", output.Substring(news));
			Assert.Contains("host: activities: WidgetFragmentActivity > WidgetFragmentActivity", output.Substring(news));
		}

		// A notification tapped before the app runs (here in the previewer) keeps the item it names as the start location:
		// the app opens at that item above its menu, to which back leads.
		[Fact]
		public void ATappedNotificationForAnAppNotRunningIsWhereItStarts()
		{
			using var device = new Device(new AppDefinition(), "drawing=");

			var output = device.Run("push Hello|Come and see the news|ApplicationItemId=a1234ab0-0000-4000-8000-000000000013", "notification", "click Demo", "tree", "back", "tree");

			int back = output.LastIndexOf("host: activities:");
			var app = output.Substring(0, back);
			app = app.Substring(app.LastIndexOf("host: activities:"));
			Assert.StartsWith("host: activities: WidgetFragmentActivity > WidgetFragmentActivity", app);
			Assert.Contains("DWWebView <about:blank> \"Welcome to the demo app.\"", app);
			Assert.DoesNotContain("\"Contact\"", app);
			Assert.Contains("TextView #View_DWSingleImageTextCell_Title \"Contact\"", output.Substring(back));
		}

		// Push (jobs 103-105): a push whose command takes the message ({n:ms}) but whose data has no message still runs
		// its command when tapped, the placeholder left in place: here the chat's alert of a new message.
		[Fact]
		public void ATappedPushRunsItsCommandWhenItsDataHasNoMessage()
		{
			var app = new AppDefinition();
			var push = app.Add(AppDefinition.Root, "Push", "Pushberichten", "FirebaseProjectId=demo");
			app.Item(push)["WidgetId"] = "9d2c102e-fbd6-e111-be16-00155d130a1e";
			using var device = new Device(app);

			var output = device.Run("push Hello|Someone wrote you|command=ShowLIC([a1234ab0-0000-4000-8000-000000000014],[someone],[{n:fl}],[{n:ms}])", "notification", "show \"New chat message\"");

			Assert.Contains("host: dialog \"New chat message\" \"{n:ms}\" [Show] [Close]", output.Substring(output.IndexOf("tapped notification \"Hello\"")));
		}
	}
}
