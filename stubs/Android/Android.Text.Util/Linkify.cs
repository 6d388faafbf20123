// Stand-in for Mono.Android's Android.Text.Util.Linkify: finds web addresses, e-mail addresses and phone numbers in
// text and marks each with a URLSpan (http://, mailto:, tel:), as TextView.AutoLinkMask asks.
using System.Text.RegularExpressions;
using Android.Text.Style;

namespace Android.Text.Util
{
	public partial class Linkify : Java.Lang.Object
	{
		static readonly Regex WebUrl = new Regex(@"\b((https?|rtsp)://[^\s<>""]+|www\.[^\s<>""]+\.[a-z]{2,}[^\s<>""]*|[a-z0-9-]+(\.[a-z0-9-]+)*\.(com|org|net|edu|gov|info|io|nl|de|be|fr|uk|eu)(/[^\s<>""]*)?)", RegexOptions.IgnoreCase);
		static readonly Regex Email = new Regex(@"\b[a-z0-9._%+-]+@[a-z0-9.-]+\.[a-z]{2,}\b", RegexOptions.IgnoreCase);
		static readonly Regex Phone = new Regex(@"(\+?\d[\d\s().-]{5,}\d)");

		public static bool AddLinks(ISpannable text, MatchOptions mask)
		{
			if (mask == 0)
				return false;
			string value = text.ToString();
			bool found = false;
			if ((mask & MatchOptions.EmailAddresses) != 0)
				found |= Mark(text, value, Email, "mailto:");
			if ((mask & MatchOptions.WebUrls) != 0)
				found |= Mark(text, value, WebUrl, "http://");
			if ((mask & MatchOptions.PhoneNumbers) != 0)
				found |= Mark(text, value, Phone, "tel:");
			return found;
		}

		// Marks each match that no earlier link covers; a web address without a scheme gets http://.
		static bool Mark(ISpannable text, string value, Regex pattern, string scheme)
		{
			SpannableStringInternal spans = text as SpannableStringInternal;
			bool found = false;
			foreach (Match match in pattern.Matches(value))
			{
				if (spans != null && spans.GetSpans<URLSpan>(match.Index, match.Index + match.Length).Length > 0)
					continue;
				string url = match.Value.TrimEnd('.', ',', ')', ';');
				if (scheme != "http://" || !Regex.IsMatch(url, "^[a-z]+://", RegexOptions.IgnoreCase))
					url = scheme + (scheme == "tel:" ? Regex.Replace(url, @"[^\d+]", "") : url);
				text.SetSpan(new URLSpan(url), match.Index, match.Index + match.Value.TrimEnd('.', ',', ')', ';').Length, SpanTypes.ExclusiveExclusive);
				found = true;
			}
			return found;
		}
	}
}
