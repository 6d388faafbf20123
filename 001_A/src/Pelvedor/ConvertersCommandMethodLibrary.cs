/*
 * Exposes a set of small converter, formatting, arithmetic, comparison, boolean, string and
 * authorization functions under the library name "Converters", each marked Collapsable and with
 * several offered as overloads by argument count. The methods keep no state between calls, and
 * Initialize does nothing, so they can be called in any order. The arithmetic and comparison
 * helpers try each argument as an int first, then as a double, and in some cases as a DateTime,
 * returning the first kind both arguments convert to. The date formatters treat DateTime.MinValue
 * as "no date" and return an empty string for it, while the rest hand off to Common or a
 * CultureInfo-based ToString.
 */
using System;
using System.Text;
using System.Globalization;
using System.Linq;
using System.Web;

namespace Pelvedor
{
    internal sealed class ConvertersCommandMethodLibrary : ICommandMethodLibrary
    {
        public ExposureLevel LevelOfExposure
        {
            get
            {
                return ExposureLevel.PublicAndNonPublic;
            }
        }

        public string Name
        {
            get
            {
                return "Converters";
            }
        }

        public void Initialize()
        {
        }

        #region Converters

        [Collapsable]
        public object ValueWithFallback(object input1, object input2)
        {
            // A null first input, or one whose StringValue is empty or only whitespace, counts as
            // missing, so whitespace-only text falls through to input2 just as null does.
            if (input1 == null || string.IsNullOrWhiteSpace(input1.StringValue()))
            {
                return input2;
            }

            return input1;
        }

        [Collapsable]
        public object ValueWithFallback(object input1, object input2, object input3)
        {
            // Chains the two-argument form right to left, so the result is the first of input1,
            // input2, input3 that is not blank; if all are blank, input3 is returned as it is.
            return ValueWithFallback(input1, ValueWithFallback(input2, input3));
        }

