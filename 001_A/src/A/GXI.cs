/*
 * Exposes a List of N items, with N limited to OXI, plus two events.
 */
using System.Collections.Generic;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface GXI<N> where N : OXI
	{
		event Pelvedor.PhotoSourceUpdatedEventHandler BXU;

		event IAI RXU;

		List<N> GZI { get; }

		void AY();
	}
}
