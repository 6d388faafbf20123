/*
 * Declares a contract holding an XHU client, where G returns a string list and its callback and
 * refresh flag are optional. D and Z return ints from DataSet input, and Y returns a second
 * ApplicationInfo through an out parameter.
 */
using System.Data;
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	internal interface UVI
	{
		XHU Client { get; set; }

		void V();

		List<string> G(string s, ProgressCallback callback = null, bool refreshMode = false);

		int D(DataSet data, ApplicationInfo extra);

		int Z(DataSet data, DataSet extra);

		void Y(ApplicationInfo data, out ApplicationInfo extra);
	}
}