        [Collapsable]
        public string UrlEncode(string value)
        {
            // Null and empty both give an empty string rather than null.
            if(string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return HttpUtility.UrlEncode(value);
        }

        #endregion

        #region Utility Commands

        /// <summary>
        /// With a single argument there is nothing to add, so the value passes through unchanged;
        /// Multiply, Min and Max use the same one-argument pattern.
        /// </summary>
        [Collapsable]
        public object Add(object value)
        {
            return value;
        }

        [Collapsable]
        public object Add(object value, object arg1)
        {
            if(value == null && arg1 == null)
            {
                return null;
            }

            // Int conversion is tried before double so that two whole-number inputs keep an int
            // result: 3 and 4 give the int 7, not 7.0.
            int? v1 = value.IntValue();
            int? v2 = arg1.IntValue();
            if(v1 != null && v2 != null)
            {
                return v1 + v2;
            }

            // Reached only when at least one side is not an int; both sides must convert to double
            // for this branch, so 2 and 0.5 give 2.5.
            double? d1 = value.DblValue();
            double? d2 = arg1.DblValue();
            if(d1 != null && d2 != null)
            {
                return d1 + d2;
            }

            DateTime? t1 = value.NullableDateValue();
            DateTime? t2 = arg1.NullableDateValue();
            TimeSpan? diff = t2 - t1;
            if(t1 != null && t2 != null)
            {
                return t1.DateValue() + diff;
            }

            return value;
        }

        [Collapsable]
        public object DateDiffInYears(object arg0)
        {
            // With no second date, the reference date comes from the null-argument path in the
            // two-argument overload, which uses the current UTC time.
            return DateDiffInYears(arg0, null);
        }

        [Collapsable]
        public object DateDiffInYears(object arg0, object arg1)
        {
            // A first date that yields DateTime.MinValue is treated as unparseable and gives null
            // instead of an age.
            DateTime arg0Date = arg0.DateValue();
            if (arg0Date == DateTime.MinValue)
            {
                return null;
            }

            // The reference date is DateTime.UtcNow when arg1 is null or its text equals
            // Constants.CurrentTime ignoring case; otherwise it is arg1 converted with DateValue.
            DateTime arg1Date = arg1 != null && !Constants.CurrentTime.Equals(arg1.StringValue(), StringComparison.OrdinalIgnoreCase) ? arg1.DateValue() : DateTime.UtcNow;
            if(DateTime.MinValue != arg1Date)
            {
                // Starts from the plain year difference and subtracts one if the anniversary has
                // not yet been reached: for arg0 15 June 2000 and arg1 14 June 2024, age starts at
                // 24, arg1 minus 24 years is 14 June 2000, and arg0 is later than that, so 23 is
                // returned.
                var age = arg1Date.Year - arg0Date.Year;
                if (arg0Date > arg1Date.AddYears(-age))
                {
                    age--;
                }
                return age;
            }

            return null;
        }

        [Collapsable]
        public object Multiply(object value)
        {
            return value;
        }

        [Collapsable]
        public object Multiply(object value, object arg1)
        {
            if (value == null && arg1 == null)
            {
                return null;
            }

            // Uses the same int-then-double order as Add, but there is no date branch, so inputs
            // that fit neither kind give null.
            int? v1 = value.IntValue();
            int? v2 = arg1.IntValue();
            if(v1 != null && v2 != null)
            {
                return v1 * v2;
            }

            double? d1 = value.DblValue();
            double? d2 = arg1.DblValue();
            if (d1 != null && d2 != null)
            {
                return d1 * d2;
            }

            return null;
        }

        [Collapsable]
        public object Min(object value)
        {
            return value;
        }

        [Collapsable]
        public object Min(object arg0, object arg1)
        {
            if (arg0 == null && arg1 == null)
            {
                return null;
            }

            // Tries int, then double, then DateTime, and returns the smaller value of the first
            // kind both arguments convert to; the result keeps that kind, so two ints give an int.
            int? a0i = arg0.IntValue();
            int? a1i = arg1.IntValue();
            if (a0i != null && a1i != null)
            {
                return Math.Min((int)a0i, (int)a1i);
            }

            double? a0d = arg0.DblValue();
            double? a1d = arg1.DblValue();
            if (a0d != null && a1d != null)
            {
                return Math.Min((double)a0d, (double)a1d);
            }

            DateTime? a0dt = arg0.NullableDateValue();
            DateTime? a1dt = arg1.NullableDateValue();
            if (a0dt != null && a1dt != null)
            {
                return a0dt < a1dt ? a0dt : a1dt;
            }

            return null;
        }

        [Collapsable]
        public object Max(object value)
        {
            return value;
        }

        [Collapsable]
        public object Max(object arg0, object arg1)
        {
            if (arg0 == null && arg1 == null)
            {
                return null;
            }

            // Mirrors Min with the same int, double, DateTime order, returning the larger value of
            // the first kind both arguments share.
            int? a0i = arg0.IntValue();
            int? a1i = arg1.IntValue();
            if (a0i != null && a1i != null)
            {
                return Math.Max((int)a0i, (int)a1i);
            }

            double? a0d = arg0.DblValue();
            double? a1d = arg1.DblValue();
            if (a0d != null && a1d != null)
            {
                return Math.Max((double)a0d, (double)a1d);
            }

            DateTime? a0dt = arg0.NullableDateValue();
            DateTime? a1dt = arg1.NullableDateValue();
            if (a0dt != null && a1dt != null)
            {
                return a0dt > a1dt ? a0dt : a1dt;
            }

            return null;
        }

        [Collapsable]
        public string Upper(string input)
        {
            return input.ToUpper();
        }

        [Collapsable]
        public object FromLocale(string input, string lcid)
        {
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }

            // The Constants.CurrentTime check comes before the locale check, so it returns the
            // current UTC time even when no lcid is given.
            if (input.Equals(Constants.CurrentTime, StringComparison.OrdinalIgnoreCase))
            {
                return DateTime.UtcNow;
            }

            // With no culture to parse by, the input is returned as the original string rather
            // than as a DateTime.
            if (string.IsNullOrEmpty(lcid))
            {
                return input;
            }

            // The culture is built with useUserOverride set to false, so the culture's standard
            // formats are used and any user customisations are ignored; a name the runtime does
            // not recognise throws CultureNotFoundException.
            CultureInfo ci = new CultureInfo(lcid, false);
            DateTime dt;
            // A string that does not parse in that culture gives null, so callers get a DateTime,
            // the original string or null depending on the path.
            if (DateTime.TryParse(input.StringValue(), ci, DateTimeStyles.None, out dt))
            {
                return dt;
            }

            return null;
        }

        [Collapsable]
        public string Lower(string input)
        {
            return input.ToLower();
        }

        [Collapsable]
        public string FormatDate(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            return Common.FormatDate(date);
        }

