/*
 * Declares members over Pelvedor.ApplicationInfo. G yields an AMDeploymentInfo through an out
 * parameter, which every implementation must assign.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace A
{
	interface TJC
	{
		bool Y(DataSet T, Pelvedor.ApplicationInfo C);

		bool I(DataSet T, Pelvedor.ApplicationInfo C);

		void J(Pelvedor.ApplicationInfo T, System.Action C);

		void G(Pelvedor.ApplicationInfo T, out Pelvedor.DataModel.AMDeploymentInfo C);
	}
}
