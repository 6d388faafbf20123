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
	}
}
