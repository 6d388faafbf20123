/*
 * Declares storing a DataSet for an ApplicationInfo by insert or update, resetting with a
 * completion callback, and reading an SGJ schema via out.
 */
using Pelvedor;
using Pelvedor.Services.Repositories;
using System;
using System.Data;

namespace A
{
	#region interface
	internal interface ISchemaStore
	{
		bool Insert(DataSet data, ApplicationInfo application);

		bool Update(DataSet data, ApplicationInfo application);

		void Reset(ApplicationInfo application, Action onCompleted);

		void GetSchema(ApplicationInfo application, out SGJ schema);
	} 
	#endregion
}
