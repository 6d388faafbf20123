using System;
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// <see cref="LinqExtensions"/> under the name that copies in this folder (DataTableMerger) and the video
	/// screens of Pelvedor give it: N is IndexOf, the position of a text in a sequence under a comparison, or -1.
	/// </summary>
	internal static class SDI
	{
		internal static int N(IEnumerable<string> source, string value, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
		{
			return LinqExtensions.IndexOf(source, value, comparison);
		}
	}
}
