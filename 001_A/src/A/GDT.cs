/*
 * One method, H, which takes a CMSListContent and returns nothing.
 */
using Pelvedor;

namespace A
{
	internal interface GDT
	{
		void H(CMSListContent H);
	}
}
