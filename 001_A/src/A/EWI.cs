using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// DataExtensions.FromIndex under the name O that copies of the framework in this folder give it.
	/// </summary>
	internal static class EWI
	{
		/// <summary>The item at index, or null outside the list (DataExtensions.FromIndex).</summary>
		internal static T O<T>(System.Collections.Generic.IList<T> list, int index) => DataExtensions.FromIndex(list, index);
	}
}
