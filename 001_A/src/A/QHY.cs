/*
 * Single method H that takes one CMSListContent and returns nothing.
 */
using Pelvedor;

namespace A
{
	internal interface QHY
	{
		void H(CMSListContent H);
	}
}
