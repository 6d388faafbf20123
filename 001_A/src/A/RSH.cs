/*
 * One method, H, which takes a Pelvedor Style.
 */
using Pelvedor;

namespace A
{
	internal interface RSH
	{
		void H(Style H);
	}
}
