namespace A
{
	internal static partial class VWB
	{
		/// <summary>
		/// A text table of one language: a copy of <see cref="System.L.Translations"/>, which it
		/// extends; <see cref="T"/> passes each pair of the chosen language to <see cref="U"/>.
		/// </summary>
		internal sealed partial class BWB : System.L.Translations
		{
			/// <summary>
			/// Stores one pair as <see cref="System.L.Translations.Add"/> does: the first text for
			/// a key stays, an empty text removes the key.
			/// </summary>
			public void U(string key, string text)
			{
				Add(key, text);
			}
		}
	}
}
