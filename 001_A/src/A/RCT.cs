/*
 * One method, H, which takes a Pelvedor.PropertyBag.
 */
using Pelvedor;

namespace A
{
	internal interface RCT
	{
		void H(Pelvedor.PropertyBag H);
	}
}
