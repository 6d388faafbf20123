using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="DataManager"/> under the names that copies of the framework in this folder call it by (the files whose
	/// hidden strings are BWU's): Q is GetValue of a content's field.
	/// </summary>
	internal static class EIT
	{
		internal static object Q<TCMSContent>(TCMSContent instance, Pelvedor.DataModel.AMDataField field) where TCMSContent : CMSListContent
		{
			return DataManager.GetValue(instance, field);
		}
	}
}
