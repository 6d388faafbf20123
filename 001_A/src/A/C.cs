/*
 * Declares the contract for a synchronization service that works through a settable service client
 * to download files, import and merge data sets, and update application info. It also declares an
 * error callback and a status-code enum.
 */
using System.Collections.Generic;
using System.Data;

namespace A {

	internal delegate void SynchronizationErrorHandler(object exception);

	internal interface ISynchronizationService {

		IServiceClient Client{get;set;}
		void Initialize();

		/// <summary>
		/// Both progress and force have defaults, null and false, so callers may pass only the
		/// path.
		/// </summary>
		List<string> DownloadFiles(string path, Pelvedor.ProgressCallback progress = null, bool force = false);
		int Import(DataSet data, Pelvedor.ApplicationInfo info);

		int Merge(DataSet source, DataSet target);

		/// <summary>
		/// The updated application info is returned through the out parameter, not a return value.
		/// </summary>
		void Update(Pelvedor.ApplicationInfo current, out Pelvedor.ApplicationInfo updated);
	}

	internal enum StatusCode : int {
		Code1 = 1, Code3 = 3, Code5 = 5, Code6 = 6, Code13 = 13, Code15 = 15, Code16 = 16, Code17 = 17, Code18 = 18
	}
}
