using System;
using System.Linq;
using Pelvedor;
using Pelvedor.Widgets;
using Xunit;

namespace Tests.Messages
{
	// Push messages against the app builder's server (stubs/AppServer): staff send them (107), the inbox lists them (80)
	// through its data connector, the categories screen subscribes (81), and the device's push token is registered (104).
	[Collection("Device")]
	public class PushMessageTests
	{
		static IPelvedorUsageService Usage => AppData.Services.IPelvedorUsageService;

		// The inbox hangs under the bundled app's News item: its time stamp setting is kept per item.
		static ApplicationItem News(ApplicationInfo app) => app.Items.First(i => i.Caption == "News");

		static AppDefinition WithMessages()
		{
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "RegisterUpgradeCode", "STAFF-1");
			app.Add(AppDefinition.Menu, "Inbox", "Messages");
			app.Add(AppDefinition.Menu, "Topics", "MessagesCategories", "Categories=Sport||Music", "IsAutoSubscribe=False");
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

		[Fact]
		public void TheInboxListsWhatStaffSentToAllAndToTheUser()
		{
			using var server = new ServerHost(WithMessages());
			var app = server.Connect();
			var ann = server.SignUp("ann@example.org");
			AppData.Services.IApplicationUserAccountService.LogOff();
			SignInAsManager(server, app);
			Usage.SendPushMessage(app.Id, "Open day on Sunday", null);
			Usage.SendPushMessage(app.Id, ann, "Your order is ready", null);
			Usage.SendPushMessage(app.Id, "Next week", DateTimeOffset.UtcNow.AddDays(7));
			AppData.Services.IApplicationUserAccountService.LogOff();
			AppData.Services.IApplicationUserAccountService.Login("ann@example.org", "secret1");

			var inbox = News(app).CreateChild("Inbox", typeof(MSGController));
			var messages = ServerHost.Load(new MSGDataConnector().GetDataSource(inbox), rows => rows.Any(r => (string)r.GetValue("Message") == "Your order is ready"));
			Assert.Contains(messages, r => (string)r.GetValue("Message") == "Open day on Sunday");
			Assert.DoesNotContain(messages, r => (string)r.GetValue("Message") == "Next week");
		}

		[Fact]
		public void AUserSubscribesToACategory()
		{
			using var server = new ServerHost(WithMessages());
			var app = server.Connect();
			var topics = News(app).CreateChild("Topics", typeof(MSGCategoryController));
			var categories = ServerHost.Load(new MSGCategoriesDataConnector().GetDataSource(topics), rows => rows.Count == 2);
			var sport = categories.First(c => c.Name == "Sport");
			Assert.False(MitaDex.Global.DBBool(sport.GetValue("Subscribed")));

			Assert.True(AppData.Services.INotificationService.SubscribeToCategoryAsync(sport.Id).Result);
			categories = ServerHost.Load(new MSGCategoriesDataConnector().GetDataSource(topics), rows => rows.Count == 2 && MitaDex.Global.DBBool(rows.First(c => c.Name == "Sport").GetValue("Subscribed")));
			Assert.False(MitaDex.Global.DBBool(categories.First(c => c.Name == "Music").GetValue("Subscribed")));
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
