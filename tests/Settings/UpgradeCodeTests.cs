using Pelvedor;
using Xunit;

namespace Tests.Settings
{
	// The settings' upgrade code (110) against the app builder's server (stubs/AppServer): the app's own code (its
	// Application item's RegisterUpgradeCode) makes the signed-in user a manager; another code does not. A block locked
	// for managers (90) opens then.
	[Collection("Device")]
	public class UpgradeCodeTests
	{
		[Fact]
		public void TheAppsUpgradeCodeMakesTheUserAManager()
		{
			var definition = new AppDefinition();
			definition.Set(AppDefinition.ApplicationItem, "RegisterUpgradeCode", "STAFF-1");
			using var server = new ServerHost(definition);
			var app = server.Connect();
			var ann = server.SignUp("ann@example.org");
			var usage = AppData.Services.IPelvedorUsageService;

			Assert.Equal(1, MitaDex.Global.DBInt(usage.UpgradeUsingUpgradeCode(app.Id, "GUESS", "ann@example.org", "Ann").Tables["Result"].Rows[0]["StatusCode"]));
			Assert.Equal(0, MitaDex.Global.DBInt(usage.UpgradeUsingUpgradeCode(app.Id, "STAFF-1", "ann@example.org", "Ann").Tables["Result"].Rows[0]["StatusCode"]));
			app.ApplicationUserInstance.Update().Wait();
			Assert.Equal((int)Pelvedor.Environment.AuthorizationLevel.Manager, app.ApplicationUserInstance.AuthorizationLevel);
		}

		[Fact]
		public void ABlockLockedForManagersOpensForAManager()
		{
			var definition = new AppDefinition();
			definition.Set(AppDefinition.ApplicationItem, "RegisterUpgradeCode", "STAFF-1");
			using var server = new ServerHost(definition);
			var app = server.Connect();
			server.SignUp("ann@example.org");
			app.ApplicationUserInstance.Update().Wait();
			var block = new ApplicationItem { Caption = "Staff only" };
			block["AuthorizationLevel"] = "25";
			var locked = new Pelvedor.DataModel.AuthorizationLock(block);
			Assert.True(locked.IsLocked());

			AppData.Services.IPelvedorUsageService.UpgradeUsingUpgradeCode(app.Id, "STAFF-1", "ann@example.org", "Ann");
			app.ApplicationUserInstance.Update().Wait();
			Assert.False(locked.IsLocked());
		}
	}
}
