using Pelvedor;
using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.Widgets;
using Xunit;

namespace Tests.Start
{
	// The program's own scan of the built app: the runtime fills the ServiceLocator from [ServiceRegistration], and the
	// MitaDexManager it makes runs RegisterClasses over TypeRepository.AssemblyTypes into Widget.
	public class RegistrationTests
	{
		[Fact]
		public void TheStartRegistersScreensDataConnectorsAndServices()
		{
			StartTests.StartMain();

			Assert.Equal(typeof(SlidingActivity), Widget.FindView("Menu", 15));
			Assert.Equal(typeof(EVActivities), Widget.FindView("Events"));
			Assert.Equal(typeof(CHATDataConnector), Widget.FindDataconnector("Chat", 0));
			Assert.Contains(typeof(ApplicationService), TypeRepository.AssemblyTypes);
			Assert.IsType<ApplicationService>(ServiceLocator.Default.Resolve<IApplicationService>());
			Assert.True(ServiceLocator.Default.IsTypeRegisteredAsSingleton(typeof(IApplicationService)));
		}
	}
}
