namespace A
{
	internal static partial class RMR
	{
		/// <summary>
		/// A text table of one language: a copy of <see cref="System.L.Translations"/>, which it
		/// extends; <see cref="KMR.R"/> passes each pair of the chosen language to <see cref="I"/>.
		/// </summary>
		internal sealed partial class KMR : System.L.Translations
		{
			/// <summary>
			/// Stores one pair as <see cref="System.L.Translations.Add"/> does.
			/// </summary>
			public void I(string key, string text)
			{
				Add(key, text);
			}
		}
	}
}
