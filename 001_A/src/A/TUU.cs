using System.Collections;

namespace A
{
	/// <summary>
	/// Extends CW with a list, an object value and a filter-driven UVI returning XNI.
	/// </summary>
	internal interface TUU : CW
	{
		IList CQI { get; }

		object NVI { get; }

		XNI UVI(object filter);
	}
}
