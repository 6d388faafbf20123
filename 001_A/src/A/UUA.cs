using System;
using System.Reflection;
using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
	/// <summary>
	/// <see cref="DataManager"/> under the names that a copy of the framework in this folder gives its members
	/// (the favourites store and DAN): arm reads a local CMS list by its id, Z saves a list, finds a property of
	/// a type by name, or reads a field of a content item.
	/// </summary>
	internal static class UUA
	{
		internal static CMSList arm(Guid id)
		{
			return DataManager.GetLocalCmsList(id);
		}

		internal static void Z(CMSList list)
		{
			DataManager.SaveCmsList(list);
		}

		internal static PropertyInfo Z(Type type, string propertyName)
		{
			return DataManager.GetProperty(type, propertyName);
		}

		internal static object Z<TCMSContent>(TCMSContent instance, Pelvedor.DataModel.AMDataField field) where TCMSContent : CMSListContent
		{
			return DataManager.GetValue(instance, field);
		}
	}
}
