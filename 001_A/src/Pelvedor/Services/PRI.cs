// PRI is the name that copies of the framework in A/ (WBI, 5CE871_1's DataSourceFactory, PlatformServices,
// UserProfileWidget, Numeric.ext) give to the application service: the alias makes both names one interface,
// Pelvedor.Services.IApplicationService, and the part below gives its current application the name QJ they call.
global using PRI = Pelvedor.Services.IApplicationService;

namespace Pelvedor.Services
{
	internal partial interface IApplicationService
	{
		/// <summary>
		/// <see cref="CurrentApplication"/> under the name QJ that the copies give it.
		/// </summary>
		ApplicationInfo QJ => CurrentApplication;
	}
}
