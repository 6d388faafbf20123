/*
 * Declares the content back end. It can set its URL and fetch an application by code and
 * credentials or by id and version. It also fetches data, updates, content and images since a
 * ulong modified value, and it raises progress events.
 */
using System;
using System.Data;
using Pelvedor;

namespace A
{
	internal interface IContentService
	{
		void SetServiceUrl(string url);

		DataSet GetApplication(string appCode, string userName, string password);

		DataSet GetApplication(Guid applicationId, string version);

		DataSet GetApplicationData(Guid applicationId, ulong modified, bool full);

		DataSet GetUpdates(ulong modified);

		DataSet GetApplicationByCode(string appCode);

		DataSet GetContent(string appCode, ulong modified);

		DataSet GetImages(string appCode, ulong modified);

		event TransferProgressDelegate TransferProgress;

		event ProgressCallback Progress;
	}
}
