using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pelvedor.Scripting;

namespace Pelvedor
{
	/// <summary>
	/// A row as scripts see it (e.g. the "beacon" variable of the iBeacon list): a name reads and writes the
	/// column property of that name (ignoring case) when there is one, else the extra field.
	/// </summary>
	internal partial class CMSListContent : IScriptableProperties
	{
		public object GetProperty(string name)
		{
			return GetValue(name);
		}

		public void SetProperty(string name, object value)
		{
			var property = ColumnProperty(name);
			if (property != null && property.CanWrite)
			{
				property.SetValue(this, value, null);
				return;
			}
			this[name] = value;
		}

		public Type GetPropertyType(string name)
		{
			var property = ColumnProperty(name);
			if (property != null)
			{
				return property.PropertyType;
			}
			var value = this[name];
			return value == null ? null : value.GetType();
		}

		public MethodInfo GetMethod(string name, List<Type> types)
		{
			// Script methods of the row's class: an exact match of the argument types first, else one that converts.
			return GetType().FindScriptMethod(name, types, true) ?? GetType().FindScriptMethod(name, types, false);
		}

		PropertyInfo ColumnProperty(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(p => p.GetIndexParameters().Length == 0 && p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
