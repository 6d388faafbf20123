using System;
using System.Reflection;
using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
	/// <summary>
	/// <see cref="DataManager"/> under the names that a copy of the framework in this folder gives its members
	/// (the favourites store and DAN): Z reads a field of a content item.
	/// </summary>
	internal static class UUA
	{
		internal static object Z<TCMSContent>(TCMSContent instance, Pelvedor.DataModel.AMDataField field) where TCMSContent : CMSListContent
		{
			return DataManager.GetValue(instance, field);
		}
	}
}
