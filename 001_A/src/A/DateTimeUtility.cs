/*
 * Combines a date with a time-of-day string, then returns the result either formatted or as a
 * DateTime. A date on the first day of DateTime.MinValue means "no date" and gives an empty string
 * or MinValue.
 */
using System;

namespace A // Pelvedor
{
    // date & time Utility
    internal static class DateTimeUtility
    {
        internal static string FormatDateTime(
                            DateTime date,
                            string time,
                            bool useAlternateFormat = false
                        )
        {
            // The second check also catches any time of day on the first calendar day, not only
            // the exact MinValue.
            if ((date == DateTime.MinValue) || (date.Date == DateTime.MinValue.Date))
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(time))
            {
                // Only hour, minute and second of the parsed text are used; the result is marked
                // Utc. For example, "14:30" gives 14:30:00 on the given date.
                if (DateTime.TryParse(time, out DateTime parsedTime))
                {
                    DateTime v =
                        (new DateTime(date.Year, date.Month, date.Day, parsedTime.Hour, parsedTime.Minute, parsedTime.Second, DateTimeKind.Utc))
                    ;

                    // useAlternateFormat chooses between the two Pelvedor.DataExtensions
                    // formatters.
                    return
                                (!useAlternateFormat)
                                    ? Pelvedor.DataExtensions.FormatDatumNormaalWithoutTime(v)
                                    : Pelvedor.DataExtensions.FormatDateNormal(v)
                        ;
                }


                // A time that does not parse is ignored, and the date alone is formatted.
                return
                            (!useAlternateFormat)
                                ? Pelvedor.DataExtensions.FormatDatumNormaalWithoutTime(date)
                                : Pelvedor.DataExtensions.FormatDateNormal(date)
                    ;
            }

            return
                        (!useAlternateFormat)
                            ? Pelvedor.DataExtensions.FormatDatumNormaalWithoutTime(date)
                            : Pelvedor.DataExtensions.FormatDateNormal(date)
                ;
        }


        /// <summary>
        /// Follows the same rules as FormatDateTime but returns the DateTime. When the time is
        /// empty or unparseable, the date is returned unchanged with its own Kind; only a combined
        /// value is set to Utc.
        /// </summary>
        internal static DateTime CombineDateTime(DateTime date, string time)
        {
            if ((date == DateTime.MinValue) || (date.Date == DateTime.MinValue.Date))
            {
                return DateTime.MinValue;
            }
            if (!string.IsNullOrEmpty(time))
            {
                if (DateTime.TryParse(time, out DateTime parsedTime))
                {
                    return
                        new DateTime(date.Year, date.Month, date.Day, parsedTime.Hour, parsedTime.Minute, parsedTime.Second, DateTimeKind.Utc);
                }

                return date;
            }

            return date;
        }
    }
}