        [Collapsable]
        public string FormatDate(DateTime date, string format)
        {
            return FormatDate(date, format, null);
        }

        [Collapsable]
        public string FormatDate(DateTime date, string format, string locale)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            // Without an explicit locale, the formatting culture comes from the current language
            // code resolved through GetString.
            if (string.IsNullOrEmpty(locale))
            {
                locale = ResourceLocale.CurrentLanguageCode.GetString();
            }

            CultureInfo culture = new CultureInfo(locale, false);
            return String.Format(Convert.ToDateTime(date).ToString(format, culture));
        }

        [Collapsable]
        public string FormatDateTime(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            return Common.FormatDateTime(date);
        }

        [Collapsable]
        public string FormatDateTimeLocal(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            // The date is converted with ToLocalTime before formatting, so a UTC value is shown in
            // the machine's time zone; the overload below does the same but uses the caller's
            // format and the current language culture.
            return Common.FormatDateTime(date.ToLocalTime());
        }

        [Collapsable]
        public string FormatDateTimeLocal(DateTime date, string format)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            CultureInfo culture = new CultureInfo(ResourceLocale.CurrentLanguageCode.GetString(), false);
            return String.Format(date.ToLocalTime().ToString(format, culture));
        }

        [Collapsable]
        public string FormatDateOrTime(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            return Common.FormatDateOrTime(date);
        }

        [Collapsable]
        public string FormatDateOrTimeOffset(DateTimeOffset date)
        {
            if (date == DateTimeOffset.MinValue)
            {
                return string.Empty;
            }

            return Common.FormatDateOrTime(date);
        }

        [Collapsable]
        public string FormatTime(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            return Common.FormatTime(date);
        }

        [Collapsable]
        public string FormatSmart(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            return Common.FormatSmart(date);
        }

        [Collapsable]
        public string FormatTrackTime(object input)
        {
            // The "hh" custom specifier writes only the hours component, from 0 to 23, so days are
            // left out: a span of 1.02:03:04 is shown as 02:03:04; text that does not parse as a
            // TimeSpan gives an empty string.
            string trackTime = input.StringValue();
            TimeSpan result = TimeSpan.Zero;
            if (TimeSpan.TryParse(trackTime, out result))
            {
                return result.ToString(@"hh\:mm\:ss");
            }

            return string.Empty;
        }

        [Collapsable]
        public string FormatDateAgoShort(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }

            return Common.FormatShortDate(date);
        }

        [Collapsable]
        public string Translate(string input)
        {
            return input.GetString();
        }

        [Collapsable]
        public string Translate(string input, string posix)
        {
            return input.GetString() + posix ?? string.Empty;
        }

        [Collapsable]
        public string FormatCurrency(string value)
        {
            return value.FormatCurrency();
        }

        [Collapsable]
        public string FormatAmount(int amount, string ifOne, string ifMore)
        {
            // Picks the singular word only for exactly 1, so 1 with "item"/"items" gives "1 item"
            // and both 0 and 5 take the plural.
            return String.Format("{0} {1}", amount, amount == 1 ? ifOne : ifMore);
        }

        #endregion

        #region Boolean

        [Collapsable]
        public bool HasValue(object data)
        {
            // A null input has no value.
            if(data == null)
            {
                return false;
            }

            // A boxed DateTime always has non-empty ToString text, so it is checked through
            // NullableDateValue instead of the text test used for every other type.
            if (data is DateTime)
            {
                return data.NullableDateValue() != null;
            }

            return !string.IsNullOrEmpty(data.ToString());
        }

        [Collapsable]
        public bool Not(bool value)
        {
            return !value;
        }

        /// <summary>
        /// The three-argument Or and And overloads combine their inputs the same way,
        /// short-circuiting left to right.
        /// </summary>
        [Collapsable]
        public bool Or(bool valueOne, bool valueTwo)
        {
            return valueOne || valueTwo;
        }

        [Collapsable]
        public bool Or(bool valueOne, bool valueTwo, bool valueThree)
        {
            return valueOne || valueTwo || valueThree;
        }

        [Collapsable]
        public bool And(bool valueOne, bool valueTwo)
        {
            return valueOne && valueTwo;
        }

        [Collapsable]
        public bool And(bool valueOne, bool valueTwo, bool valueThree)
        {
            return valueOne && valueTwo && valueThree;
        }

        #endregion Boolean

        #region String

        [Collapsable]
        public string HtmlDecode(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return HttpUtility.HtmlDecode(value);
        }

        [Collapsable]
        public string TruncateWithDots(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // HTML is stripped before truncation, so markup is not counted toward maxLength.
            value = value.StripHtmlForWcfException();
            return value.Truncate(maxLength);
        }

        [Collapsable]
        public string Split(string value, int index, string split)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (string.IsNullOrEmpty(split))
            {
                return null;
            }

            if (index < 0)
            {
                return null;
            }

            // RemoveEmptyEntries drops empty pieces before indexing: "a,,b" split on "," gives
            // ["a","b"], so index 1 returns "b" rather than an empty string; an index past the end
            // gives null.
            var splitStrings = value.Split(new string[] { split }, StringSplitOptions.RemoveEmptyEntries);
            if (index < splitStrings.Length)
            {
                return splitStrings[index];
            }

            return null;
        }

        [Collapsable]
        public string FormatDecimal(string value, string decimalSeperator, string groupSeparator)
        {
            // NumberFormatInfo.CurrentInfo is read-only, so it is cloned before the separators are
            // replaced; any separator left null or empty keeps the current culture's value.
            NumberFormatInfo numberInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();

            if (!string.IsNullOrEmpty(decimalSeperator))
            {
                numberInfo.NumberDecimalSeparator = decimalSeperator;
            }
            if (!string.IsNullOrEmpty(groupSeparator))
            {
                numberInfo.NumberGroupSeparator = groupSeparator;
            }

            double doubleValue = value.DoubleValue();

            // The pattern always writes two decimal places with grouping: if value converts to
            // 1234.5 and the separators are "," for decimals and "." for groups, the result is
            // "1.234,50".
            string StringValue = doubleValue.ToString("#,##0.00", numberInfo);
            return StringValue;
        }

        [Collapsable]
        public bool Equals(string valueOne, string valueTwo)
        {
            // string.Equals compares ordinally and is case-sensitive; two nulls are equal, while
            // null and "" are not.
            return string.Equals(valueOne, valueTwo);
        }

        #endregion

        #region Contains

        [Collapsable]
        public bool Contains(string input, string containsValue)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            // An empty search value returns false here, although string.Contains would return true
            // for it; the comparison itself is ordinal and case-sensitive.
            if (string.IsNullOrEmpty(containsValue))
            {
                return false;
            }

            return input.Contains(containsValue);
        }

        [Collapsable]
        public string Replace(string value, string old, string newVal)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return value.Replace(old, newVal);
        }

        #endregion Contains

        [Collapsable]
        public string PreviewerResource(string input)
        {
            return DataBinderExpressionHelper.ResourceImagePath(input);
        }

        [Collapsable]
        public bool UserRole(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                // The first character is upper-cased with the invariant culture before
                // Enum.TryParse, which is case-sensitive here, so "admin" is tried as "Admin"; if
                // there is no current user or the name matches no AuthorizationLevel, false is
                // returned.
                input = String.Format("{0}{1}", char.ToUpperInvariant(input[0]), input.Substring(1));
                var user = ApplicationSettings.Current.ApplicationUserInstance;
                if (user != null)
                {
                    AuthorizationLevel auth;
                    if (Enum.TryParse(input, out auth))
                    {
                        return user.UserRole(auth);
                    }
                }
            }

            return false;
        }

        [Collapsable]
        public bool HasAuthorization(string service)
        {
            if (string.IsNullOrEmpty(service))
            {
                return false;
            }

            // The saved authorization is looked up by service name ignoring case; a missing record
            // gives false, and otherwise its HasAuthorization flag is returned.
            var authorization = AuthorizationManager.Instance.FindSavedAuthorization(service, StringComparison.OrdinalIgnoreCase);
            return authorization != null && authorization.HasAuthorization;
        }

        [Collapsable]
        public bool IsAuthorized(string service)
        {
            if (string.IsNullOrEmpty(service))
            {
                return false;
            }

            // Uses the same case-insensitive lookup as HasAuthorization but returns the record's
            // IsAuthorized flag, so the two methods can return different results for the same
            // service.
            var authorization = AuthorizationManager.Instance.FindSavedAuthorization(service, StringComparison.OrdinalIgnoreCase);
            return authorization != null && authorization.IsAuthorized;
        }
    }
}
