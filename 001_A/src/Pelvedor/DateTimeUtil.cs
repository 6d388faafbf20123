/*
 * Merges a calendar date with a separate time-of-day string, either as a DateTime or as text
 * through FormatDatumNormaalWithoutTime or FormatDateNormal. Both methods treat any value on
 * DateTime's first day as no date, and they fall back to the date unchanged when the time is
 * missing or does not parse.
 */
using System;

namespace Pelvedor
{
    internal static class DateTimeUtil
    {
        internal static string ConcatDateTimeToString(DateTime date, string time, bool withTime = false)
        {
            // Any value on the minimum day counts as unset, whatever its time, and yields an empty
            // string.
            if (date == DateTime.MinValue || date.Date == DateTime.MinValue.Date)
            {
                return string.Empty;
            }
            
            if (!string.IsNullOrEmpty(time))
            {
                DateTime timeDt;
                if (DateTime.TryParse(time, out timeDt))
                {
                    // Only the hour, minute and second come from the parsed time. Its day and
                    // milliseconds are dropped and the result is marked UTC. For example, time
                    // "14:30" gives 14:30:00 on the given day.
                    DateTime completeDate = new DateTime(date.Year, date.Month, date.Day, timeDt.Hour, timeDt.Minute, timeDt.Second, DateTimeKind.Utc);

                    if (!withTime)
                        return completeDate.FormatDatumNormaalWithoutTime();
                    else
                        return completeDate.FormatDateNormal();
                }
                else
                {
                    if (!withTime)
                        return date.FormatDatumNormaalWithoutTime();  
                    else
                        return date.FormatDateNormal();
                }
            }

            if (!withTime)
                return date.FormatDatumNormaalWithoutTime();
            else
                return date.FormatDateNormal();
        }

        internal static DateTime ConcatDateTime(DateTime date, string time)
        {
            if (date == DateTime.MinValue || date.Date == DateTime.MinValue.Date)
            {
                return DateTime.MinValue;
            }

            if (!string.IsNullOrEmpty(time))
            {
                DateTime timeDt;
                if (DateTime.TryParse(time, out timeDt))
                {
                    DateTime completeDate = new DateTime(date.Year, date.Month, date.Day, timeDt.Hour, timeDt.Minute, timeDt.Second, DateTimeKind.Utc);

                    return completeDate;
                }
                else
                {
                    return date;
                }
            }
                
            return date;
        }
    }
}
