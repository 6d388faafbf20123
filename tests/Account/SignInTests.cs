using System;
using Pelvedor;
using Xunit;
using LoginResult = Pelvedor.Environment.LoginResult;

namespace Tests.Account
{
	// The app's users against the app builder's server (stubs/AppServer), through the account service as the login,
	// registration and verification screens call it.
	[Collection("Device")]
	public class SignInTests
	{
		[Fact]
		public void AUserRegistersVerifiesWithThePrintedCodeAndSignsIn()
		{
			var app = new AppDefinition();
			using var server = new ServerHost(app);
			var application = server.Connect();
			var accounts = AppData.Services.IApplicationUserAccountService;

			Assert.True(accounts.SignUp("ann@example.org", "secret1", "Ann Smit", "0612345678", null));
			Assert.False(accounts.Verify("000000", null));
			Assert.True(accounts.Verify(server.Code("ann@example.org"), null));
			var account = application.ApplicationUserInstance.AccountId;
			Assert.NotEqual(Guid.Empty, account);

			Assert.Equal(LoginResult.Success, accounts.LogOff());
			Assert.Equal(LoginResult.Failed, accounts.Login("ann@example.org", "wrong"));
			Assert.Equal(LoginResult.Success, accounts.Login("ann@example.org", "secret1"));
			Assert.Equal(account, application.ApplicationUserInstance.AccountId);
			Assert.Equal("Ann Smit", application.ApplicationUserInstance.FullName);
		}
	}
}
