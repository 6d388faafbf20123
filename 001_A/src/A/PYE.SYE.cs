namespace A
{
	internal static partial class PYE
	{
		static readonly object tableLock = new object();
		static SYE table;
		static string tableLanguage;

		/// <summary>
		/// The text table of the current language (<see cref="System.L.Language"/>), filled by
		/// <see cref="SYE.Z"/> on first use and again after the language changed.
		/// </summary>
		internal static SYE Z
		{
			get
			{
				var language = System.L.Language;
				lock (tableLock)
				{
					if (table == null || tableLanguage != language)
					{
						var loaded = new SYE();
						loaded.Z(language);
						table = loaded;
						tableLanguage = language;
					}
					return table;
				}
			}
		}

		/// <summary>
		/// A text table of one language: a copy of <see cref="System.L.Translations"/>, which it
		/// extends; <see cref="Z"/> passes each pair of the chosen language to <see cref="I"/>.
		/// </summary>
		internal sealed partial class SYE : System.L.Translations
		{
			/// <summary>
			/// Stores one pair as <see cref="System.L.Translations.Add"/> does: the first text for
			/// a key stays, an empty text removes the key.
			/// </summary>
			public void I(string key, string text)
			{
				Add(key, text);
			}
		}
	}
}
