namespace A
{
	internal static partial class XRY
	{
		static readonly object tableLock = new object();
		static HRY table;
		static string tableLanguage;

		/// <summary>
		/// The text table of the current language (<see cref="System.L.Language"/>), filled by
		/// <see cref="HRY.V"/> on first use and again after the language changed.
		/// </summary>
		internal static HRY V
		{
			get
			{
				var language = System.L.Language;
				lock (tableLock)
				{
					if (table == null || tableLanguage != language)
					{
						var loaded = new HRY();
						loaded.V(language);
						table = loaded;
						tableLanguage = language;
					}
					return table;
				}
			}
		}

		/// <summary>
		/// A text table of one language: a copy of <see cref="System.L.Translations"/>, which it
		/// extends; <see cref="HRY.V"/> passes each pair of the chosen language to <see cref="Y"/>.
		/// </summary>
		internal sealed partial class HRY : System.L.Translations
		{
			/// <summary>
			/// Stores one pair as <see cref="System.L.Translations.Add"/> does.
			/// </summary>
			public void Y(string key, string text)
			{
				Add(key, text);
			}
		}
	}
}
