/*
 * Turns a date plus an optional time-of-day string into either formatted text or a combined
 * DateTime. Both methods share the same empty-date check and time parsing rule. FormatDateWithTime
 * passes its result to one of two Pelvedor.DataExtensions formatters, chosen by
 * useAlternateFormat.
 */
using System;

namespace A 
{
    internal static class DateTimeHelper 
    {
        internal static string FormatDateWithTime(DateTime date, string time, bool useAlternateFormat = false) 
        { 
            // Checking Date as well catches values on the first day of year 1 that carry a time,
            // e.g. MinValue plus three hours, and treats them as no date.
            if(date == DateTime.MinValue || date.Date == DateTime.MinValue.Date) 
            { 
                return string.Empty; 
            } 
            if(!string.IsNullOrEmpty(time)) 
            { 
                DateTime 
                parsedTime; 
                if(DateTime.TryParse(time, out parsedTime)) 
                { 
                    DateTime 
                    combined = new DateTime(date.Year, date.Month, date.Day, parsedTime.Hour, parsedTime.Minute, parsedTime.Second, DateTimeKind.Utc); 
                    if(false == useAlternateFormat) 
                    { 
                        return Pelvedor.DataExtensions.FormatDatumNormaalWithoutTime(combined); 
                    } 
                    return Pelvedor.DataExtensions.FormatDateNormal(combined); 
                } 
                if(false == useAlternateFormat) 
                { 
                    return Pelvedor.DataExtensions.FormatDatumNormaalWithoutTime(date); 
                } 
                return Pelvedor.DataExtensions.FormatDateNormal(date); 
            } 
            if(false == useAlternateFormat) 
            { 
                return Pelvedor.DataExtensions.FormatDatumNormaalWithoutTime(date); 
            } 
            return Pelvedor.DataExtensions.FormatDateNormal(date); 
        }
        internal static DateTime CombineDateWithTime(DateTime date, string time) 
        { 
            if(date == DateTime.MinValue || date.Date == DateTime.MinValue.Date) 
            { 
                return DateTime.MinValue; 
            } 
            if(!string.IsNullOrEmpty(time)) 
            { 
                DateTime 
                parsedTime; 
                if(DateTime.TryParse(time, out parsedTime)) 
                { 
                    return new DateTime(date.Year, date.Month, date.Day, parsedTime.Hour, parsedTime.Minute, parsedTime.Second, DateTimeKind.Utc); 
                } 
                return date; 
            } 
            return date; 
        }
    }
}
