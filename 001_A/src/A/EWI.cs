using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="DataExtensions"/> under the names that other copies of the framework in this folder (ZIK,
	/// LUI, DateTimeHelper, Utilities) give its members, as NDL does for others: N strips
	/// HTML tags, O decodes HTML entities, Y writes a date with its time, T the date alone, X the time alone.
	/// </summary>
	internal static class EWI
	{
		/// <summary>The item at index, or null outside the list (DataExtensions.FromIndex).</summary>
		internal static T O<T>(System.Collections.Generic.IList<T> list, int index) => DataExtensions.FromIndex(list, index);
	}
}
