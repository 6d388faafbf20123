/*
 * Picks one text out of a string of language-tagged entries, using a regex whose group 1 holds a
 * language code and group 2 the text, matched against System.L.Language; when nothing matches, RX
 * defers to the optional fallback.
 */
using System;
using System.Text.RegularExpressions;

namespace A
{
	internal sealed class QBG : ERG
	{
		private string localizedText;

		private ERG fallback;

		public ERG DefaultValue
		{
			get
			{
				return this.fallback;
			}
			set
			{
				this.fallback = value;
			}
		}

		public QBG(string text)
		{
			MatchCollection matchCollection = Regex.Matches(text, QRM.X(488268));
			int num = 0;
			while (num < matchCollection.Count)
			{
				string language = matchCollection[num].Groups[1].Value.ToLower();
				string currentLanguage = System.L.Language;
				if (!string.IsNullOrEmpty(currentLanguage))
				{
					currentLanguage = currentLanguage.ToLower();
					// An exact match wins and ends the scan; a match on the first two characters
					// only is kept but overwritten by later ones, so "en-us" against "en-gb"
					// entries keeps the last "en" entry.
					if (currentLanguage == language)
					{
						this.localizedText = matchCollection[num].Groups[2].Value;
						return;
					}
					if (language.Substring(0, 2) == currentLanguage.Substring(0, 2))
					{
						this.localizedText = matchCollection[num].Groups[2].Value;
					}
				}
				num++;
			}
		}

		public string AX()
		{
			string result;
			// Without a match this gives an empty string, while RX gives the fallback's value or
			// null.
			if ((result = this.localizedText) == null)
			{
				result = string.Empty;
			}
			return result;
		}

		object ERG.RX(object Z)
		{
			if (this.localizedText != null)
			{
				return this.localizedText;
			}
			if (this.DefaultValue != null)
			{
				return this.DefaultValue.RX(Z);
			}
			return null;
		}
	}
}
