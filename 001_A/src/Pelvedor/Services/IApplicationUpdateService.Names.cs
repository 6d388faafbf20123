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
