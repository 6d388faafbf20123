// Stand-in for Mono.Android's Android.Text.Html: turns HTML into styled text as the device does for the tags that
// matter here: line and paragraph breaks (br, p, div, h1-h6, li), links (a href, as URLSpan) and underline (u);
// other tags are dropped, entities decoded and white space collapsed.
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Android.Text.Style;

namespace Android.Text
{
	public partial class Html : Java.Lang.Object
	{
		static readonly Regex Tag = new Regex(@"<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>|<!--.*?-->", RegexOptions.Singleline);
		static readonly Regex Href = new Regex(@"href\s*=\s*(""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);

		Html()
		{
		}

		public static ISpanned FromHtml(string source)
		{
			return FromHtml(source, FromHtmlOptions.ModeLegacy);
		}

		public static ISpanned FromHtml(string source, FromHtmlOptions flags)
		{
			SpannableStringBuilder result = new SpannableStringBuilder();
			System.Collections.Generic.Stack<System.Tuple<string, int, string>> open = new System.Collections.Generic.Stack<System.Tuple<string, int, string>>();
			int position = 0;
			string paragraph = flags == FromHtmlOptions.ModeLegacy ? "\n\n" : "\n";
			source = source ?? string.Empty;
			foreach (Match match in Tag.Matches(source))
			{
				AppendText(result, source.Substring(position, match.Index - position));
				position = match.Index + match.Length;
				if (match.Value.StartsWith("<!--"))
					continue;
				string name = match.Groups[2].Value.ToLowerInvariant();
				bool closing = match.Groups[1].Value == "/";
				switch (name)
				{
					case "br":
						result.Append("\n");
						break;
					case "p":
					case "div":
					case "h1":
					case "h2":
					case "h3":
					case "h4":
					case "h5":
					case "h6":
					case "ul":
					case "ol":
					case "blockquote":
						BreakParagraph(result, paragraph);
						break;
					case "li":
						if (!closing)
							BreakParagraph(result, "\n");
						break;
					case "a":
					case "u":
						if (!closing)
						{
							Match href = Href.Match(match.Groups[3].Value);
							string url = href.Success ? WebUtility.HtmlDecode(href.Groups[2].Success ? href.Groups[2].Value : href.Groups[3].Success ? href.Groups[3].Value : href.Groups[4].Value) : null;
							open.Push(System.Tuple.Create(name, result.Length(), url));
						}
						else if (open.Count > 0 && open.Peek().Item1 == name)
						{
							System.Tuple<string, int, string> start = open.Pop();
							if (start.Item2 < result.Length() && (name == "u" || start.Item3 != null))
								result.SetSpan(name == "u" ? (Java.Lang.Object)new UnderlineSpan() : new URLSpan(start.Item3), start.Item2, result.Length(), SpanTypes.ExclusiveExclusive);
						}
						break;
				}
			}
			AppendText(result, source.Substring(position));
			return result;
		}

		// Text between tags: white space collapses to one space, as a browser shows it.
		static void AppendText(SpannableStringBuilder result, string text)
		{
			if (text.Length == 0)
				return;
			string plain = WebUtility.HtmlDecode(Regex.Replace(text, @"\s+", " "));
			if (plain.StartsWith(" ") && (result.Length() == 0 || result.CharAt(result.Length() - 1) == '\n' || result.CharAt(result.Length() - 1) == ' '))
				plain = plain.Substring(1);
			result.Append(plain);
		}

		static void BreakParagraph(SpannableStringBuilder result, string separator)
		{
			if (result.Length() == 0)
				return;
			int newlines = 0;
			for (int i = result.Length() - 1; i >= 0 && result.CharAt(i) == '\n'; i--)
				newlines++;
			if (newlines < separator.Length)
				result.Append(separator.Substring(newlines));
		}
	}
}
