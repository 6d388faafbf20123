/*
 * Contract over a settable IPelvedorService client. Y returns a list of strings and takes an
 * optional progress callback and flag, V and Q return ints from DataSets, and U yields an
 * ApplicationInfo through an out parameter.
 */
using System.Collections.Generic;
using System.Data;
using Pelvedor;

namespace A
{
	internal interface PVA
	{
		Pelvedor.IPelvedorService Client { get; set; }

		void H();
		List<string> Y(string H, Pelvedor.ProgressCallback Y = null, bool V = false);
		int V(DataSet H, ApplicationInfo Y);
		int Q(DataSet H, DataSet Y);
		void U(ApplicationInfo H, out ApplicationInfo Y);
	}
}
