/*
 * Declares one call that loads the partner list and returns nothing.
 */
using Pelvedor;

namespace A
{
	internal interface IPartnerLoader
	{
		void LoadPartnerList();
	}
}
