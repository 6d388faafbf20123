namespace A
{
	internal static partial class GQZ
	{
		static readonly object tableLock = new object();
		static QQZ table;
		static string tableLanguage;

		/// <summary>
		/// The text table of the current language (<see cref="System.L.Language"/>), filled by
		/// <see cref="QQZ.H"/> on first use and again after the language changed.
		/// </summary>
		internal static QQZ H
		{
			get
			{
				var language = System.L.Language;
				lock (tableLock)
				{
					if (table == null || tableLanguage != language)
					{
						var loaded = new QQZ();
						loaded.H(language);
						table = loaded;
						tableLanguage = language;
					}
					return table;
				}
			}
		}

		/// <summary>
		/// A text table of one language: a copy of <see cref="System.L.Translations"/>, which it
		/// extends; <see cref="QQZ.H"/> passes each pair of the chosen language to <see cref="Z"/>.
		/// </summary>
		internal sealed partial class QQZ : System.L.Translations
		{
			/// <summary>
			/// Stores one pair as <see cref="System.L.Translations.Add"/> does.
			/// </summary>
			public void Z(string key, string text)
			{
				Add(key, text);
			}
		}
	}
}
