/*
 * Contract for setting up a data client, downloading files, importing or merging DataSets, and
 * returning an updated application through an out parameter.
 */
using System.Collections.Generic;
using System.Data;

namespace Pelvedor.Core
{
	internal interface IApplicationDataService
	{
		IDataServiceClient Client { get; set; }
		void Initialize();
		List<string> DownloadFiles(string path, ProgressCallback progress = null, bool force = false);
		int ImportData(DataSet data, ApplicationInfo application);
		int MergeData(DataSet source, DataSet target);
		void UpdateApplication(ApplicationInfo current, out ApplicationInfo updated);
	}
}
