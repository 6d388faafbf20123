using System;
using System.Collections.Generic;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// GetCmsLists under the names of the copies: amn (ComponentModel, HybridBrowserHost, WidgetFoto2Control) and
	/// amm (IMI, CMSPagerFragment; IMI's lookup is the twin of ComponentModel's).
	/// </summary>
	public partial class ApplicationInfo
	{
		internal List<CMSList> amn(Guid applicationItemId)
		{
			return GetCmsLists(applicationItemId);
		}

		internal List<CMSList> amm(Guid applicationItemId)
		{
			return GetCmsLists(applicationItemId);
		}
		/// <summary>FindById under the copies' name OT (MitaDex/Remote/WidgetCatalog, VisitPublication, OVL) and BV (WidgetCatalog.2, ReferenceController).</summary>
		internal ApplicationItem OT(Guid id)
		{
			return FindById(id);
		}

		internal ApplicationItem BV(Guid id)
		{
			return FindById(id);
		}

		/// <summary>GetWebserviceByName under the copies' name OT (A/Pelvedor.cs; twin Logic/LogicContainer) and BV (WRIo, gazzo_, Scripting/FOI).
		/// The other OT forms (a list, none) are not written.</summary>
		internal AMWebservice OT(string name, StringComparison comparison)
		{
			return GetWebserviceByName(name, comparison);
		}

		internal AMWebservice BV(string name, StringComparison comparison)
		{
			return GetWebserviceByName(name, comparison);
		}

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
