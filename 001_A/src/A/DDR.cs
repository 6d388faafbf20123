/*
 * Read-only view of a CMSList definition with an EE predicate over CMSListContent.
 */
using System;
using Pelvedor;

namespace A {
	internal interface DDR {
	Func<CMSListContent, bool> EE {
	get;
	}bool RE {
	get;
	}Pelvedor.CMSList ListDefinition {
	get;
	}
	}
}
