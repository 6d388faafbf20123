// QVI is the name that copies of the framework in this folder (NAI, SBI, XSI, CmsItemList) give to the CMS data
// service: the alias makes both names one interface, Pelvedor.Services.ICMSDataService. The copies renamed its
// members: UU and IU read a list's data fields and data table, QU and LU resolve its related and external
// related lists, NU gets a list by its id, RU loads a list from file and VU saves it.
global using QVI = Pelvedor.Services.ICMSDataService;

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

		internal static CMSList NU(this ICMSDataService service, Guid cmsListId)
		{
			return service.GetCMSListById(cmsListId);
		}

		internal static bool RU(this ICMSDataService service, object cmsList)
		{
			return service.LoadCMSListFromFile(cmsList);
		}

		internal static void VU(this ICMSDataService service, CMSList cmsList)
		{
			service.SaveCMSListToFile(cmsList);
		}
	}
}
