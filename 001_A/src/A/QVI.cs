using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelvedor;
using Pelvedor.Services;

namespace A
{
	/// <summary>
	/// The members of <see cref="ICMSDataService"/> under the names that the copies give them.
	/// </summary>
	internal static class QVIExtensions
	{
		internal static List<Pelvedor.DataModel.AMDataField> UU<T>(this ICMSDataService service, CMSList<T> instance) where T : Pelvedor.DataModel.AMObject
		{
			return service.GetDataFieldsForCMSList(instance);
		}

		internal static Pelvedor.DataModel.AMDataTable IU<T>(this ICMSDataService service, CMSList<T> instance) where T : Pelvedor.DataModel.AMObject
		{
			return service.GetDataTableForCMSList(instance);
		}

		internal static ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> QU<T>(this ICMSDataService service, CMSList<T> instance) where T : Pelvedor.DataModel.AMObject
		{
			return service.ResolveRelatedCmsLists(instance);
		}

		internal static ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> LU<T>(this ICMSDataService service, CMSList<T> instance) where T : Pelvedor.DataModel.AMObject
		{
			return service.ResolveExternalRelatedCmsLists(instance);
		}
	}
}
