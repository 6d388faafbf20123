/*
 * Couples a CMSList definition with a predicate over CMSListContent and a boolean flag Y.
 */
using System;
using Pelvedor;

namespace A
{
	internal interface NRA
	{
		Func<CMSListContent, bool> H { get; }
		bool Y { get; }
		Pelvedor.CMSList ListDefinition { get; }
	}
}
