using System;

namespace Pelvedor
{
	/// <summary>
	/// The app's texts in the device language: Texts["Retry later"] and Strings["Retry later"]
	/// are the translation that L.S holds for that English text.
	/// </summary>
	internal static class Localization
	{
		internal static L.Translations Texts
		{
			get { return L.S; }
		}

		internal static L.Translations Strings
		{
			get { return L.S; }
		}
	}
}
