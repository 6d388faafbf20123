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
