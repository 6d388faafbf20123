/*
 * Six H overloads accept content, a string, a PropertyBag, a CMSList or lists. T takes a string.
 */
using Pelvedor;

namespace A
{
	internal interface LCT
	{
		void H(CMSListContent H);
		void H(string H);
		void H(Pelvedor.PropertyBag H);
		void H(Pelvedor.CMSList H);
		void H(System.Collections.Generic.List<string> H);
		void H(System.Collections.Generic.List<Pelvedor.PropertyBag> H);
		void T(string H);
	}
}
