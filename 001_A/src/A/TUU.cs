using System.Collections;

namespace A
{
	/// <summary>
	/// Extends CW with a list, an object value and a filter-driven UVI returning Pelvedor.ApplicationItem.
	/// </summary>
	internal interface TUU : CW
	{
		System.Collections.IList CQI { get; }

		object NVI { get; }

		Pelvedor.ApplicationItem UVI(object filter);
	}
}
