using System;

namespace Pelvedor
{
	/// <summary>
	/// The text a tweet row shows for its moment: how long ago ("5 minutes ago"), from a week on the date;
	/// empty for a timestamp that did not parse (MinValue).
	/// </summary>
	internal static class TweetDateExtensions
	{
		internal static string ParseDate(this DateTime value)
		{
			return value == DateTime.MinValue ? string.Empty : value.FormatDateTimeToTimePassed();
		}

		/// <summary>
		/// For Tweet.TimeStamp, created_at ("ddd MMM dd HH:mm:ss zzz yyyy") already read into local time.
		/// </summary>
		internal static string ParseTwitterDate(this DateTime value)
		{
			return ParseDate(value);
		}
	}
}
