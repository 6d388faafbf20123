// LIN is the name that copies of the framework in A/ (AppEngine, IPN, WML) give to the application update
// service: IPN, the ApplicationDeploymentService copy, takes it with QIN in its constructor, and AppEngine sets its
// Client and runs its update as MitaDexManager does. The alias makes both names one interface,
// Pelvedor.Services.IApplicationUpdateService, and the part below gives its members the names that the copies call.
global using LIN = Pelvedor.Services.IApplicationUpdateService;

using System.Collections.Generic;
using System.Data;

namespace Pelvedor.Services
{
	/// <summary>
	/// The members of <see cref="IApplicationUpdateService"/> under the names that the copies give them: I checks for
	/// an update, X merges content updates into an application, Y merges one data set into another.
	/// </summary>
	internal partial interface IApplicationUpdateService
	{
		List<string> I(string drawingNumber, ProgressCallback progressCallback = null, bool forceFullUpdate = false)
			=> CheckForUpdate(drawingNumber, progressCallback, forceFullUpdate);

		int X(DataSet dsContentUpdates, ApplicationInfo app) => MergeContent(dsContentUpdates, app);

		int Y(DataSet dsSource, DataSet dsUpdates) => MergeDataSet(dsSource, dsUpdates);
	}
}
