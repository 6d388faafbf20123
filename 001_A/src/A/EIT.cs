using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="DataManager"/> under the names that copies of the framework in this folder call it by (the files whose
	/// hidden strings are BWU's; the copies give one name, Q, to several of its members and the arguments tell which):
	/// Q is GetValue of a content's field, FindParentOfControllerType, GetCMSList and CreateCmsDetailView; X is
	/// CreateCmsSiblingView (LijstDetail_Fragment, a DLDetailController copy).
	/// </summary>
	internal static class EIT
	{
		internal static object Q<TCMSContent>(TCMSContent instance, Pelvedor.DataModel.AMDataField field) where TCMSContent : CMSListContent
		{
			return DataManager.GetValue(instance, field);
		}

		internal static ApplicationItem Q(ApplicationItem instance, Type controllerType, bool onlyServerItems)
		{
			return DataManager.FindParentOfControllerType(instance, controllerType, onlyServerItems);
		}

		internal static CMSList Q(ApplicationItem appItem, bool recursive, Guid? dataTableId)
		{
			return DataManager.GetCMSList(appItem, recursive, dataTableId);
		}

		internal static ApplicationItem Q(ApplicationItem parent, CMSList activeList, CMSListContent activeItem, Type controllerType)
		{
			return DataManager.CreateCmsDetailView(parent, activeList, activeItem, controllerType);
		}

		internal static ApplicationItem X(ApplicationItem parent, CMSList activeList, CMSListContent activeItem, Type controllerType)
		{
			return DataManager.CreateCmsSiblingView(parent, activeList, activeItem, controllerType);
		}
	}
}
