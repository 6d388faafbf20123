using System;
using System.Linq;
using Pelvedor;
using Pelvedor.Widgets;
using Xunit;

namespace Tests.Messages
{
	// Push messages against the app builder's server (stubs/AppServer): staff send them (107), the inbox lists them (80),
	// the categories screen subscribes (81), on a fresh device; and the device's push token is registered (104).
	[Collection("Device")]
	public class PushMessageTests
	{
		static IPelvedorUsageService Usage => AppData.Services.IPelvedorUsageService;

		static AppDefinition WithMessages()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "RegisterUpgradeCode", "STAFF-1");
			app.Add(AppDefinition.Menu, "Inbox", "Messages");
			app.Add(AppDefinition.Menu, "Topics", "MessagesCategories", "Categories=Sport||Music", "IsAutoSubscribe=False");
			app.Add(AppDefinition.Menu, "Account", "UserLogin", "ShowLoginControls=true");
			return app;
		}

		static void SignInAsManager(ServerHost server, ApplicationInfo app)
		{
			server.SignUp("boss@example.org", "Bea Baas");
			Usage.UpgradeUsingUpgradeCode(app.Id, "STAFF-1", "boss@example.org", "Bea Baas");
		}

		static int Status(System.Data.DataSet data) => MitaDex.Global.DBInt(data.Tables["Result"].Rows[0]["Status"]);

		[Fact]
		public void OnlyStaffSendPushMessages()
		{
			using var server = new ServerHost(WithMessages());
			var app = server.Connect();
			server.SignUp("ann@example.org");
			Assert.Equal(2, Status(Usage.SendPushMessage(app.Id, "Hello", null)));
			AppData.Services.IApplicationUserAccountService.LogOff();
			SignInAsManager(server, app);
			Assert.Equal(0, Status(Usage.SendPushMessage(app.Id, "Hello", null)));
		}

		// 80: what staff sent to all and to the user is in the user's inbox; a scheduled message not yet. At each start the
		// inbox is drawn from its cache file first (empty here at the second start), then the server's new messages are added.
		[Fact]
		public void TheInboxListsWhatStaffSentToAllAndToTheUser()
		{
			var definition = WithMessages();
			using var server = new ServerHost(definition);
			var app = server.Connect();
			var ann = server.SignUp("ann@example.org");
			AppData.Services.IApplicationUserAccountService.LogOff();
			SignInAsManager(server, app);
			using var device = server.Device(definition);
			device.Run(ServerHost.SignedIn("ann@example.org", "click Inbox", "waitfor Usage:GetNotificationMessages"));
			Usage.SendPushMessage(app.Id, "Open day on Sunday", null);
			Usage.SendPushMessage(app.Id, ann, "Your order is ready", null);
			Usage.SendPushMessage(app.Id, "Next week", DateTimeOffset.UtcNow.AddDays(7));

			var inbox = device.Run("click Inbox", "show Open day on Sunday", "show Your order is ready", "tree");

			Assert.Contains("DWLabel \"Open day on Sunday\"", inbox);
			Assert.Contains("DWLabel \"Your order is ready\"", inbox);
			Assert.DoesNotContain("Next week", inbox);

			// The server adds only what is new to the rows of the cache file.
			Usage.SendPushMessage(app.Id, "Doors open at ten", null);
			var again = device.Run("click Inbox", "show Doors open at ten", "tree");

			Tree.Shows(again, "DWLabel \"Doors open at ten\"");
			Tree.Shows(again, "DWLabel \"Open day on Sunday\"");
			Tree.Shows(again, "DWLabel \"Your order is ready\"");
		}

		// 81: a tap on a category subscribes the device to it.
		[Fact]
		public void AUserSubscribesToACategory()
		{
			var definition = WithMessages();
			using var server = new ServerHost(definition);
			server.Connect();
			using var device = server.Device(definition);

			var topics = device.Run("click Topics", "show Sport", "tree", "click Sport", "waitfor Usage:NotificationSubscribeCategory");

			Assert.Contains("DWLabel \"Music\"", topics);
			var subscribed = server.Server.Store.Devices.Values.Single(d => d.Subscriptions.Count > 0).Subscriptions;
			var categories = Usage.NotificationGetCategories().Tables["NotificationCategories"].Rows.Cast<System.Data.DataRow>();
			Assert.Equal("Sport", categories.Single(c => MitaDex.Global.DBGuid(c["Id"]) == subscribed.Single())["Name"]);
		}

		// 81: a second tap on a category unsubscribes the device from it, at the next start too, when the list comes from its cache file.
		[Fact]
		public void ASecondTapUnsubscribes()
		{
			var definition = WithMessages();
			using var server = new ServerHost(definition);
			server.Connect();
			using var device = server.Device(definition);

			device.Run("click Topics", "show Sport", "click Sport", "waitfor Usage:NotificationSubscribeCategory");
			var again = device.Run("click Topics", "show Sport", "tree", "click Sport", "waitfor ubscribeCategory");

			Assert.Contains("Usage:NotificationUnsubscribeCategory", again);
			Assert.DoesNotContain(server.Server.Store.Devices.Values, d => d.Subscriptions.Count > 0);
		}

		// 107, 80: a boss composes a push message from the inbox; the server sends it to all, the boss's inbox shows it with the
		// others; a boss deletes one.
		[Fact]
		public void ABossSendsAPushMessageFromTheInbox()
		{
			var definition = WithMessages();
			using var server = new ServerHost(definition);
			var app = server.Connect();
			SignInAsManager(server, app);
			// After the upgrade code the settings ask for the boss level, as here.
			Assert.Equal(0, Status(Usage.UpdateAuthorizationLevel(app.ApplicationUserInstance.Id, (int)Pelvedor.Environment.AuthorizationLevel.Boss)));
			Usage.SendPushMessage(app.Id, "Open day on Sunday", null);
			Usage.SendPushMessage(app.Id, "Closed on Monday", null);
			using var device = server.Device(definition);
			device.Log = () => server.Log;

			var sent = device.Run(ServerHost.SignedIn("boss@example.org", "click Inbox", "show Closed on Monday", "show ImageButton", "click ImageButton[0]", "type DWTextArea[0] Sale",
				"click ImageButton[0]", "waitfor \"Your message has been sent.\"", "click Ok", "show DWLabel \"Sale\"", "tree", "longpress Closed on Monday", "click Yes", "waitfor usage: DeletePushMessage"));

			Assert.Contains("\"Your message has been sent.\"", sent);
			Assert.Contains("push message to all: Sale", server.Log);
			// Back in the inbox the new message is added to those it had; a delete takes only its message away, at the next start too.
			Tree.Shows(sent, "DWLabel \"Sale\"");
			Tree.Shows(sent, "DWLabel \"Closed on Monday\"");
			Tree.Shows(sent, "DWLabel \"Open day on Sunday\"");
			Usage.SendPushMessage(app.Id, "Last call", null);
			var again = device.Run("click Inbox", "show Last call", "tree");
			Tree.Shows(again, "DWLabel \"Last call\"");
			Tree.Shows(again, "DWLabel \"Sale\"");
			Tree.Shows(again, "DWLabel \"Open day on Sunday\"");
			Assert.DoesNotContain("Closed on Monday", again.Substring(again.LastIndexOf("\nFrameLayout\n")));
		}

		[Fact]
		public void TheDevicesPushTokenIsRegistered()
		{
			using var server = new ServerHost(WithMessages());
			var app = server.Connect();
			AppData.MitaDex.RegisterPushnotification("push-token-1");
			Assert.Equal("push-token-1", server.Server.Store.Device(Guid.Parse(app.ApplicationUser)).PushToken);
		}
	}
}
