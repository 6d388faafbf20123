namespace A
{
	internal static partial class RAG
	{
		static readonly object tableLock = new object();
		static KAG table;
		static string tableLanguage;

		/// <summary>
		/// The text table of the current language (<see cref="System.L.Language"/>), filled by
		/// <see cref="KAG.R"/> on first use and again after the language changed.
		/// </summary>
		internal static KAG I
		{
			get
			{
				var language = System.L.Language;
				lock (tableLock)
				{
					if (table == null || tableLanguage != language)
					{
						var loaded = new KAG();
						loaded.R(language);
						table = loaded;
						tableLanguage = language;
					}
					return table;
				}
			}
		}

		/// <summary>
		/// A text table of one language: a copy of <see cref="System.L.Translations"/>, which it
		/// extends; <see cref="R"/> passes each pair of the chosen language to <see cref="V"/>.
		/// </summary>
		internal sealed partial class KAG : System.L.Translations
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
