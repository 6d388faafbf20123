using System;
using System.Collections.Generic;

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
	}
}
