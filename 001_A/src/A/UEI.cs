/*
 * Declares a single member, N, that receives a Pelvedor Style to apply or handle.
 */
using Pelvedor;

namespace A
{
	internal interface UEI
	{
		void N(Style style);
	}
}
