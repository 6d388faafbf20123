/*
 * Declares a read-only interface with Guid, nullable date and string properties, plus a
 * string-to-CMSListContent method.
 */
using Pelvedor;
using ICSharpCode.SharpZipLib.Core;
using System;

namespace A {
	internal interface XDI {
		Guid R { get; }
		string U { get; }
		string Image { get; }
		string Description { get; }
		DateTime? Z { get; }
		string N { get; }
		string X { get; }

		CMSListContent H(string I);
	}
}
