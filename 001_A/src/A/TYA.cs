/*
 * Joins a calendar date with a time-of-day string, returning either display text via HMA.R or
 * HMA.PJ, or the combined DateTime. Any value on DateTime.MinValue's first day counts as no date.
 * An empty or unparsable time keeps the date unchanged. Otherwise a new value is built from the
 * date's year, month and day plus the parsed hour, minute and second.
 */
namespace A
{
    using System;

    using Pelvedor;


    /// <summary>
    /// 日付と時刻を組み合わせるヘルパー
    /// </summary>
    internal static class TYA
    {

        /// <summary>
        /// 指定日付に時刻を組み合わせて画面表示フォーマットにする
        /// </summary>
        /// <param name="date">Target.</param>
        /// <param name="time">Parameter time.</param>
        /// <param name="useSecondaryFormat">Use the second display format.</param>
        internal static string J(DateTime date, string time, bool useSecondaryFormat = false)
        {
            // Any time on DateTime.MinValue's day counts as empty and yields an empty string.
            if (date == DateTime.MinValue || date.Date == DateTime.MinValue.Date)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(time))
            {
                DateTime parsedTime;
                if (DateTime.TryParse(time, out parsedTime))
                {
                    // Milliseconds are dropped and the kind is set to Utc whatever date.Kind was,
                    // so "14:30" gives 14:30:00 on the date's day. DateTime.TryParse uses the
                    // current culture.
                    var combined = new DateTime(
                        date.Year,
                        date.Month,
                        date.Day,
                        parsedTime.Hour,
                        parsedTime.Minute,
                        parsedTime.Second,
                        DateTimeKind.Utc
                    );

                    if (!useSecondaryFormat)
                    {
                        return HMA.R(combined);
                    }
                    return HMA.PJ(combined);
                }
                // An unparsable time falls back to the date as given, including its own time part.
                if (!useSecondaryFormat)
                {
                    return HMA.R(date);
                }
                return HMA.PJ(date);
            }

            if (!useSecondaryFormat)
            {
                return HMA.R(date);
            }
            return HMA.PJ(date);
        }

        /// <summary>
        /// 指定日付に時刻を組み合わせる
        /// </summary>
        /// <param name="date">Target.</param>
        /// <param name="time">Parameter time.</param>
        internal static DateTime J(DateTime date, string time)
        {
            // Any time on that first day returns DateTime.MinValue.
            if (date == DateTime.MinValue || date.Date == DateTime.MinValue.Date)
            {
                return DateTime.MinValue;
            }

            if (!string.IsNullOrEmpty(time))
            {
                DateTime parsedTime;
                if (DateTime.TryParse(time, out parsedTime))
                {
                    // Combines the same way as the display overload: "14:30" gives 14:30:00 with
                    // kind Utc.
                    var combined = new DateTime(
                        date.Year,
                        date.Month,
                        date.Day,
                        parsedTime.Hour,
                        parsedTime.Minute,
                        parsedTime.Second,
                        DateTimeKind.Utc
                    );
                    return combined;
                }
                return date;
            }
            return date;
        }
    }
}
