namespace A
{
	internal static partial class ZPA
	{
		/// <summary>
		/// A text table of one language: a copy of <see cref="System.L.Translations"/>, which it
		/// extends; <see cref="C"/> passes each pair of the chosen language to <see cref="Z"/>.
		/// </summary>
		internal sealed partial class CPA : System.L.Translations
		{
			/// <summary>
			/// Stores one pair as <see cref="System.L.Translations.Add"/> does: the first text for
			/// a key stays, an empty text removes the key.
			/// </summary>
			public void Z(string key, string text)
			{
				Add(key, text);
			}
		}
	}
}
