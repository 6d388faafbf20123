namespace A {
    using System;

    /// <summary>
    /// Static Time extension methods.
    /// </summary>
    internal static class NEC {
        /// <summary>
        /// Parses into full format for situation that months or more have passed.
        /// </summary>
        /// <param name="date">DateTime.</param>
        /// <param name="time">Time-string.</param>
        /// <param name="longFormat">Whether or not to return in long format version.</param>
        /// <returns>Formatted date time string.</returns>
        internal static string Z(System.DateTime date, string time, bool longFormat = false) {
            System.DateTime parsedTime, combined;
            // Both the exact MinValue and any time on its date count as "no date", and give an
            // empty string.
            if (date != System.DateTime.MinValue && date.Date != DateTime.MinValue.Date) {
                if (!string.IsNullOrEmpty(time)) {
                    if (System.DateTime.TryParse(time, out parsedTime)) {
                        // Only hours, minutes and seconds come from the parsed time, and the kind
                        // is set to Utc whatever the kind of date. For example, 3 May plus "14:05"
                        // gives 3 May 14:05:00 UTC.
                        combined = new DateTime(date.Year, date.Month, date.Day, parsedTime.Hour, parsedTime.Minute, parsedTime.Second, DateTimeKind.Utc);
                        if (!longFormat)  // short format
                            return PYC.X(combined);
                        return PYC.ZQ(combined);
                    }
                    // A time that does not parse is ignored and the date is formatted as given.
                    if (!longFormat)  // short format
                        return PYC.X(date);
                    return PYC.ZQ(date);
                }
                if (!longFormat)  // short format
                    return PYC.X(date);
                return PYC.ZQ(date);
            }
            return string.Empty;
        }
        /// <summary>
        /// Combines date and time so you get an actual datetime object.
        /// </summary>
        /// <param name="date">Date</param>
        /// <param name="time">Time</param>
        /// <returns>If conditions are right then combined objects - otherwise date as is, or DateTime.MinValue if objects invalid</returns>
        internal static System.DateTime Z(System.DateTime date, string time) {
            // Same rule as the formatting overload: a MinValue date gives MinValue, and a time
            // that is missing or does not parse returns date unchanged.
            if (date != System.DateTime.MinValue && date.Date != DateTime.MinValue.Date) {
                System.DateTime parsedTime;
                if (!string.IsNullOrEmpty(time)) {
                    if (System.DateTime.TryParse(time, out parsedTime))
                        return new DateTime(date.Year, date.Month, date.Day, parsedTime.Hour, parsedTime.Minute, parsedTime.Second, DateTimeKind.Utc);
                    return date;
                }
                return date;
            }
            return System.DateTime.MinValue;
        }
    }
}
