/*
 * Value type pairing a search filter with a delegate that supplies the search phrase.
 */
using System;

namespace A
{
	internal struct SearchContext
	{
		Pelvedor.IAMFilter filter;
		Func<string> phrase;
		internal Pelvedor.IAMFilter SerachFilter { get { return filter; } set { filter = value; } }
		/// <summary>
		/// The phrase is produced only when callers invoke this delegate.
		/// </summary>
		internal Func<string> SearchPhrase { get { return phrase; } set { phrase = value; } }
	}
}
