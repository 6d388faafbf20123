using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// A list filter as DSK (a copy of Pelvedor.AMNotFilter) names it: <see cref="Pelvedor.IAMFilter"/> with its
	/// members renamed (T the filter function, R whether it is empty). Each BSK is an IAMFilter: the framework's
	/// members hand on to the renamed ones.
	/// </summary>
	internal interface BSK : IAMFilter
	{
		Func<CMSListContent, bool> T { get; }

		bool R { get; }

		Func<CMSListContent, bool> IAMFilter.Function
		{
			get { return T; }
		}

		bool IAMFilter.IsEmpty
		{
			get { return R; }
		}
	}
}
