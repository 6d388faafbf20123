/*
 * CLA exposes a list of GLA items, WB, and NP and DP events; CMA defines values H through N.
 */
using System.Collections.Generic;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface CLA<H> where H : GLA
	{
		List<H> BI { get; }
		void WB();

		event A.DataChangedHandler NP;
		event QXA DP;
	}

	internal enum CMA
	{
		H = 0,
		Y = 1,
		V,
		Q,
		U,
		R,
		I,
		N,
	}
}
