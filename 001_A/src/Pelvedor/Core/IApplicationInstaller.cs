/*
 * Contract to check and run installs from a DataSet, uninstall with a completion callback, and
 * report deployment status through an out parameter.
 */
using System;
using System.Data;

namespace Pelvedor.Core
{
	internal interface IApplicationInstaller
	{
		bool CanInstall(DataSet data, ApplicationInfo application);
		bool Install(DataSet data, ApplicationInfo application);
		void Uninstall(ApplicationInfo application, Action completed);
		void GetStatus(ApplicationInfo application, out DataModel.AMDeploymentInfo status);
	}
}
