// HJN is the name that copies of the framework in A/ (AppEngine, KXL, IPN, UBL.ZBL) give to the application
// deployment service: IPN, the ApplicationDeploymentService copy, is registered as the HJN singleton and takes the
// application and update services in its constructor, and AppEngine resolves it where MitaDexManager resolves
// IApplicationDeploymentService. The alias makes both names one interface, and the part below gives the members
// that KXL calls their copies' names.
global using HJN = Pelvedor.Services.IApplicationDeploymentService;

using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// The members of <see cref="IApplicationDeploymentService"/> under the names that the copies give them: J
	/// processes a downloaded update, Y fetches an update and then runs the callback.
	/// </summary>
	internal partial interface IApplicationDeploymentService
	{
		void J(ApplicationInfo application, out Pelvedor.DataModel.AMDeploymentInfo deploymentInformation)
			=> ProcessUpdate(application, out deploymentInformation);

		void Y(ApplicationInfo application, Action afterUpdate) => GetUpdate(application, afterUpdate);
	}
}
