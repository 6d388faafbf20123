using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;

namespace Pelvedor
{
	/// <summary>
	/// Helpers for values read from feeds and lists: HTML text to plain text, dates as display
	/// text in the current culture, and look-ups that fall back to a default.
	/// </summary>
	internal static class DataExtensions
	{
		static readonly Regex HtmlTag = new Regex(@"<[^>]*>", RegexOptions.Compiled);
		static readonly Regex LineBreakTag = new Regex(@"<\s*(br|/p|/div|/li)\b[^>]*>", RegexOptions.Compiled | RegexOptions.IgnoreCase);

		/// <summary>
		/// The text without its HTML tags; line breaks, paragraph and list ends become new lines.
		/// Entities are left as they are (see HtmlDecode). Null stays null.
		/// </summary>
		internal static string RemoveHtmlTags(this string html)
		{
			if (string.IsNullOrEmpty(html))
			{
				return html;
			}
			return HtmlTag.Replace(LineBreakTag.Replace(html, "\n"), string.Empty).Trim();
		}

		/// <summary>
		/// The name other parts of the app use for RemoveHtmlTags.
		/// </summary>
		internal static string StripHtml(this string html)
		{
			return RemoveHtmlTags(html);
		}

		/// <summary>
		/// Entities such as "&amp;amp;" and "&amp;#233;" as the characters they stand for.
		/// </summary>
		internal static string HtmlDecode(this string html)
		{
			return html == null ? null : WebUtility.HtmlDecode(html);
		}

		/// <summary>
		/// The value as text with &lt;, &gt;, &amp; and quotes written as entities; "" for no value.
		/// </summary>
		internal static string HtmlEncode(this object value)
		{
			return WebUtility.HtmlEncode(MitaDex.Global.DBString(value));
		}

