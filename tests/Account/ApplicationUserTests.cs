using System;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;
using Xunit;

namespace Tests.Account
{
	// The signed-in user of the running app, kept in that app's settings (encrypted) as the account service and the
	// login screens keep it, and read back through AppData.Services as the program reads it. The services are
	// registered as their [ServiceRegistration] says: the program's own scan stops at the attribute's hidden string.
	[Collection("Device")]
	public class ApplicationUserTests
	{
		[Fact]
		public void TheSignedInUserKeptInTheAppsSettingsReadsBack()
		{
			ServiceLocator.Default.RegisterType(typeof(ICMSDataService), typeof(CMSDataService), null, RegistrationType.Singleton);
			ServiceLocator.Default.RegisterType(typeof(IApplicationService), typeof(ApplicationService), null, RegistrationType.Singleton);
			var userId = Guid.NewGuid();
			AppData.Services.IApplicationService.SetCurrentApplication(new ApplicationInfo { Id = Guid.NewGuid(), DrawingNo = "1000AC", ApplicationUser = userId.ToString() });

			AppData.Services.IApplicationSettingsService.SaveApplicationUser(new ApplicationUser { Id = userId, FullName = "Ann Smit", AuthorizationLevel = 2 });

			ApplicationUser user = AppData.Services.IApplicationSettingsService.LoadApplicationUser();
			Assert.Equal("Ann Smit", user.FullName);
			Assert.Equal(2, user.AuthorizationLevel);
			Assert.True(AppData.Services.IApplicationSettingsService.IsUserAuthorized());
		}
	}
}
