namespace A
{
	internal static partial class GUZ
	{
		/// <summary>
		/// A text table of one language: a copy of <see cref="System.L.Translations"/>, which it
		/// extends; <see cref="W"/> passes each pair of the chosen language to <see cref="V"/>.
		/// </summary>
		internal sealed partial class OUZ : System.L.Translations
		{
			/// <summary>
			/// Stores one pair as <see cref="System.L.Translations.Add"/> does: the first text for
			/// a key stays, an empty text removes the key.
			/// </summary>
			public void V(string key, string text)
			{
				Add(key, text);
			}
		}
	}
}
