namespace HomeExplorer.Components
{
	internal static partial class SerializationManager
	{
		/// <summary>
		/// A text table of one language: a copy of <see cref="System.L.Translations"/>, which it
		/// extends; <see cref="Ser"/> passes each pair of the chosen language to <see cref="On"/>.
		/// </summary>
		internal sealed partial class BinarySerializationManager : System.L.Translations
		{
			/// <summary>
			/// Stores one pair as <see cref="System.L.Translations.Add"/> does: the first text for
			/// a key stays, an empty text removes the key.
			/// </summary>
			public void On(string key, string text)
			{
				Add(key, text);
			}
		}
	}
}
