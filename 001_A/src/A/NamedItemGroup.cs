/*
 * Struct pairing a name with a list of ADU items; in a default instance, Items is null.
 */
using System.Collections.Generic;

namespace A
{
	internal struct NamedItemGroup
	{
		public string Name;

		public List<ADU> Items;
	}
}
