using System;
using System.Collections.Generic;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// ApplicationInfo's members under the names of the script scopes.
	/// </summary>
	public partial class ApplicationInfo
	{
		/// <summary>GetWebserviceByName and FindByVariableName under the names of the script scopes (WsScope, RootScope).</summary>
		internal AMWebservice TryGetWebservice(string name, StringComparison comparison)
		{
			return GetWebserviceByName(name, comparison);
		}

		internal ApplicationItem TryGetWidget(string name, GetWidgetOptions options)
		{
			return FindByVariableName(name);
		}
	}
}
