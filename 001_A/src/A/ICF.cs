using System.Collections.Generic;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Helpers under the names that other copies in this folder (ColorUtils, oHF, BRF, NNF, Int_MoreD2) call them by. The
	/// twin says which: D with a dictionary and a key is its value or the default (Int_MoreD2 against
	/// Widgets/DataList/DLControl, which restores a saved data container so).
	/// </summary>
	internal static class ICF
	{
		internal static TValue D<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key)
		{
			return dictionary.GetOrDefault(key);
		}
	}
}
