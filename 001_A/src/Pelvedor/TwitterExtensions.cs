using System;
using System.Text.RegularExpressions;

namespace Pelvedor
{
	/// <summary>
	/// Text helpers for Twitter: the account name as a request parameter, and tweet text as HTML
	/// with its links, mentions and hashtags clickable.
	/// </summary>
	internal static class TwitterExtensions
	{
		static readonly Regex UrlPattern = new Regex(@"\b(https?://[^\s<]+)", RegexOptions.IgnoreCase);
		static readonly Regex MentionPattern = new Regex(@"(^|[^\w@/])@(\w{1,15})\b");
		static readonly Regex HashtagPattern = new Regex(@"(^|[^\w&/])#(\w+)");

		/// <summary>
		/// "@Name " becomes "Name", escaped for a query string; null or blank gives an empty string.
		/// </summary>
		internal static string EscapeTwitterUsername(this string username)
		{
			if (string.IsNullOrWhiteSpace(username))
				return string.Empty;
			return Uri.EscapeDataString(username.Trim().TrimStart('@'));
		}

		/// <summary>
		/// The tweet text with links as anchors, @mentions linked to the account and #hashtags to
		/// their search; null gives an empty string.
		/// </summary>
		internal static string ParseTweet(this string text)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;
			var html = UrlPattern.Replace(text, m => string.Format("<a href=\"{0}\">{0}</a>", m.Groups[1].Value));
			html = MentionPattern.Replace(html, m => string.Format("{0}<a href=\"https://twitter.com/{1}\">@{1}</a>", m.Groups[1].Value, m.Groups[2].Value));
			html = HashtagPattern.Replace(html, m => string.Format("{0}<a href=\"https://twitter.com/hashtag/{1}\">#{1}</a>", m.Groups[1].Value, m.Groups[2].Value));
			return html;
		}
	}
}
