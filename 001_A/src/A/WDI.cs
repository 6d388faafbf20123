using System;
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="DataExtensions"/> under the names that copies of the framework in this folder call it by (the files
	/// whose hidden strings are WEB's): Z reads a list or a dictionary with a default (GetOrDefault).
	/// </summary>
	internal static class WDI
	{
		internal static T Z<T>(IList<T> list, int index, T defaultValue = default(T))
		{
			return DataExtensions.GetOrDefault(list, index, defaultValue);
		}

		internal static TValue Z<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
		{
			return DataExtensions.GetOrDefault(dictionary, key, defaultValue);
		}
	}
}
