/*
 * Declares importing or merging a DataSet into an application, loading it with a callback, and
 * preparing BOJ state through out.
 */
using System;
using System.Data;
using Pelvedor;

namespace A
{
	internal interface IApplicationDataImporter
	{
		bool ImportData(DataSet data, ApplicationInfo application);

		bool MergeData(DataSet data, ApplicationInfo application);

		void Load(ApplicationInfo application, Action onLoaded);

		void Prepare(ApplicationInfo application, out BOJ state);
	}
}
