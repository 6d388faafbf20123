/*
 * Picks a translation from text such as "de: 'Hallo' en: 'Hello'" for the current L.Language,
 * once, in the constructor. An exact code match is taken at once and stops the loop. A match on
 * only the first two letters is kept, but a later exact match or a later prefix match replaces it.
 * Example: with "en-GB", "de" fails and "en" matches on "en", so val is "Hello".
 */
using System;
using System.Text.RegularExpressions;
using MitaDex;

namespace Pelvedor.Expressions
{
	class TranslateValue :
		IExpression
	{
		string val = null;

		public IExpression DefaultValue { get; set; }

		public TranslateValue(string translation)
		{
			var matches = Regex.Matches(translation, "([a-zA-Z]{2}-?[a-zA-Z]*) *: *'([^']*)'");

			for (int i = 0; i < matches.Count; i++)
			{
				var lang = matches[i].Groups[1].Value.ToLower();
				var actLang = L.Language;
				if (!String.IsNullOrEmpty(actLang) && actLang.ToLower() == lang)
				{
					val = matches[i].Groups[2].Value;
					return;
				}
				else if (!String.IsNullOrEmpty(actLang) && lang.Substring(0, 2) == actLang.ToLower().Substring(0, 2))
				{
					val = matches[i].Groups[2].Value;
				}
			}
		}

		public string GetTranslatedValue()
		{
			return val ?? String.Empty;
		}

		/// <summary>
		/// When no translation matched, DefaultValue is evaluated instead, and without one the
		/// result is null; GetTranslatedValue returns an empty string in that case.
		/// </summary>
		object IExpression.Evaluate(object context)
		{
			if (val != null)
				return val;

			if (DefaultValue != null)
				return DefaultValue.Evaluate(context);

			return null;
		}
	}
}
