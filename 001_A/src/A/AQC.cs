/*
 * Contract for a list of GQC-derived items with two events and OE.
 */
using System.Collections.Generic;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface AQC<TItem> where TItem : GQC
	{
		event DDI WJ;

		event SLC XJ;

		List<TItem> OK
		{
			get;
		}

		void OE();
	}
}
