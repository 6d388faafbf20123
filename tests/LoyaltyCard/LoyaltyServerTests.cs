using System;
using System.Linq;
using Pelvedor;
using Pelvedor.Widgets;
using Xunit;

namespace Tests.LoyaltyCard
{
	// The loyalty card against the app builder's server (stubs/AppServer): a customer's points and rewards, and the staff
	// who award them, through the usage service calls and the data connectors of the card's screens. The staff member
	// becomes a manager with the app's upgrade code (its Application item's RegisterUpgradeCode), as in the settings.
	[Collection("Device")]
	public class LoyaltyServerTests
	{
		static IPelvedorUsageService Usage => AppData.Services.IPelvedorUsageService;

		// A customer registered and signed out, then a manager signed in on the same device.
		static (ServerHost Server, ApplicationInfo App, Guid Customer) CustomerAndManager()
		{
			var definition = new AppDefinition();
			definition.Set(AppDefinition.ApplicationItem, "RegisterUpgradeCode", "STAFF-1");
			var server = new ServerHost(definition);
			var app = server.Connect();
			var customer = server.SignUp("cus@example.org", "Cas Klant");
			AppData.Services.IApplicationUserAccountService.LogOff();
			server.SignUp("boss@example.org", "Bea Baas");
			var upgrade = Usage.UpgradeUsingUpgradeCode(app.Id, "STAFF-1", "boss@example.org", "Bea Baas");
			Assert.Equal(0, MitaDex.Global.DBInt(upgrade.Tables["Result"].Rows[0]["StatusCode"]));
			app.ApplicationUserInstance.AuthorizationLevel = (int)Pelvedor.Environment.AuthorizationLevel.Manager;
			return (server, app, customer);
		}

		static ApplicationItem Card(ApplicationInfo app, string caption, Type screen, Guid customer)
		{
			var child = app.Items.First(i => i.Id == AppDefinition.Menu).CreateChild(caption, screen);
			child.Arguments["ApplicationUserId"] = customer;
			return child;
		}

		static int Result(System.Data.DataSet data, string field = "Status") => MitaDex.Global.DBInt(data.Tables["Result"].Rows[0][field]);

		[Fact]
		public void TheCardsTokenShowsTheCustomersPointsToStaff()
		{
			var (server, app, customer) = CustomerAndManager();
			using (server)
			{
				Assert.Equal(0, Result(Usage.UpdateAccount(customer, 15)));
				var card = Usage.GetUserAccountInfo(app.Id, customer);
				Assert.Equal("Cas Klant", MitaDex.Global.DBString(card.Tables["Result"].Rows[0]["Name"]));
				Assert.Equal(15, Result(card, "Value"));
			}
		}

		[Fact]
		public void StaffAwardPointsAndSetTheCustomersLevel()
		{
			var (server, app, customer) = CustomerAndManager();
			using (server)
			{
				Assert.Equal(50, Result(Usage.UpdateAccount(customer, 50), "Value"));
				Assert.Equal(2, Result(Usage.UpdateAccount(customer, -80)));
				Assert.Equal(0, Result(Usage.UpdateAuthorizationLevel(customer, (int)Pelvedor.Environment.AuthorizationLevel.Employee)));
				Assert.NotEqual(0, Result(Usage.UpdateAuthorizationLevel(customer, (int)Pelvedor.Environment.AuthorizationLevel.Boss)));
				Assert.Equal(20, Result(Usage.GetUserAccountInfo(app.Id, customer), "AuthorizationLevel"));
			}
		}

		// A loyalty card item ("KlantKaart") and the login, on a fresh device pointed at the server.
		static (AppDefinition Definition, Guid Card) WithCard()
		{
			var definition = new AppDefinition();
			definition.Set(AppDefinition.ApplicationItem, "RegisterUpgradeCode", "STAFF-1");
			var card = definition.Add(AppDefinition.Menu, "Card", "KlantKaart");
			definition.Add(AppDefinition.Menu, "Account", "UserLogin", "ShowLoginControls=true");
			return (definition, card);
		}

		// 92: a signed-in customer's card tab shows the card (the QR code of the user's token) rather than the login.
		[Fact]
		public void ASignedInCustomerSeesTheCard()
		{
			var (definition, _) = WithCard();
			using var server = new ServerHost(definition);
			server.Connect();
			server.SignUp("cus@example.org", "Cas Klant");
			using var device = server.Device(definition);

			var card = device.Run(ServerHost.SignedIn("cus@example.org", "click Card", "show #tv \"Card\"", "click Card", "show CCCardView", "tree"));

			Assert.Contains("(page 2 of 2)", card);
			Assert.Contains("CCCardView", card);
			Assert.DoesNotContain("Log in or register", card.Substring(card.LastIndexOf("(page 2 of 2)")));
		}