		/// <summary>
		/// Date and time in the current culture, in figures.
		/// </summary>
		internal static string FormatDateNormal(this DateTime value)
		{
			return value.ToString("g", CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// The Dutch name of FormatDateNormal that other parts use.
		/// </summary>
		internal static string FormatDatumNormaal(this DateTime value)
		{
			return FormatDateNormal(value);
		}

		internal static string FormatDatumNormaalWithoutTime(this DateTime value)
		{
			return value.ToString("d", CultureInfo.CurrentCulture);
		}

		internal static string FormatTijd(this DateTime value)
		{
			return value.ToString("t", CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// The time alone for a moment of today, else the date in figures.
		/// </summary>
		internal static string FormatDatumOfTijd(this DateTime value)
		{
			var local = value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : value;
			return local.Date == DateTime.Today ? FormatTijd(local) : FormatDatumNormaalWithoutTime(local);
		}

		internal static string FormatDatumOfTijd(this DateTimeOffset value)
		{
			return FormatDatumOfTijd(value.LocalDateTime);
		}

		/// <summary>
		/// The moment as a Java date (what Android's intents take for times): a value of unspecified kind counts as
		/// local time.
		/// </summary>
		internal static global::Java.Util.Date ToJavaDate(this DateTime value)
		{
			var utc = value.Kind == DateTimeKind.Utc ? value : value.ToUniversalTime();
			return new global::Java.Util.Date((long)(utc - DateTime.UnixEpoch).TotalMilliseconds);
		}

		/// <summary>
		/// Display function for values of the Time data type: the time of the value, "" for no value.
		/// </summary>
		internal static string FormatTime(object value)
		{
			return value == null || value is DBNull ? string.Empty : FormatTijd(MitaDex.Global.DBDateTime(value));
		}

		/// <summary>
		/// How long ago, in whole units ("5 minutes ago", "3 hours ago", "2 days ago"); from a week on
		/// (or for a date in the future) the date itself.
		/// </summary>
		internal static string FormatDateTimeToTimePassed(this DateTime value)
		{
			var ago = DateTime.Now - (value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : value);
			if (ago < TimeSpan.Zero || ago.TotalDays >= 7)
				return FormatDatumNormaalWithoutTime(value);
			if (ago.TotalMinutes < 1)
				return "now";
			if (ago.TotalHours < 1)
				return TimeAgo((int)ago.TotalMinutes, "minute");
			if (ago.TotalDays < 1)
				return TimeAgo((int)ago.TotalHours, "hour");
			return TimeAgo((int)ago.TotalDays, "day");
		}

		/// <summary>
		/// As FormatDateTimeToTimePassed, rounded to the nearest unit and said as about ("about 2 hours ago").
		/// </summary>
		internal static string FormatDateTimeToTimePassedOngeveer(this DateTime value)
		{
			var ago = DateTime.Now - (value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : value);
			if (ago < TimeSpan.Zero || ago.TotalDays >= 7)
				return FormatDatumNormaalWithoutTime(value);
			if (ago.TotalMinutes < 1)
				return "now";
			if (ago.TotalMinutes < 59.5)
				return "about " + TimeAgo((int)Math.Round(ago.TotalMinutes), "minute");
			if (ago.TotalHours < 23.5)
				return "about " + TimeAgo((int)Math.Round(ago.TotalHours), "hour");
			return "about " + TimeAgo(Math.Max(1, (int)Math.Round(ago.TotalDays)), "day");
		}

		static string TimeAgo(int count, string unit)
		{
			return string.Format(CultureInfo.CurrentCulture, "{0} {1}{2} ago", count, unit, count == 1 ? string.Empty : "s");
		}

		/// <summary>
		/// The three lines of an album (channel): its title, its author and its copyright line.
		/// </summary>
		internal static void ParseAlbumTitle(string title, string author, string copyright, out string textOne, out string textTwo, out string textThree)
		{
			textOne = title ?? string.Empty;
			textTwo = author ?? string.Empty;
			textThree = copyright ?? string.Empty;
		}

		/// <summary>
		/// Milliseconds since 1 January 1970 UTC (Java time), as MediaStore's date columns take it.
		/// </summary>
		internal static long ToMilisecondTime(this DateTime value)
		{
			var utc = value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value;
			return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}

		/// <summary>
		/// The date written out (day and month in words) in the current culture.
		/// </summary>
		internal static string FormatDatum(this DateTime value)
		{
			return value.ToString("D", CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// The date written out with the time.
		/// </summary>
		internal static string FormatDatumTijd(this DateTime value)
		{
			return value.ToString("f", CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// How long ago, in short: "now" under a minute, then minutes ("5m"), hours ("3h") and days ("6d");
		/// from a week on (or for a date in the future) the date itself.
		/// </summary>
		internal static string ParseShortDate(this DateTime value)
		{
			var ago = DateTime.Now - (value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : value);
			if (ago < TimeSpan.Zero || ago.TotalDays >= 7)
				return FormatDatumNormaalWithoutTime(value);
			if (ago.TotalMinutes < 1)
				return "now";
			if (ago.TotalHours < 1)
				return string.Format(CultureInfo.CurrentCulture, "{0}m", (int)ago.TotalMinutes);
			if (ago.TotalDays < 1)
				return string.Format(CultureInfo.CurrentCulture, "{0}h", (int)ago.TotalHours);
			return string.Format(CultureInfo.CurrentCulture, "{0}d", (int)ago.TotalDays);
		}

		/// <summary>
		/// A new instance of type (which must have a parameterless constructor) as T.
		/// </summary>
		internal static T CreateInstance<T>(Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException(nameof(type));
			}
			return (T)Activator.CreateInstance(type, true);
		}

		internal static TValue TryGetWithDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
		{
			TValue value;
			return dictionary != null && key != null && dictionary.TryGetValue(key, out value) ? value : defaultValue;
		}

		internal static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
		{
			return TryGetWithDefault(dictionary, key, defaultValue);
		}

		/// <summary>
		/// The item at index, or defaultValue when the index lies outside the list.
		/// </summary>
		internal static T GetOrDefault<T>(this IList<T> list, int index, T defaultValue = default(T))
		{
			return list != null && index >= 0 && index < list.Count ? list[index] : defaultValue;
		}

		/// <summary>
		/// The item at index, or the default (null) when the index lies outside the list, so that
		/// stepping past either end gives no item.
		/// </summary>
		internal static T FromIndex<T>(this IList<T> list, int index)
		{
			return GetOrDefault(list, index);
		}

		/// <summary>
		/// Takes the handlers off the delegate one by one and returns what is left (null). The owner of the
		/// event clears its field as well, so that no subscriber is kept alive through it.
		/// </summary>
		internal static Delegate Unwire(this Delegate handler)
		{
			if (handler == null)
			{
				return null;
			}
			foreach (var subscriber in handler.GetInvocationList())
			{
				handler = Delegate.Remove(handler, subscriber);
			}
			return handler;
		}
	}
}
