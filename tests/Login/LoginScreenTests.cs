using Xunit;

namespace Tests.Login
{
	// The account screens, each from its template in the app's assets (Widgets/Login, Widgets/CustomerCard), reached as a
	// user reaches them on a fresh device, against the app builder's server (stubs/AppServer).
	public class LoginScreenTests
	{
		static readonly string[] SignIn = { "click Account", "type DWTextField[0] ann@example.org", "type DWTextField[1] secret1", "click Log in" };

		static Device Start(ServerHost server, string widget = "UserLogin")
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Account", widget, "ShowLoginControls=true");
			return server.Device(app);
		}

		// Job 84: the login screen shows its fields and buttons; a registered user's e-mail and password sign in, and the
		// screen becomes the profile.
		[Fact]
		public void LoginShowsItsFieldsAndSignsTheUserIn()
		{
			using var server = new ServerHost(new AppDefinition());
			server.AddAccount("ann@example.org");
			using var device = Start(server);

			var output = device.Run(SignIn[0], "tree", SignIn[1], SignIn[2], SignIn[3], "tree");

			Assert.Contains("DWLabel \"Email address\"", output);
			Assert.Contains("DWButton \"Register\"", output);
			Assert.Contains("signed in: ann@example.org", server.Log);
			Assert.DoesNotContain("This kills UIThread", output);
			Tree.Shows(output, "DWLabel \"Ann Smit\"", "DWLabel \"ann@example.org\"", "DWButton \"Change password\"", "DWButton \"Sign out\"");
		}

		// Job 88: a provider's button (the Application item's LoginProviders) opens the provider's sign-in page in the modal
		// web view; the provider's user agreeing, the page leads to the app builder's result page, whose tokens the app
		// reads by script; the user is signed in, the login closes, and the item shows the profile, after a restart at once.
		[Fact]
		public void AProvidersButtonSignsTheUserIn()
		{
			using var server = new ServerHost(new AppDefinition());
			server.AddLogin("google", "ann@example.org");
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "LoginProviders", "[{\"Name\":\"google\",\"DisplayName\":\"Google\"}]");
			app.Add(AppDefinition.Menu, "Account", "Login", "ShowLoginControls=true");
			using var device = server.Device(app);

			var output = device.Run("click Account", "click DWButton[1]", "show Sign out", "tree");