		// 94, 95: the card's rewards tab lists the campaigns; a reward's page redeems it by the QR code shown to staff.
		[Fact]
		public void ACustomerSeesTheRewardsAndRedeemsOneByItsCode()
		{
			var (definition, card) = WithCard();
			using var server = new ServerHost(definition);
			var app = server.Connect();
			server.SignUp("cus@example.org", "Cas Klant");
			AppData.Services.IApplicationUserAccountService.LogOff();
			server.SignUp("boss@example.org", "Bea Baas");
			Usage.UpgradeUsingUpgradeCode(app.Id, "STAFF-1", "boss@example.org", "Bea Baas");
			Usage.CreateCampaign(card, "Free coffee", Guid.Empty, 1, "20", null, null, null, 0, 1);
			using var device = server.Device(definition);

			var rewards = device.Run(ServerHost.SignedIn("cus@example.org", "click Card", "show Free coffee", "tree", "click Free coffee", "show Redeem", "click Redeem", "show Show this QR code to the employee", "tree"));

			Assert.Contains("DWLabel \"Free coffee\"", rewards);
			Assert.Contains("\"Show this QR code to the employee\"", rewards);
		}

		// 97, 98, 96: a manager opens the registered users (under their initials) from the card's administration, awards a customer points
		// with the stepper, and the customer's history shows them.
		[Fact]
		public void StaffAwardPointsToARegisteredUserAndTheHistoryShowsThem()
		{
			var (definition, _) = WithCard();
			using var server = new ServerHost(definition);
			var app = server.Connect();
			var customer = server.SignUp("cus@example.org", "Cas Klant");
			AppData.Services.IApplicationUserAccountService.LogOff();
			server.SignUp("boss@example.org", "Bea Baas");
			Usage.UpgradeUsingUpgradeCode(app.Id, "STAFF-1", "boss@example.org", "Bea Baas");
			Usage.UpdateAccount(customer, 30);
			using var device = server.Device(definition);

			var output = device.Run(ServerHost.SignedIn("boss@example.org", "click Card", "show Administration", "click Administration", "show Cas Klant", "tree", "click Cas Klant", "show Confirm",
				"drag DWButton[1] 20,20 20,20", "drag DWButton[1] 20,20 20,20", "click Confirm", "waitfor Usage:UpdateAccount", "click History", "show \"2 Points\"", "tree"));

			Assert.Contains("DWLabel \"cus@example.org\"", output);
			Assert.Contains("DWLabel \"30\"", output);
			Assert.Contains("TextView #Separator \"C\"", output);
			Assert.DoesNotContain("No layout for resource ID", output);
			Assert.Contains("points for cus@example.org: +2, balance 32", server.Log);
			Assert.Contains("DWLabel \"2 Points\"", output);
			Assert.Contains("DWLabel \"30 Points\"", output);
		}

		[Fact]
		public void ACustomerRedeemsARewardAndTheHistoryShowsIt()
		{
			var (server, app, customer) = CustomerAndManager();
			using (server)
			{
				Usage.UpdateAccount(customer, 30);
				var created = Usage.CreateCampaign(AppDefinition.Menu, "Free coffee", Guid.Empty, 1, "20", null, null, null, 0, 1);
				var campaign = MitaDex.Global.DBGuid(created.Tables["Result"].Rows[0]["Id"]);
				AppData.Services.IApplicationUserAccountService.LogOff();
				AppData.Services.IApplicationUserAccountService.Login("cus@example.org", "secret1");

				var rewards = ServerHost.Load(new CCCampaignsDataConnector().GetDataSource(Card(app, "Rewards", typeof(CCRewardsController), customer)), rows => rows.Any(r => r.Id == campaign));
				Assert.Equal("Free coffee", rewards.First(r => r.Id == campaign).Name);
				Assert.Equal(10, Result(Usage.RedeemCampaign(AppDefinition.Menu, campaign, customer), "Value"));
				Assert.Equal(4, Result(Usage.RedeemCampaign(AppDefinition.Menu, campaign, customer)));

				var history = ServerHost.Load(new CCHistoryDataConnector().GetDataSource(Card(app, "History", typeof(CCHistoryController), customer)), rows => rows.Count == 2);
				Assert.Equal(new[] { -20, 30 }, history.Select(h => MitaDex.Global.DBInt(h.GetValue("Value"))).ToArray());
				Assert.True(MitaDex.Global.DBBool(history[0].GetValue("DidRedeemReward")));
			}
		}
	}
}
