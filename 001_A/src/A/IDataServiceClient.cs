/*
 * Declares a client that returns System.Data.DataSet results. It covers full application data by
 * app code and credentials or by id and language, changes, updates and deletions since a ulong
 * version, and raw query data. The base URL comes from SetBaseUrl, and two events report transfer
 * progress.
 */
using System;
using System.Xml.Serialization;
using System.Net;
using System.Security.Cryptography.X509Certificates;

using Pelvedor;
using WebException = System.Net.WebException;
using Java.Net;

namespace A
{
	#region interface

	internal interface IDataServiceClient

	{
		void SetBaseUrl(string url);


    System.Data.DataSet GetApplicationData(string appCode, string userName, string password);


    System.Data.DataSet GetApplicationData(Guid applicationId, string language);


    System.Data.DataSet GetChanges(Guid applicationId, ulong version, bool full);


    System.Data.DataSet GetUpdates(ulong version);


    System.Data.DataSet GetData(string query);


    System.Data.DataSet GetChanges(string query, ulong version);


    System.Data.DataSet GetDeletions(string query, ulong version);


		#region properties

		event TransferProgressDelegate TransferProgress;


		event ProgressCallback Progress; 
		#endregion
	} 
	#endregion
}
