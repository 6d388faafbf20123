/*
 * Builds IEI expressions from text and wraps them with display formatting. The string overload of
 * J turns configuration text into a constant FAI, a localized MAI, or a resolver-produced
 * expression for text starting with N. The other two J overloads wrap a source in an OAI whose
 * formatter is picked by DisplayTypes, so formatting runs again on every VU call. Several
 * formatters hand back the input unchanged when it cannot be converted, whereas X returns null.
 */
using Pelvedor;
using Pelvedor.Expressions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace A
{
    internal static class SAI
    {
        public const string N = "AM:";
        /// <summary>
        /// Only these characters are trimmed from the ends; interior newlines are removed
        /// separately below.
        /// </summary>
        static char[] TrimChars = { ' ', '\n', '\t', '\r' };
        static readonly IEI EmptyExpression = new FAI(string.Empty);
        /// <summary>
        /// Checks run in order: empty input, the N prefix, then any "(". Quote replacement and
        /// newline removal happen before the prefix test, so text reaching the resolver or MAI is
        /// already single-line.
        /// </summary>
        internal static IEI J(string expression, UMI resolver, SAI.WAI lookup = null)
        {
            try
            {
                if (string.IsNullOrEmpty(expression)) return SAI.EmptyExpression;

                var text = expression.Trim(SAI.TrimChars);
                text = text.Replace(HGI.Pq, "\"");
                text = text.Replace("\n", string.Empty);
                if (text.StartsWith(SAI.N))
                {
                    text = text.Substring(SAI.N.Length);
                    // The text after the prefix and the optional lookup are handed to the
                    // resolver, which decides the returned expression.
                    return resolver.VU(text, lookup);
                }
                else if (text.Contains("("))
                {
                    // This constant is built from the untrimmed expression, so its surrounding
                    // whitespace and newlines stay; only the marker is turned into "(".
                    if (text.StartsWith(WEB.U(487385))) return new FAI(expression.Replace(WEB.U(487385), "("));
                    // Any other text containing a parenthesis is read as multi-language text.
                    return new MAI(text);
                }
            }
            catch (Exception exception)
            {
                // Errors from parsing or resolving are logged, and the raw expression is used as a
                // constant instead.
                var log = ZWI.H(WEB.U(487390), exception);
                return new FAI(expression);
            }

            // Plain text without prefix or parenthesis becomes a constant holding the original,
            // untrimmed expression.
            return new FAI(expression);
        }


        static object FormatDate(object value, string format)
        {
            // Values that ZRI.anf cannot read as a date come back unchanged.
            var date = ZRI.anf(value);
            if (!date.HasValue) return value;
            // Named formats are compared ignoring case; the first match wins and later checks are
            // skipped.
            if (string.Equals(format, WEB.U(487423), StringComparison.OrdinalIgnoreCase)) return date.Value.ToShortDateString();
            if (string.Equals(format, WEB.U(487442), StringComparison.OrdinalIgnoreCase)) return date.Value.ToLongDateString();
            if (string.Equals(format, WEB.U(487459), StringComparison.OrdinalIgnoreCase)) return date.Value.ToShortTimeString();
            if (string.Equals(format, WEB.U(487478), StringComparison.OrdinalIgnoreCase)) return date.Value.ToLongTimeString();
            if (string.Equals(format, WEB.U(487495), StringComparison.OrdinalIgnoreCase)) return string.Format(WEB.U(100543), date.Value.ToLongDateString(), date.Value.ToLongTimeString());
            if (string.Equals(format, WEB.U(487520), StringComparison.OrdinalIgnoreCase)) return string.Format(WEB.U(100543), date.Value.ToShortDateString(), date.Value.ToShortTimeString());
            if (string.Equals(format, WEB.U(487547), StringComparison.OrdinalIgnoreCase)) return WDI.T(date.Value);
            if (string.Equals(format, WEB.U(487558), StringComparison.OrdinalIgnoreCase))
            {
                // A value from today shows only its time, one from the previous calendar day goes
                // into the WEB.U(487575) template with its time, and anything older or in the
                // future shows date and time. Example: checked on a Tuesday, a Monday 23:50 value
                // takes the second branch.
                if (date.Value.Date == DateTime.Now.Date)
                {
                    return date.Value.ToShortTimeString();
                }
                else if (date.Value.Date == DateTime.Now.Date.AddDays(-1))
                {
                    return string.Format(WEB.U(487575), date.Value.ToShortTimeString());
                }
                else
                {
                    return string.Format(WEB.U(487608), date.Value.ToShortDateString(), date.Value.ToShortTimeString());
                }
            }
            // An empty format gets WDI.NU; any other unmatched string is used as a DateTime format
            // pattern.
            if (string.IsNullOrEmpty(format)) return WDI.NU(date.Value);
            return date.Value.ToString(format);
        }
        static object FormatUtcDate(object value, string format)
        {
            var date = ZRI.ana(value);
            if (!date.HasValue) return value;

            // UTC input is shifted to local time before the same rules as FormatDate apply.
            return FormatDate(date.Value.LocalDateTime, format);
        }
        /// <summary>
        /// Parses a clock time without a date. The colon count and length pick one exact pattern,
        /// e.g. "12:30:15" has two colons and length 8, so WEB.U(233853) is used. Empty input, a
        /// colon-free length other than 2, 4 or 6, or a failed parse all return null.
        /// </summary>
        public static object X(object value, string format)
        {
            var text = ZRI.amv(value).Trim();
            if (string.IsNullOrEmpty(text))
                return null;

            string pattern;
            var colons = text.Count(c => c == ':');
            if (colons == 1)
            {
                pattern = text.Length == 4 ? WEB.U(487629) : WEB.U(267516);
            }
            else if (colons >= 2)
            {
                pattern = text.Length == 7 ? WEB.U(487638) : WEB.U(233853);
            }
            else
            {
                // Odd-length colon-free text gets WEB.U(331) in front before its length is
                // checked.
                if (text.Length % 2 == 1) text = WEB.U(331) + text;

                if (text.Length == 2) pattern = WEB.U(216588);
                else if (text.Length == 4) pattern = WEB.U(487653);
                else if (text.Length == 6) pattern = WEB.U(487662);
                else return null;
            }

            try
            {
                // The invariant culture keeps parsing independent of the device locale; the result
                // is then shown in local time.
                var time = DateTimeOffset.ParseExact(text, pattern, CultureInfo.InvariantCulture);
                return FormatDate(time.LocalDateTime, format);
            }
            catch
            {
                return null;
            }
        }
        static object FormatDecimal(object value, string format)
        {
            double? number = ZRI.anb(value);
            // A caller format wins; otherwise WEB.U(168327) is the fixed default pattern.
            if (number.HasValue) return !string.IsNullOrEmpty(format) ? number.Value.ToString(format) : number.Value.ToString(WEB.U(168327));
            return value;
        }
        static object FormatNumber(object value, string format)
        {
            double? number = ZRI.anb(value);
            // The format argument is ignored here.
            if (number.HasValue) return number.Value.ToString(WEB.U(331));
            return value;
        }
        static object FormatDistance(object value, string format)
        {
            var meters = ZRI.anc(value);
            // When USI.KU is set, values from 1100 up are divided by 1000, so 2500 becomes 2.5,
            // and smaller ones stay raw; otherwise meters become miles, so 1609 gives about 1.0.
            if (USI.KU)
            {
                if (meters >= 1100) return string.Format(WEB.U(487675), meters / 1000);
                return string.Format(WEB.U(487696), meters);
            }
            var miles = meters * 0.0006214;
            return string.Format(WEB.U(487707), miles);
        }
        static object FormatDuration(object value, string format)
        {
            var seconds = ZRI.anc(value);
            // Example: 3725 seconds has TotalHours about 1.03, giving 1, 2 and 5 to the hour
            // template; 125 seconds gives 2 and 5 to the shorter one. Zero or negative input comes
            // back unchanged.
            var duration = TimeSpan.FromSeconds(seconds);
            if (duration.TotalSeconds > 0)
            {
                if (duration.TotalHours >= 1)
                {
                    // Hours is total hours, not the hours component, so 25 h shows as 25 and the
                    // days are kept.
                    return string.Format(WEB.U(487730), (int)duration.TotalHours, duration.Minutes, duration.Seconds);
                }
                return string.Format(WEB.U(487771), duration.Minutes, duration.Seconds);
            }
            return value;
        }
        static object FormatDurationInMilliseconds(object value, string format)
        {
            var milliseconds = ZRI.anc(value);
            // Same layout as FormatDuration, with the input read as milliseconds.
            var duration = TimeSpan.FromMilliseconds(milliseconds);
            if (duration.TotalSeconds > 0)
            {
                if (duration.TotalHours >= 1)
                {
                    return string.Format(WEB.U(487730), (int)duration.TotalHours, duration.Minutes, duration.Seconds);
                }
                return string.Format(WEB.U(487771), duration.Minutes, duration.Seconds);
            }
            return value;
        }

        static object FormatSpeed(object value, string format)
        {
            if (value == null) return null;
            double? speed = ZRI.anb(value);
            if (speed.HasValue)
            {
                if (!string.IsNullOrEmpty(format))
                {
                    // The format is either a unit label printed after the value, or source and
                    // target units separated by '>'. Units are compared lowercased, trimmed and
                    // with WEB.U(87258) removed; the printed label is the text after the last '>'
                    // without leading spaces. Example: if the key maps to MetersPerSecondToKmh, 10
                    // becomes 36. An unknown pair returns the input unchanged.
                    string[] units = format.Split('>');
                    if (units.Length == 1) return string.Format(WEB.U(487798), speed.Value, format);
                    if (units.Length >= 2)
                    {
                        var sourceUnit = units[0].ToLower().Replace(WEB.U(87258), string.Empty).Trim();
                        var targetUnit = units[1].ToLower().Replace(WEB.U(87258), string.Empty).Trim();
                        if (sourceUnit == targetUnit) return string.Format(WEB.U(487798), speed.Value, units.Last().TrimStart());
                        var key = string.Format(WEB.U(487823), sourceUnit, targetUnit);
                        if (SpeedConversions.ContainsKey(key)) return string.Format(WEB.U(487798), SpeedConversions[key](speed.Value), units.Last().TrimStart());
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Keys must match what WEB.U(487823) builds from the normalized source and target names in
        /// FormatSpeed.
        /// </summary>
        static readonly Dictionary<string, Func<double, double>> SpeedConversions = new Dictionary<string, Func<double, double>>
        {
            {WEB.U(487838),MetersPerSecondToKmh},
            {WEB.U(487851),MetersPerSecondToMph},
            {WEB.U(487864),KmhToMetersPerSecond},
            {WEB.U(487877),KmhToMph},
            {WEB.U(487892),MphToMetersPerSecond},
            {WEB.U(487905),MphToKmh},
        };

        internal static IEI J(IEI source, DisplayTypes displayType, string format)
        {
            // Each listed display type wraps the source in an OAI with its formatter; any other
            // type returns the source unwrapped.
            switch (displayType)
            {
                case DisplayTypes.Date: return new OAI(source, format, FormatDate);
                case DisplayTypes.UtcDate: return new OAI(source, format, FormatUtcDate);
                case DisplayTypes.Time: return new OAI(source, format, X);
                case DisplayTypes.Decimal: return new OAI(source, format, FormatDecimal);
                case DisplayTypes.Distance: return new OAI(source, format, FormatDistance);
                case DisplayTypes.Duration: return new OAI(source, format, FormatDuration);
                case DisplayTypes.DurationInMilliseconds: return new OAI(source, format, FormatDurationInMilliseconds);
                case DisplayTypes.Number: return new OAI(source, format, FormatNumber);
                case DisplayTypes.Currency: return new OAI(source, format, FormatCurrency);
                case DisplayTypes.Speed: return new OAI(source, format, FormatSpeed);
            }
            return source;
        }

        internal static IEI J(IEI source, string displayTypeName, string format)
        {
            if (string.IsNullOrEmpty(displayTypeName)) return source;
            DisplayTypes displayType;
            // The name is matched ignoring case; an empty or unknown name leaves the source
            // unwrapped.
            if (Enum.TryParse<DisplayTypes>(displayTypeName, true, out displayType)) return J(source, displayType, format);
            return source;
        }

        /// <summary>
        /// Ignores format and passes the text form of the value to LDI.V.
        /// </summary>
        static object FormatCurrency(object value, string format) { return LDI.V(ZRI.amv(value)); }

        /// <summary>
        /// 1 m/s is exactly 3.6 km/h and 1 mph exactly 0.44704 m/s; the other factors are rounded,
        /// so converting there and back can drift slightly.
        /// </summary>
        static double MetersPerSecondToKmh(double speed) { return speed * 3.6; }
        static double MetersPerSecondToMph(double speed) { return speed * 2.2369362920544; }
        static double KmhToMetersPerSecond(double speed) { return speed / 3.6; }
        static double KmhToMph(double speed) { return speed * 0.621371192; }
        static double MphToMetersPerSecond(double speed) { return speed * 0.44704; }
        static double MphToKmh(double speed) { return speed * 1.60934; }
        public delegate object WAI(string name);
    }
}
