// Stand-in for Mono.Android's Java.Util.Locale: a language and country, from this machine's culture.
using System.Globalization;

namespace Java.Util
{
	public sealed partial class Locale : Java.Lang.Object
	{
		public Locale(string language, string country)
		{
			Language = (language ?? string.Empty).ToLowerInvariant();
			Country = (country ?? string.Empty).ToUpperInvariant();
		}

		public static Locale Default
		{
			get
			{
				var culture = CultureInfo.CurrentCulture;
				string country = string.Empty;
				if (!culture.IsNeutralCulture && culture.Name.Length > 0)
					country = new RegionInfo(culture.Name).TwoLetterISORegionName;
				return new Locale(culture.TwoLetterISOLanguageName == "iv" ? "en" : culture.TwoLetterISOLanguageName, country);
			}
		}

		public string Language { get; }

		public string Country { get; }

		public override string ToString()
		{
			return Country.Length == 0 ? Language : Language + "_" + Country;
		}

		public override bool Equals(object obj)
		{
			return obj is Locale l && l.Language == Language && l.Country == Country;
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}
	}
}
