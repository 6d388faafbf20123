/*
 * Describes an item with an id, image, description and optional date, plus a lookup that returns
 * CMSListContent for a string.
 */
using System;
using Pelvedor;

namespace A
{
	internal interface CYE
	{
		Guid H { get; }
		string N { get; }
		string Image { get; }
		string Description { get; }
		DateTime? U { get; }
		string X { get; }
		string C { get; }
		CMSListContent T(string I);
	}
}
