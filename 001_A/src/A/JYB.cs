/*
 * Holds a settable SWC Client; D maps a path, an optional progress callback and a force flag to
 * strings; N and Q return Int32; T returns an ApplicationInfo through an out parameter.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Pelvedor;
using Pelvedor.Services;
using Task = System.Threading.Tasks.Task;

namespace A{
	internal interface JYB
	{
		SWC Client { get; set; }
		void G();
		List<String> D(String path, ProgressCallback progress = null, Boolean force = false);
		Int32 N(DataSet data, ApplicationInfo info);
		Int32 Q(DataSet source, DataSet target);
		void T(ApplicationInfo source, out ApplicationInfo result);
	}
}
