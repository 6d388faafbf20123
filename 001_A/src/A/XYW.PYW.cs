namespace A
{
	internal static partial class XYW
	{
		/// <summary>
		/// A text table of one language: a copy of <see cref="System.L.Translations"/>, which it
		/// extends; <see cref="G"/> passes each pair of the chosen language to <see cref="W"/>.
		/// </summary>
		internal sealed partial class PYW : System.L.Translations
		{
			/// <summary>
			/// Stores one pair as <see cref="System.L.Translations.Add"/> does: the first text for
			/// a key stays, an empty text removes the key.
			/// </summary>
			public void W(string key, string text)
			{
				Add(key, text);
			}
		}
	}
}
