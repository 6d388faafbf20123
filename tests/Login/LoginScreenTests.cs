using Xunit;

namespace Tests.Login
{
	// The account screens, each from its template in the app's assets (Widgets/Login, Widgets/CustomerCard), reached as a
	// user reaches them on a fresh device.
	public class LoginScreenTests
	{
		// The login screen shows its fields and buttons (the controls panel, as when the app offers its own accounts).
		[Fact]
		public void LoginShowsItsFieldsAndButtons()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Account", "UserLogin", "ShowLoginControls=true");
			using var device = new Device(app);

			var output = device.Run("click Account", "tree");

			Assert.Contains("DWLabel \"Email address\"", output);
			Assert.Contains("DWLabel \"Password\"", output);
			Assert.Contains("DWButton \"Log in\"", output);
			Assert.Contains("DWButton \"Register\"", output);
			Assert.DoesNotContain("AMSetupControls errored", output);
		}

		// "Forgot your password?" opens the request form over the login screen.
		[Fact]
		public void ForgotPasswordOpensTheRequestForm()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Account", "UserLogin", "ShowLoginControls=true");
			using var device = new Device(app);

			var output = device.Run("click Account", "click Forgot your password?", "tree");

			Assert.Contains("TextView \"Forgot password\"", output);
			Assert.Contains("DWButton \"Request a new password\"", output);
		}

		// Register opens the sign-up form.
		[Fact]
		public void RegisterOpensTheSignUpForm()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Account", "UserLogin", "ShowLoginControls=true");
			using var device = new Device(app);

			var output = device.Run("click Account", "click Register", "tree");

			Assert.Contains("DWLabel \"Full name\"", output);
			Assert.Contains("DWLabel \"Phone\"", output);
			Assert.Contains("DWSwitch", output);
		}

		[Fact]
		public void ChangePasswordShowsItsThreeFields()
		{
			var app = new AppDefinition();
			app.Add(AppDefinition.Menu, "Password", "__UserRegistrationChangePassword");
			using var device = new Device(app);

			var output = device.Run("click Password", "tree");

			Assert.Contains("DWLabel \"Current password\"", output);
			Assert.Contains("DWLabel \"New password\"", output);
			Assert.Contains("DWLabel \"Confirm new password\"", output);
			Assert.Contains("DWButton \"Change password\"", output);
		}
	}
}
