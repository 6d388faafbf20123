using System;
using Pelvedor;
using Xunit;
using LoginResult = Pelvedor.Environment.LoginResult;

namespace Tests.Account
{
	// The app's users against the app builder's server (stubs/AppServer), through the account service as the login (84),
	// profile (85, with the account's deletion), change and forgotten password (86, 87), registration (88) and verification (89) screens call it.
	[Collection("Device")]
	public class SignInTests
	{
		static Pelvedor.Services.IApplicationUserAccountService Accounts => AppData.Services.IApplicationUserAccountService;

		[Fact]
		public void RegistrationSendsACodeThatVerifiesTheAccount()
		{
			using var server = new ServerHost(new AppDefinition());
			var application = server.Connect();
			string error = null;

			Assert.True(Accounts.SignUp("ann@example.org", "secret1", "Ann Smit", "0612345678", null));
			Assert.False(Accounts.Verify("000000", (status, title, message) => error = message));
			Assert.Equal("The verification code is not correct.", error);
			Assert.True(Accounts.Verify(server.Code("ann@example.org"), null));
			Assert.NotEqual(Guid.Empty, application.ApplicationUserInstance.AccountId);
			Assert.False(Accounts.SignUp("ann@example.org", "other12", "Ann", "", (status, title, message) => error = message));
			Assert.Equal("This e-mail address is registered already.", error);
		}

		[Fact]
		public void AUserSignsInWithTheRightPasswordOnly()
		{
			using var server = new ServerHost(new AppDefinition());
			var application = server.Connect();
			var account = server.SignUp("ann@example.org");
			Assert.True(Accounts.SignUp("bob@example.org", "secret2", "Bob", "", null));

			Assert.Equal(LoginResult.Success, Accounts.LogOff());
			Assert.Equal(LoginResult.Failed, Accounts.Login("ann@example.org", "wrong"));
			Assert.Equal(LoginResult.PendingVerification, Accounts.Login("bob@example.org", "secret2"));
			Assert.Equal(LoginResult.Success, Accounts.Login("ann@example.org", "secret1"));
			Assert.Equal(account, application.ApplicationUserInstance.AccountId);
			Assert.Equal("Ann Smit", application.ApplicationUserInstance.FullName);
			Assert.Equal(account, AppData.Services.IApplicationSettingsService.LoadApplicationUser().AccountId);
		}

		[Fact]
		public void TheProfileChangesAndTheUserSignsOut()
		{
			using var server = new ServerHost(new AppDefinition());
			var application = server.Connect();
			server.SignUp("ann@example.org");

			Assert.True(Accounts.UpdateUserProfile("Ann Jansen", "ann@example.org", "0687654321"));
			application.ApplicationUserInstance.Update().Wait();
			Assert.Equal("Ann Jansen", application.ApplicationUserInstance.FullName);
			Assert.Equal("0687654321", application.ApplicationUserInstance.PhoneNumber);

			Assert.Equal(LoginResult.Success, Accounts.LogOff());
			application.ApplicationUserInstance.Update().Wait();
			Assert.Equal(Guid.Empty, application.ApplicationUserInstance.AccountId);
		}

		[Fact]
		public void AUserDeletesTheAccount()
		{
			using var server = new ServerHost(new AppDefinition());
			server.Connect();
			server.SignUp("ann@example.org");

			Assert.True(Accounts.DeletePelvedorUserAccount());
			Assert.Equal(LoginResult.Failed, Accounts.Login("ann@example.org", "secret1"));
		}

		[Fact]
		public void AChangedPasswordIsTheOneThatSignsIn()
		{
			using var server = new ServerHost(new AppDefinition());
			server.Connect();
			server.SignUp("ann@example.org");

			Assert.False(Accounts.ChangePassword("wrong", "secret9").Success);
			Assert.True(Accounts.ChangePassword("secret1", "secret9").Success);
			Accounts.LogOff();
			Assert.Equal(LoginResult.Failed, Accounts.Login("ann@example.org", "secret1"));
			Assert.Equal(LoginResult.Success, Accounts.Login("ann@example.org", "secret9"));
		}

		[Fact]
		public void AForgottenPasswordIsReplacedByOneTheServerSends()
		{
			using var server = new ServerHost(new AppDefinition());
			server.Connect();
			server.SignUp("ann@example.org");
			Accounts.LogOff();

			Assert.False(Accounts.ResetPassword("nobody@example.org"));
			Assert.True(Accounts.ResetPassword("ann@example.org"));
			var sent = System.Text.RegularExpressions.Regex.Match(server.Log, @"new password for ann@example.org: (\w+)").Groups[1].Value;
			Assert.Equal(LoginResult.Failed, Accounts.Login("ann@example.org", "secret1"));
			Assert.Equal(LoginResult.PendingPasswordReset, Accounts.Login("ann@example.org", sent));
		}
	}
}
