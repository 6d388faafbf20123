/*
 * Turns raw attribute text into IExpression objects and wraps expressions in display formatters.
 * Parse trims the text, turns the two-character escapes \n and \r into real line breaks, then
 * routes it: a leading "AM:" hands the rest to the given CommandHandler, text with a brace becomes
 * a TextTemplate, and anything else becomes a StaticValue of the original input. ParseFormatter
 * picks one of the FormatAs* functions from a DisplayTypes value and returns a Formatter that
 * holds the inner expression, the format string and that function. Most formatters return the
 * incoming object unchanged when it cannot be parsed, so unformattable values still display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MitaDex;

namespace Pelvedor.Expressions
{
    internal static class Parser
    {
        /// <summary>
        /// Matched case-insensitively and only after trimming, so "  am:Foo" is also treated as a
        /// command.
        /// </summary>
        public const string CommandSignature = "AM:";

        /// <summary>
        /// Only these four characters are trimmed from both ends of the input before any other
        /// check.
        /// </summary>
        private static char[] stripValue = new char[]
            {
                ' ', '\n', '\t', '\r'
            };

        /// <summary>
        /// One shared literal, returned for null or empty input, so Parse never hands back null for
        /// that case.
        /// </summary>
        private static readonly IExpression EmptyExpression = new StaticValue(string.Empty);

        /// <summary>
        /// controlResolver is only passed on to command parsing; templates and literals never see
        /// it.
        /// </summary>
        internal static IExpression Parse(string input, CommandHandler commandHandler, ControlResolver controlResolver = null)
        {

            try
            {
                if (string.IsNullOrEmpty(input))
                {
                    return EmptyExpression;
                }

                // Trimming happens before unescaping, so a trailing "\\n" typed as text survives
                // and becomes a real newline: "A\\nB" ends up as "A", a line break, "B".
                string stripped = input.Trim(stripValue);
                stripped = stripped.Replace("\\n", "\n");
                stripped = stripped.Replace("\\r", "\r");

                if (stripped.StartsWith(CommandSignature, StringComparison.OrdinalIgnoreCase))
                {
                    stripped = stripped.Substring(CommandSignature.Length);
                    return commandHandler.ParseCommand(stripped, controlResolver);
                }

                // A "{" anywhere in the text, not only at the start, makes it a template.
                if (stripped.Contains("{"))
                {
                    if (stripped.StartsWith("{{", StringComparison.OrdinalIgnoreCase))
                    {
                        // Built from the original, untrimmed input with every "{{" turned into
                        // "{", and returned as a literal that is never evaluated as a template.
                        return new StaticValue(input.Replace("{{", "{"));
                    }

                    return new TextTemplate(stripped);
                }
            }
            catch (Exception ex)
            {
                // Any exception from command parsing or template construction is logged and the
                // raw input is shown as plain text instead of propagating.
                Log.Error("parse error:\n{0}", ex);
                return new StaticValue(input);
            }


            // Plain text keeps the caller's original spacing and escapes, not the trimmed copy.
            return new StaticValue(input);
        }

        private static object FormatAsDate(object obj, string format)
        {
            // Values that Global.DBDateTimeNull cannot turn into a date are returned untouched.
            DateTime? parsedResult = Global.DBDateTimeNull(obj);

            if (!parsedResult.HasValue)
            {
                return obj;
            }

            if (string.Equals(format, "shortdate", StringComparison.OrdinalIgnoreCase))
            {
                return parsedResult.Value.ToShortDateString();
            }

            if (string.Equals(format, "longdate", StringComparison.OrdinalIgnoreCase))
            {
                return parsedResult.Value.ToLongDateString();
            }

            if (string.Equals(format, "shorttime", StringComparison.OrdinalIgnoreCase))
            {
                return string.Format("{0}", parsedResult.Value.ToShortTimeString());
            }

            if (string.Equals(format, "longtime", StringComparison.OrdinalIgnoreCase))
            {
                return string.Format("{0}", parsedResult.Value.ToLongTimeString());
            }

            if (string.Equals(format, "longdatetime", StringComparison.OrdinalIgnoreCase))
            {
                return string.Format("{0} {1}", parsedResult.Value.ToLongDateString(), parsedResult.Value.ToLongTimeString());
            }

            if (string.Equals(format, "shortdatetime", StringComparison.OrdinalIgnoreCase))
            {
                return string.Format("{0} {1}", parsedResult.Value.ToShortDateString(), parsedResult.Value.ToShortTimeString());
            }

            if (string.Equals(format, "since", StringComparison.OrdinalIgnoreCase))
            {
                return parsedResult.Value.ParseShortDate();
            }

            // "readable" compares calendar days against the local clock: a value from today gives
            // just the short time, one from the day before gives "yesterday at" plus the time, and
            // any other gives the short date, "at" and the time.
            if (string.Equals(format, "readable", StringComparison.OrdinalIgnoreCase))
            {
                if (parsedResult.Value.Date == DateTime.Now.Date)
                {
                    return parsedResult.Value.ToShortTimeString();
                }
                else if (parsedResult.Value.Date == DateTime.Now.Date.AddDays(-1))
                {
                    return string.Format("yesterday at {0}", parsedResult.Value.ToShortTimeString());
                }

                return string.Format("{0} at {1}", parsedResult.Value.ToShortDateString(), parsedResult.Value.ToShortTimeString());
            }

            // Named formats are checked first, so an empty format falls through to
            // FormatDateNormal.
            if (string.IsNullOrEmpty(format))
            {
                return parsedResult.Value.FormatDateNormal();
            }
            else
            {
                // Any other text is passed to DateTime.ToString as a standard or custom format,
                // and an unknown single-letter format throws FormatException there.
                return parsedResult.Value.ToString(format);
            }
        }

        private static object FormatAsDateTimeOffset(object obj, string format)
        {
            DateTimeOffset? parsedResult = Global.DBDateTimeOffsetNull(obj);

            if (!parsedResult.HasValue)
            {
                return obj;
            }

            // UtcDate values are converted to the device's local time before they reach the same
            // formats as Date.
            return FormatAsDate(parsedResult.Value.LocalDateTime, format);
        }

        /// <summary>
        /// Keys have the form "from&gt;to" and are built in FormatAsSpeed after lowercasing and
        /// dropping slashes, so "km/h&gt;mph" finds "kmh&gt;mph". Only these six pairs convert; any
        /// other pair leaves the value unformatted.
        /// </summary>
        private static readonly Dictionary<string, Func<double, double>> SpeedConverters = new Dictionary<string, Func<double, double>>
        {
            { "ms>kmh", input => input * 3.6 },
            { "ms>mph", input => input * 2.2369362920544 },
            { "kmh>ms", input => input / 3.6 },
            { "kmh>mph", input => input * 0.621371192 },
            { "mph>ms", input => input * 0.44704 },
            { "mph>kmh", input => input * 1.60934 },
        };
        
        /// <summary>
        /// Chooses an exact parse pattern from the number of colons and the length of the text. For
        /// example, "9:30" has one colon and length 4, so it uses "H:mm", and "930" has none and
        /// odd length, so it is padded to "0930" and read as "HHmm". Text that is empty, of an
        /// unsupported length or unparseable yields null rather than the input.
        /// </summary>
        public static object FormatAsTime(object obj, string outputFormat)
        {
            string input = Global.DBString(obj).Trim();

            if (string.IsNullOrEmpty(input))
            {
                return null;
            }

            string parsePattern;
           
            int numberOfSeparators = input.Count(c => c == ':');
            if (numberOfSeparators == 1)
            {
                parsePattern = input.Length == 4 ? "H:mm" : "HH:mm";
            }
            else if (numberOfSeparators >= 2)
            {
                parsePattern = input.Length == 7 ? "H:mm:ss" : "HH:mm:ss";
            }
            else
            {
                // Odd-length digit strings get a leading zero so each unit has two digits: "5"
                // becomes "05" and is read as seconds.
                if (input.Length % 2 == 1)
                {
                    input = "0" + input;
                }

                if (input.Length == 2)
                {
                    parsePattern = "ss";
                }
                else
                if (input.Length == 4)
                {
                    parsePattern = "HHmm";
                }
                else if (input.Length == 6)
                {
                    parsePattern = "HHmmss";
                }
                else
                {
                    return null;
                }
            }

            try
            {
                var result = DateTimeOffset.ParseExact(input, parsePattern, System.Globalization.CultureInfo.InvariantCulture);
                return FormatAsDate(result.LocalDateTime, outputFormat);
            }
            catch
            {
                return null;
            }
        }

        private static object FormatAsDecimal(object obj, string format)
        {
            // The format is used as given; without one, the value is shown with exactly two
            // decimals, so 3 becomes "3.00". Both use the current culture's separator.
            double? parsedResult = Global.DBDoubleNull(obj);

            if (parsedResult.HasValue)
            {
                if (!string.IsNullOrEmpty(format))
                {
                    return parsedResult.Value.ToString(format);
                }
                return parsedResult.Value.ToString("0.00");
            }

            return obj;
        }

        private static object FormatAsNumber(object obj, string format)
        {
            double? parsedResult = Global.DBDoubleNull(obj);

            // The format argument is ignored and the value is rounded to a whole number, so 12.7
            // becomes "13".
            if (parsedResult.HasValue)
            {
                return parsedResult.Value.ToString("0");
            }

            return obj;
        }

        /// <summary>
        /// Treats the value as meters and ignores the format. Under the metric system, 1500 becomes
        /// "1.5 km", while 1050 stays "1050 m" because the cutoff is 1100. Otherwise the value is
        /// shown in miles with two decimals.
        /// </summary>
        private static object FormatAsDistance(object obj, string format)
        {
            double value = Global.DBDouble(obj);

            if (SystemInfo.UsesMetricSystem)
            {
                if (value >= 1100)
                {
                    return string.Format("{0:0.0} km", value / 1000.0);
                }

                return string.Format("{0} m", value);
            }

            // American
            double distanceInMile = value * 0.0006214;
            return string.Format("{0:0.00} mi", distanceInMile);
        }

        private static object FormatAsDuration(object obj, string format)
        {
            // Zero or negative durations are returned unchanged; below one hour, 125 seconds shows
            // as "02:05".
            TimeSpan durationLeft = TimeSpan.FromSeconds(Global.DBDouble(obj));

            if (durationLeft.TotalSeconds > 0)
            {
                if (durationLeft.TotalHours >= 1)
                {
                    // Hours is total hours and keeps whole days, so 90000 s (25 h) shows
                    // "25:00:00".
                    return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)durationLeft.TotalHours, durationLeft.Minutes, durationLeft.Seconds);
                }
                else
                {
                    return string.Format("{0:D2}:{1:D2}", durationLeft.Minutes, durationLeft.Seconds);
                }
            }

            return obj;
        }

        private static object FormatAsDurationFromMiliseconds(object obj, string format)
        {
            // Same layout as FormatAsDuration, but from milliseconds: 90000 becomes "01:30".
            // Fractions of a second are dropped.
            TimeSpan durationLeft = TimeSpan.FromMilliseconds(Global.DBDouble(obj));

            if (durationLeft.TotalSeconds > 0)
            {
                if (durationLeft.TotalHours >= 1)
                {
                    return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)durationLeft.TotalHours, durationLeft.Minutes, durationLeft.Seconds);
                }
                else
                {
                    return string.Format("{0:D2}:{1:D2}", durationLeft.Minutes, durationLeft.Seconds);
                }
            }

            return obj;
        }

        private static object FormatAsSpeed(object obj, string format)
        {
            if (obj == null)
            {
                return null;
            }

            double? parsedResult = Global.DBDoubleNull(obj);

            if (parsedResult.HasValue && !string.IsNullOrEmpty(format))
            {
                // Without a ">", the format is only a unit label: 12.345 with "km/h" gives "12.35
                // km/h". With "m/s>km/h", the key "ms>kmh" turns 10 into "36.00 km/h", and the
                // label is the text after the last ">".
                var formatParams = format.Split('>');

                if (formatParams.Length == 1)
                {
                    // standard format
                    return string.Format("{0:0.00} {1}", parsedResult.Value, format);
                }
                else if (formatParams.Length >= 2)
                {
                    var inputFormat = formatParams[0].ToLower().Replace("/", string.Empty).Trim();
                    var inputOutputFormat = formatParams[1].ToLower().Replace("/", string.Empty).Trim();

                    // When both units match after normalizing, the value is shown as is, with the
                    // target label.
                    if (inputFormat == inputOutputFormat)
                    {
                        return string.Format("{0:0.00} {1}", parsedResult.Value, formatParams.Last().TrimStart());
                    }

                    string converter = string.Format("{0}>{1}", inputFormat, inputOutputFormat);

                    if (SpeedConverters.ContainsKey(converter))
                    {
                        return string.Format("{0:0.00} {1}", SpeedConverters[converter](parsedResult.Value), formatParams.Last().TrimStart());
                    }
                }
            }

            return obj;
        }

        internal static IExpression ParseFormatter(IExpression input, DisplayTypes type, string formatString)
        {
            // Types not listed below return the input unwrapped. Currency ignores the format
            // string.
            Func<object, string, object> action;

            switch (type)
            {
                case DisplayTypes.Date:
                    action = FormatAsDate;
                    break;
                case DisplayTypes.UtcDate:
                    action = Parser.FormatAsDateTimeOffset;
                    break;
                case DisplayTypes.Time:
                    action = Parser.FormatAsTime;
                    break;
                case DisplayTypes.Decimal:
                    action = FormatAsDecimal;
                    break;
                case DisplayTypes.Distance:
                    action = FormatAsDistance;
                    break;
                case DisplayTypes.Duration:
                    action = FormatAsDuration;
                    break;
                case DisplayTypes.DurationInMilliseconds:
                    action = FormatAsDurationFromMiliseconds;
                    break;
                case DisplayTypes.Number:
                    action = Parser.FormatAsNumber;
                    break;
                case DisplayTypes.Currency:
                    action = (obj, format) =>  CurrencyExtensions.FormatCurrency(Global.DBString(obj));
                    break;
                case DisplayTypes.Speed:
                    action = Parser.FormatAsSpeed;
                    break;
                default:
                    return input;
            }

            return new Formatter(input, formatString, action);    
        }

        internal static IExpression ParseFormatter(IExpression input, string type, string format)
        {
            if (string.IsNullOrEmpty(type))
            {
                return input;
            }

            DisplayTypes formatType;

            // The enum name is matched case-insensitively; an empty or unknown type leaves the
            // expression unformatted.
            if (Enum.TryParse<DisplayTypes>(type, true, out formatType))
            {
                return ParseFormatter(input, formatType, format);
            }

            return input;
        }

        public delegate object ControlResolver(string name);
    }
}