			Assert.Contains("signed in with google: ann@example.org", server.Log);
			Tree.Shows(output, "DWLabel \"Ann Smit\"", "DWLabel \"ann@example.org\"", "DWButton \"Sign out\"");
			Tree.Shows(device.Run("click Account", "show Sign out"), "DWLabel \"Ann Smit\"", "DWButton \"Sign out\"");
		}

		// Job 85: Sign out, confirmed, signs the user out at the server and returns to the menu; the item shows the login again.
		[Fact]
		public void SignOutReturnsToTheMenuAndTheLogin()
		{
			using var server = new ServerHost(new AppDefinition());
			server.AddAccount("ann@example.org");
			using var device = Start(server);

			var output = device.Run(SignIn[0], SignIn[1], SignIn[2], SignIn[3], "click Sign out", "click Yes", "click Account", "tree");

			Assert.Contains("host: dialog \"\" \"Are you sure you want to sign out?\" [Yes] [No]", output);
			Assert.Contains("signed out: ann@example.org", server.Log);
			Tree.Shows(output, "DWLabel \"Email address\"", "DWButton \"Log in\"");
		}

		// Job 87: "Forgot your password?" opens the request form over the login screen; the request has the server send a
		// new password.
		[Fact]
		public void ForgotPasswordRequestsANewOne()
		{
			using var server = new ServerHost(new AppDefinition());
			server.AddAccount("ann@example.org");
			using var device = Start(server);

			var output = device.Run("click Account", "click Forgot your password?", "type DWTextField[0] ann@example.org", "click DWButton[1]");

			Assert.Contains("host: dialog \"Your password has been reset\" \"We've sent you an email with a new temporary password.\" [Ok]", output);
			Assert.Contains("new password for ann@example.org:", server.Log);
		}

		// Job 88: the "Login" widget's page is the login; its Register opens the sign-up form with the e-mail and password
		// typed; filled in, it registers the user at the server, which sends the code, and the code page opens. Back leaves
		// the code page for the sign-up form, and back again leaves that for the login.
		[Fact]
		public void RegisterSignsUpAndAsksForTheCode()
		{
			using var server = new ServerHost(new AppDefinition());
			using var device = Start(server, "Login");

			var output = device.Run("click Account", "type DWTextField[0] bob@example.org", "type DWTextField[1] secret2", "click Register",
				"type DWTextField[0] Bob", "type DWTextField[3] 0611111111", "click DWButton[1]", "show Complete registration", "back", "back", "tree");

			Assert.Matches("verification code for bob@example.org: \\d+", server.Log);
			Assert.Contains("DWButton #btnNext \"Complete registration\"", output);
			Tree.Shows(output, "DWLabel \"Email address\"", "DWButton \"Log in\"");
		}

		// Job 89: a user whose account waits for verification is sent to the code page at sign-in; the code verifies the
		// account, the login screen closes, and the item shows the profile with its "Change password".
		[Fact]
		public void TheCodeVerifiesAPendingAccount()
		{
			using var server = new ServerHost(new AppDefinition());
			server.AddAccount("ann@example.org", false);
			using var device = Start(server);

			var output = device.Run(SignIn[0], SignIn[1], SignIn[2], SignIn[3], "type editConfirmationCode 123456", "click btnNext", "click Account", "tree");

			Assert.Contains("account verified: ann@example.org", server.Log);
			Assert.DoesNotContain("\"Change password\" (gone)", output);
			Tree.Shows(output, "DWLabel \"Ann Smit\"", "DWButton \"Change password\"", "DWButton \"Sign out\"");
		}

		// Job 93: the customer card's "Log in or register" opens the login, whose Register opens the card's sign-up form; its
		// terms label opens the card's terms, and the form, filled in and the terms accepted, registers the user and opens
		// the confirmation page.
		[Fact]
		public void TheCardsSignUpShowsItsTermsAndAsksForTheCode()
		{
			using var server = new ServerHost(new AppDefinition());
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "AllowUserRegistration", "true");
			app.Item(app.Add(AppDefinition.Menu, "Card", "KlantKaart", "TermsAndConditions=<p>Points expire after a year.</p>"))["WidgetId"] = System.Guid.NewGuid().ToString();
			using var device = server.Device(app);

			var output = device.Run("click Card", "click Log in or register", "type DWTextField[0] bob@example.org", "type DWTextField[1] secret2", "click Register",
				"click I accept the terms and conditions", "tree", "back", "type DWTextField[0] Bob", "click DWSwitch[0]", "click DWButton[1]", "tree");

			Assert.Contains("DWWebView #ivLogo_7f0801e0 <about:blank> \"Points expire after a year.\"", output);
			Assert.Matches("verification code for bob@example.org: \\d+", server.Log);
			Tree.Shows(output, "EditText #editConfirmationCode", "DWButton #btnNext \"Complete registration\"");
		}

		// Job 93: the card's sign-up with an e-mail that is registered already says so and offers to reset its password.
		[Fact]
		public void TheCardsSignUpOfARegisteredAddressOffersANewPassword()
		{
			using var server = new ServerHost(new AppDefinition());
			server.AddAccount("ann@example.org");
			var app = new AppDefinition();
			app.Set(AppDefinition.ApplicationItem, "AllowUserRegistration", "true");
			app.Item(app.Add(AppDefinition.Menu, "Card", "KlantKaart"))["WidgetId"] = System.Guid.NewGuid().ToString();
			using var device = server.Device(app);

			var output = device.Run("click Card", "click Log in or register", "type DWTextField[0] ann@example.org", "type DWTextField[1] secret2", "click Register",
				"type DWTextField[0] Ann", "click DWSwitch[0]", "click DWButton[1]", "click Forgot my password");

			Assert.Contains("host: dialog \"\" \"This e-mail address is registered already.\" [Ok] [Forgot my password]", output);
			Assert.Contains("new password for ann@example.org:", server.Log);
		}

		// Job 86: Change password on the profile opens the form; the current and the new password change it at the server,
		// and the form closes.
		[Fact]
		public void ChangePasswordFromTheProfile()
		{
			using var server = new ServerHost(new AppDefinition());
			var account = server.AddAccount("ann@example.org");
			var old = account.Password;
			using var device = Start(server);

			var output = device.Run(SignIn[0], SignIn[1], SignIn[2], SignIn[3], "click Change password", "tree",
				"type DWTextField[0] secret1", "type DWTextField[1] secret9", "type DWTextField[2] secret9", "click DWButton[1]", "tree");

			Assert.Contains("DWLabel \"Confirm new password\"", output);
			Assert.NotEqual(old, account.Password);
			Tree.Shows(output, "DWLabel \"Ann Smit\"", "DWButton \"Sign out\"");
		}
	}
}
