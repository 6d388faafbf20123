/*
 * X and G take a DataSet and an ApplicationInfo and return bool. Q outputs an AMDeploymentInfo.
 */
using System;
using System.Data;
using Pelvedor;
using Android.Content;

namespace A
{
	internal interface WUT
	{
		bool X(DataSet H, ApplicationInfo T);
		bool G(DataSet H, ApplicationInfo T);
		void U(ApplicationInfo H, Action T);
		void Q(ApplicationInfo H, out Pelvedor.DataModel.AMDeploymentInfo T);
	}
}
