using System;
using System.Linq;
using Pelvedor;
using Pelvedor.Services;
using Pelvedor.Widgets;
using Xunit;

namespace Tests.Chat
{
	// Chat against the app builder's server (stubs/AppServer), through the data connectors of the conversations (77) and
	// of one conversation (78) and the usage service's send, and the API's list of users to chat with (79).
	[Collection("Device")]
	public class ChatTests
	{
		static IPelvedorUsageService Usage => AppData.Services.IPelvedorUsageService;

		static ApplicationItem Chat(ApplicationInfo app) => app.Items.First(i => i.Caption == "Contact");

		[Fact]
		public void AMessageSentIsListedInBothUsersConversations()
		{
			using var server = new ServerHost(new AppDefinition());
			var app = server.Connect();
			var ann = server.SignUp("ann@example.org", "Ann Smit");
			AppData.Services.IApplicationUserAccountService.LogOff();
			var bob = server.SignUp("bob@example.org", "Bob Visser");
			Assert.Equal(0, MitaDex.Global.DBInt(Usage.SendChatMessage(app.Id, null, bob.ToString(), ann.ToString(), "Hi Ann").Tables["Result"].Rows[0]["Status"]));

			var chats = ServerHost.Load(new CHATDataConnector().GetDataSource(Chat(app)), rows => rows.Count > 0);
			Assert.Equal("Hi Ann", chats.Single(c => (string)c.GetValue("TargetUserIdentifier") == ann.ToString()).GetValue("LastMessage"));

			AppData.Services.IApplicationUserAccountService.LogOff();
			AppData.Services.IApplicationUserAccountService.Login("ann@example.org", "secret1");
			var conversation = CHATController.CreateConversationApplicationItem(Chat(app), bob.ToString());
			var messages = ServerHost.Load(new CHATConversationDataConnector().GetDataSource(conversation), rows => rows.Count > 0);
			Assert.Equal("Hi Ann", messages.Single().GetValue("Message"));
			Assert.Equal("Bob Visser", messages.Single().GetValue("Name"));
		}

		[Fact]
		public void NoOneSendsInAnothersName()
		{
			using var server = new ServerHost(new AppDefinition());
			var app = server.Connect();
			var ann = server.SignUp("ann@example.org");
			var result = Usage.SendChatMessage(app.Id, null, Guid.NewGuid().ToString(), ann.ToString(), "Hi");
			Assert.Equal(1, MitaDex.Global.DBInt(result.Tables["Result"].Rows[0]["Status"]));
		}

		// 79: the users to chat with are the app's other verified users, listed from the API (Widgets/Chat/Definitions).
		[Fact]
		public void TheUsersToChatWithAreTheAppsVerifiedUsers()
		{
			var definition = new AppDefinition();
			definition.Add(AppDefinition.Menu, "Users", "Chat__AvailableUsers");
			definition.Add(AppDefinition.Menu, "Account", "UserLogin", "ShowLoginControls=true");
			using var server = new ServerHost(definition);
			server.Connect();
			server.SignUp("ann@example.org", "Ann Smit");
			AppData.Services.IApplicationUserAccountService.LogOff();
			server.SignUp("bob@example.org", "Bob Visser");
			AppData.Services.IApplicationUserAccountService.LogOff();
			AppData.Services.IApplicationUserAccountService.SignUp("eve@example.org", "secret1", "Eve", "", null);
			using var device = server.Device(definition);

			var output = device.Run(ServerHost.SignedIn("bob@example.org", "click Users", "show Ann Smit", "tree"));
			var users = output.Substring(output.LastIndexOf("tapped"));

			Assert.Contains("DWLabel \"Ann Smit\"", users);
			Assert.DoesNotContain("DWLabel \"Bob Visser\"", users);
			Assert.DoesNotContain("Eve", users);
		}
	}
}
