using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using Pelvedor;
using Pelvedor.DataModel;
using IL;

namespace A
{
	internal sealed class WRI : ICommandMethodLibrary
	{
		/// <inheritdoc cref="ICommandMethodLibrary.LevelOfExposure" />
		public ExposureLevel LevelOfExposure => ExposureLevel.PublicAndNonPublic;

		/// <inheritdoc cref="ICommandMethodLibrary.Name" />
		public string Name => WEB.U(247187);
		
		/// <inheritdoc cref="ICommandMethodLibrary.Initialize" />
		public void Initialize() { }

		/// <summary>
		/// Return one of the two values based on availability, the first value if available otherwise the second
		/// </summary>
		/// <param name="input1">A</param>
		/// <param name="input2">B</param>
		/// <returns></returns>
		[ECU]
		public object ValueWithFallback(object input1, object input2)
		{
			// Input counts as missing when it is null or when its text form is empty or only
			// whitespace, so 0 or false still count as values.
			return input1 != null && !string.IsNullOrWhiteSpace(ZRI.amv(input1)) ? input1 : input2;
		}

		/// <summary>
		/// Return one of the three values based on availability, the first value if available otherwise the second
		/// </summary>
		/// <param name="input1">A</param>
		/// <param name="input2">B</param>
		/// <param name="input3">C</param>
		/// <returns></returns>
		[ECU]
		public object ValueWithFallback(object input1, object input2, object input3)
		{
			// Right-nested: input2 is checked first against input3, then input1 against that
			// result, giving a first-available order of 1, 2, 3.
			return this.ValueWithFallback(input1, this.ValueWithFallback(input2, input3));
		}

		/// <summary>
		/// url encode text
		/// </summary>
		/// <param name="value">Text to be encoded for url typing</param>
		/// <returns></returns>
		[ECU]
		public string UrlEncode(string value)
		{
			return string.IsNullOrEmpty(value) ? string.Empty : HttpUtility.UrlEncode(value);
		}

		/// <summary>
		/// Applies a command to always return value
		/// </summary>
		/// <param name="value">parameter</param>
		/// <returns></returns>
		[ECU]
		public object Add(object value)
		{
			return value;
		}

		/// <summary>
		/// Adds up two values
		/// </summary>
		/// <param name="value">Left hand operand</param>
		/// <param name="arg1">Right hand operand</param>
		/// <returns></returns>
		[ECU]
		public object Add(object value, object arg1)
		{
			// Both operands must parse as the same kind (int, then double, then date) before any
			// arithmetic. A mismatch falls through to returning the left value unchanged.
			if (value == null && arg1 == null)
			{
				return null;
			}

			int? valueAsInt = ZRI.amw(value);
			int? arg1AsInt = ZRI.amw(arg1);
			if (valueAsInt.HasValue && arg1AsInt.HasValue)
			{
				// Integer addition is unchecked by default, so an overflow wraps around instead of
				// throwing.
				return valueAsInt.Value + arg1AsInt.Value;
			}

			double? valueAsDouble = ZRI.anb(value);
			double? arg1AsDouble = ZRI.anb(arg1);
			if (valueAsDouble.HasValue && arg1AsDouble.HasValue)
			{
				return valueAsDouble.Value + arg1AsDouble.Value;
			}

			DateTime? valueAsDate = ZRI.anf(value);
			DateTime? arg1AsDate = ZRI.anf(arg1);
			// Computed before the HasValue check; when either date is missing the difference is
			// null and it is used only inside the guarded branch.
			TimeSpan? valueDiff = arg1AsDate - valueAsDate;

			if (valueAsDate.HasValue && arg1AsDate.HasValue)
			{
				// Adding arg1 minus value to value yields arg1's date. For example, with value 1
				// Jan and arg1 5 Jan, the result is 1 Jan plus 4 days, which is 5 Jan.
				DateTime valueInDateTimeType = ZRI.amx(valueAsDate);
				return valueInDateTimeType.Add(valueDiff.Value);
			}

			return value;
		}

		/// <summary>
		/// Get the number of years until the current date
		/// </summary>
		/// <param name="arg0">string date</param>
		/// <returns></returns>
		[ECU]
		public object DateDiffInYears(object arg0)
		{
			return this.DateDiffInYears(arg0, null);
		}

		/// <summary>
		/// Get the number of years from arg0 to arg1
		/// </summary>
		/// <param name="arg0">First date to compare</param>
		/// <param name="arg1">Second date to compare</param>
		/// <returns></returns>
		[ECU]
		public object DateDiffInYears(object arg0, object arg1)
		{
			DateTime birthday = ZRI.amx(arg0);
			if (birthday == DateTime.MinValue)
			{
				return null;
			}

			// A null second argument, or the special keyword compared case-insensitively, means
			// "now" in UTC.
			DateTime today = arg1 == null || WEB.U(84549).Equals(ZRI.amv(arg1), StringComparison.OrdinalIgnoreCase) ? DateTime.UtcNow : ZRI.amx(arg1);
			if (DateTime.MinValue != today)
			{
				int age = today.Year - birthday.Year;
				// Subtracts a year when the anniversary has not yet been reached. For example, a
				// birthday of 2000-06-10 and today 2024-03-01 gives 24 minus 1, which is 23.
				if (birthday > today.AddYears(-age))
				{
					age--;
				}

				return age;
			}

			return null;
		}

		/// <summary>
		/// Applies a command to always return value
		/// </summary>
		/// <param name="value">parameter</param>
		/// <returns></returns>
		[ECU]
		public object Multiply(object value)
		{
			return value;
		}

		/// <summary>
		/// Multiplies up two values
		/// </summary>
		/// <param name="value">Left hand operand</param>
		/// <param name="arg1">Right hand operand</param>
		/// <returns></returns>
		[ECU]
		public object Multiply(object value, object arg1)
		{
			if (value == null && arg1 == null)
			{
				return null;
			}

			int? valueAsInt = ZRI.amw(value);
			int? arg1AsInt = ZRI.amw(arg1);
			if (valueAsInt.HasValue && arg1AsInt.HasValue)
			{
				return valueAsInt.Value * arg1AsInt.Value;
			}

			double? valueAsDouble = ZRI.anb(value);
			double? arg1AsDouble = ZRI.anb(arg1);
			if (valueAsDouble.HasValue && arg1AsDouble.HasValue)
			{
				return valueAsDouble.Value * arg1AsDouble.Value;
			}

			// Unlike Add, mismatched or non-numeric operands give null rather than the left value.
			return null;
		}

		/// <summary>
		/// Applies a command to always return value
		/// </summary>
		/// <param name="value">parameter</param>
		/// <returns></returns>
		[ECU]
		public object Min(object value)
		{
			return value;
		}

		/// <summary>
		/// Returns the minimum of the two values
		/// </summary>
		/// <param name="arg0">Left hand operand</param>
		/// <param name="arg1">Right hand operand</param>
		/// <returns></returns>
		[ECU]
		public object Min(object arg0, object arg1)
		{
			if (arg0 == null && arg1 == null)
			{
				return null;
			}

			int? valueOneAsInt = ZRI.amw(arg0);
			int? valueTwoAsInt = ZRI.amw(arg1);
			if (valueOneAsInt.HasValue && valueTwoAsInt.HasValue)
			{
				return Math.Min(valueOneAsInt.Value, valueTwoAsInt.Value);
			}

			double? valueOneAsDouble = ZRI.anb(arg0);
			double? valueTwoAsDouble = ZRI.anb(arg1);
			if (valueOneAsDouble.HasValue && valueTwoAsDouble.HasValue)
			{
				return Math.Min(valueOneAsDouble.Value, valueTwoAsDouble.Value);
			}

			DateTime? valueOneAsDate = ZRI.anf(arg0);
			DateTime? valueTwoAsDate = ZRI.anf(arg1);
			if (valueOneAsDate.HasValue && valueTwoAsDate.HasValue)
			{
				// Dates are the last fallback, so strings that parse as numbers are compared
				// numerically, never as dates.
				return valueOneAsDate < valueTwoAsDate ? valueOneAsDate.Value : valueTwoAsDate.Value;
			}

			return null;
		}

		/// <summary>
		/// Applies a command to always return value
		/// </summary>
		/// <param name="value">parameter</param>
		/// <returns></returns>
		[ECU]
		public object Max(object value)
		{
			return value;
		}

		/// <summary>
		/// Returns the maximum of the two values
		/// </summary>
		/// <param name="arg0">Left hand operand</param>
		/// <param name="arg1">Right hand operand</param>
		/// <returns></returns>
		[ECU]
		public object Max(object arg0, object arg1)
		{
			if (arg0 == null && arg1 == null)
			{
				return null;
			}

			int? valueOneAsInt = ZRI.amw(arg0);
			int? valueTwoAsInt = ZRI.amw(arg1);
			if (valueOneAsInt.HasValue && valueTwoAsInt.HasValue)
			{
				return Math.Max(valueOneAsInt.Value, valueTwoAsInt.Value);
			}

			double? valueOneAsDouble = ZRI.anb(arg0);
			double? valueTwoAsDouble = ZRI.anb(arg1);
			if (valueOneAsDouble.HasValue && valueTwoAsDouble.HasValue)
			{
				return Math.Max(valueOneAsDouble.Value, valueTwoAsDouble.Value);
			}

			DateTime? valueOneAsDate = ZRI.anf(arg0);
			DateTime? valueTwoAsDate = ZRI.anf(arg1);
			if (valueOneAsDate.HasValue && valueTwoAsDate.HasValue)
			{
				return valueOneAsDate > valueTwoAsDate ? valueOneAsDate.Value : valueTwoAsDate.Value;
			}

			return null;
		}

		/// <summary>
		/// Apply to input string an upper case transformation
		/// </summary>
		/// <param name="input">Text or string to be converted</param>
		/// <returns></returns>
		[ECU]
		public string Upper(string input)
		{
			// Throws on null input, and the result depends on the current culture.
			return input.ToUpper();
		}

		/// <summary>
		/// Parse the input string as a datetime using the given culture
		/// </summary>
		/// <param name="input">Text or string to be converted</param>
		/// <param name="lcid">Culture name to be used while parsing</param>
		/// <returns></returns>
		[ECU]
		public object FromLocale(string input, string lcid)
		{
			if (string.IsNullOrEmpty(input))
			{
				return null;
			}

			if (input.Equals(WEB.U(84549), StringComparison.OrdinalIgnoreCase))
			{
				return DateTime.UtcNow;
			}

			// Without a culture the raw string is returned, not a parsed date, so callers may
			// receive either type.
			if (string.IsNullOrEmpty(lcid))
			{
				return input;
			}

			// Throws CultureNotFoundException for an unknown culture name instead of returning
			// null.
			CultureInfo provider = new CultureInfo(lcid, false);
			DateTime dateTimeResult;
			if (DateTime.TryParse(ZRI.amv(input), provider, DateTimeStyles.None, out dateTimeResult))
			{
				return dateTimeResult;
			}

			return null;
		}

		/// <summary>
		/// Apply to input string a lower case transformation
		/// </summary>
		/// <param name="input">Text or string to be converted</param>
		/// <returns></returns>
		[ECU]
		public string Lower(string input)
		{
			return input.ToLower();
		}

		/// <summary>
		/// Format date time to current culture date format
		/// </summary>
		/// <param name="date">Date time value to be converted</param>
		/// <returns></returns>
		[ECU]
		public string FormatDate(DateTime date)
		{
			return date == DateTime.MinValue ? string.Empty : WDI.C(date);
		}

		/// <summary>
		/// Format date time in the format desired
		/// </summary>
		/// <param name="date">Date time value to be converted</param>
		/// <param name="format">Format of the string given the date given</param>
		/// <returns></returns>
		[ECU]
		public string FormatDate(DateTime date, string format)
		{
			return this.FormatDate(date, format, null);
		}

		/// <summary>
		/// Format date time in the format and culture desired
		/// </summary>
		/// <param name="date">Date time value to be converted</param>
		/// <param name="format">Format of the string given the date given</param>
		/// <param name="locale">Culture name to be used while formatting</param>
		/// <returns></returns>
		[ECU]
		public string FormatDate(DateTime date, string format, string locale)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}

			if (string.IsNullOrEmpty(locale))
			{
				// Falls back to the app's translated culture name, so the format follows the
				// translation resources.
				locale = HGI.R[WEB.U(247230)];
			}

			CultureInfo myculture = new CultureInfo(locale, false);
			var selectedDate = Convert.ToDateTime(date);
			return string.Format(selectedDate.ToString(format, myculture));
		}

		/// <summary>
		/// Format date time to application culture datetime format
		/// </summary>
		/// <param name="date">Date time value to be converted</param>
		/// <returns></returns>
		[ECU]
		public string FormatDateTime(DateTime date)
		{
			return date == DateTime.MinValue ? string.Empty : WDI.NU(date);
		}

		/// <summary>
		/// Format Local date time to app's UI culture date time format
		/// </summary>
		/// <param name="date">DateTime value to be converted</param>
		/// <returns></returns>
		[ECU]
		public string FormatDateTimeLocal(DateTime date)
		{
			return date == DateTime.MinValue ? string.Empty : WDI.NU(date.ToLocalTime());
		}

		/// <summary>
		/// Format Local date time in the format desired
		/// </summary>
		/// <param name="date">DateTime value to be converted</param>
		/// <param name="format">Format of the string given the date given</param>
		/// <returns></returns>
		[ECU]
		public string FormatDateTimeLocal(DateTime date, string format)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}

			CultureInfo myculture = new CultureInfo(HGI.R[WEB.U(247230)], false);
			return string.Format(date.ToLocalTime().ToString(format, myculture));
		}

		/// <summary>
		/// Format date time to application date or time format
		/// </summary>
		/// <param name="date">Date time value to be converted</param>
		/// <returns></returns>
		[ECU]
		public string FormatDateOrTime(DateTime date)
		{
			return date == DateTime.MinValue ? string.Empty : WDI.BU(date);
		}

		/// <summary>
		/// Format DateTimeOffset to application date time format
		/// </summary>
		/// <param name="date">DateTimeOffset value to be converted</param>
		/// <returns></returns>
		[ECU]
		public string FormatDateOrTimeOffset(DateTimeOffset date)
		{
			return date == DateTimeOffset.MinValue ? string.Empty : WDI.Z(date);
		}

		/// <summary>
		/// Format date time to application culture time format
		/// </summary>
		/// <param name="date">Date time value to be converted</param>
		/// <returns></returns>
		[ECU]
		public string FormatTime(DateTime date)
		{
			return date == DateTime.MinValue ? string.Empty : WDI.X(date);
		}

		/// <summary>
		/// Format date time in the application's smart date format
		/// </summary>
		/// <param name="date">Date time value to be converted</param>
		/// <returns></returns>
		[ECU]
		public string FormatSmart(DateTime date)
		{
			return date == DateTime.MinValue ? string.Empty : WDI.O(date);
		}

		/// <summary>
		/// gets the track time in string format
		/// </summary>
		/// <param name="input">Date time value to be converted</param>
		/// <returns></returns>
		[ECU]
		public string FormatTrackTime(object input)
		{
			var timeInString = ZRI.amv(input);
			TimeSpan timeSpan = TimeSpan.Zero;
			// Unparseable or empty input yields an empty string, not an exception.
			if (TimeSpan.TryParse(timeInString, out timeSpan))
			{
				return timeSpan.ToString(WEB.U(247241));
			}

			return string.Empty;
		}

		/// <summary>
		/// Format date time as a short time ago text
		/// </summary>
		/// <param name="date">Date time value to be converted</param>
		/// <returns></returns>
		[ECU]
		public string FormatDateAgoShort(DateTime date)
		{
			return date == DateTime.MinValue ? string.Empty : WDI.T(date);
		}

		/// <summary>
		/// Use the command to translate a string using the translation module
		/// </summary>
		/// <param name="input">Text or string to be translated on translator</param>
		/// <returns></returns>
		[ECU]
		public string Translate(string input)
		{
			return HGI.R[input];
		}

		/// <summary>
		/// Use the command to translate plus add posix to a string using the translation module
		/// </summary>
		/// <param name="input">Text or string to be translated on translator</param>
		/// <param name="posix">ending to be added at the end of the string given</param>
		/// <returns></returns>
		[ECU]
		public string Translate(string input, string posix)
		{
			return string.Concat(HGI.R[input], posix ?? string.Empty);
		}

		/// <summary>
		/// Use the command to format price in String value and Append CurrencySymbol to the price passed
		/// </summary>
		/// <param name="value">Text or string to be formatted on amount</param>
		/// <returns></returns>
		[ECU]
		public string FormatCurrency(string value)
		{
			return LDI.V(value);
		}

		/// <summary>
		/// Use the command to format an amount followed by the text matching that amount
		/// </summary>
		/// <param name="amount">Amount to be checked against 1</param>
		/// <param name="ifOne">value to be appended at the end if the amount is equal to 1</param>
		/// <param name="ifMore">value to be appended at the end if the amount is not equal to 1</param>
		/// <returns></returns>
		[ECU]
		public string FormatAmount(int amount, string ifOne, string ifMore)
		{
			// The singular text is used only for exactly 1; 0 and negatives take the plural text.
			return string.Format(WEB.U(100543), amount, amount == 1 ? ifOne : ifMore);
		}

		/// <summary>
		/// Use the command to check if value is not empty
		/// </summary>
		/// <param name="data">Text or string to be check for the value against empty</param>
		/// <returns></returns>
		[ECU]
		public bool HasValue(object data)
		{
			if (data == null)
			{
				return false;
			}
			else if (data is DateTime)
			{
				// For DateTime, the result depends on how ZRI.anf treats the value, not on
				// null-ness.
				return ZRI.anf(data).HasValue;
			}

			return !string.IsNullOrEmpty(data.ToString());
		}

		/// <summary>
		/// Use the command to get negated value 
		/// </summary>
		/// <param name="value">Text or string to be check for the negative value or complementary value</param>
		/// <returns></returns>
		[ECU]
		public bool Not(bool value)
		{
			return !value;
		}

		/// <summary>
		/// Use this command to check if the values or conditions provided results in true currently
		/// </summary>
		/// <param name="valueOne">values to be check for inclusion in or</param>
		/// <param name="valueTwo">values to be check for inclusion in or</param>
		/// <returns></returns>
		[ECU]
		public bool Or(bool valueOne, bool valueTwo)
		{
			return valueOne || valueTwo;
		}

		/// <summary>
		/// Use this command to check if the values or conditions provided results in true currently
		/// </summary>
		/// <param name="valueOne">values to be check for inclusion in or</param>
		/// <param name="valueTwo">values to be check for inclusion in or</param>
		/// <param name="valueThree">values to be check for inclusion in or</param>
		/// <returns></returns>
		[ECU]
		public bool Or(bool valueOne, bool valueTwo, bool valueThree)
		{
			return valueOne || valueTwo || valueThree;
		}

		/// <summary>
		/// Use this command to check if the values or conditions provided results in true currently
		/// </summary>
		/// <param name="valueOne">values to be check for inclusion in and</param>
		/// <param name="valueTwo">values to be check for inclusion in and</param>
		/// <returns></returns>
		[ECU]
		public bool And(bool valueOne, bool valueTwo)
		{
			return valueOne && valueTwo;
		}

		/// <summary>
		/// Use this command to check if the values or conditions provided results in true currently
		/// </summary>
		/// <param name="valueOne">values to be check for inclusion in and</param>
		/// <param name="valueTwo">values to be check for inclusion in and</param>
		/// <param name="valueThree">values to be check for inclusion in and</param>
		/// <returns></returns>
		[ECU]
		public bool And(bool valueOne, bool valueTwo, bool valueThree)
		{
			return valueOne && valueTwo && valueThree;
		}

		/// <summary>
		/// Use this command to decode html entities in the input
		/// </summary>
		/// <param name="value">values to decode the input</param>
		/// <returns></returns>
		[ECU]
		public string HtmlDecode(string value)
		{
			return string.IsNullOrEmpty(value) ? value : HttpUtility.HtmlDecode(value);
		}

		/// <summary>
		/// Truncate the string to the desired length and add dots at the end if the string is defined
		/// </summary>
		/// <param name="value">the string input</param>
		/// <param name="maxLength">the maxLength to which the input can be truncated to</param>
		/// <returns></returns>
		[ECU]
		public string TruncateWithDots(string value, int maxLength)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			value = WDI.Z(value);
			return WDI.Y(value, maxLength);
		}

		/// <summary>
		/// Split the the string data based on the split character and the index defined
		/// </summary>
		/// <param name="value">the string input</param>
		/// <param name="index">the index for split string</param>
		/// <param name="split">the string or character the string is to be separated by</param>
		/// <returns></returns>
		[ECU]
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

			// Empty entries are dropped before indexing, so "a,,b" split on "," gives "b" at index
			// 1.
			string[] result = value.Split(new[] { split }, StringSplitOptions.RemoveEmptyEntries);
			if (index < result.Length)
			{
				return result[index];
			}

			return null;
		}

		/// <summary>
		/// Format a numeric string using the decimal and group separators defined
		/// </summary>
		/// <param name="value">the string input</param>
		/// <param name="decimalSeperator">the string which the decimal portion is to be separated with</param>
		/// <param name="groupSeparator">the string which the groups of the value are to be separated with</param>
		/// <returns></returns>
		[ECU]
		public string FormatDecimal(string value, string decimalSeperator, string groupSeparator)
		{
			NumberFormatInfo nfi = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
			if (!string.IsNullOrEmpty(decimalSeperator))
			{
				nfi.NumberDecimalSeparator = decimalSeperator;
			}

			if (!string.IsNullOrEmpty(groupSeparator))
			{
				nfi.NumberGroupSeparator = groupSeparator;
			}

			// The separators are changed on a clone of the current culture info, so the shared
			// culture object is left unchanged.
			double valueinDouble = ZRI.anc(value);
			var result = valueinDouble.ToString(WEB.U(224498), nfi);
			return result;
		}

		/// <summary>
		/// Use this command to check if the values or conditions provided results in equal currently
		/// </summary>
		/// <param name="valueOne">values to be check for inclusion in equal</param>
		/// <param name="valueTwo">values to be check for inclusion in equal</param>
		/// <returns></returns>
		[ECU]
		public bool Equals(string valueOne, string valueTwo)
		{
			// Ordinal and case-sensitive; two nulls are equal.
			return string.Equals(valueOne, valueTwo);
		}

		/// <summary>
		/// Use this command to check if the values or conditions provided results in contains currently
		/// </summary>
		/// <param name="input">the string values to be checked for contains</param>
		/// <param name="containsValue">value to be check if string contains in contains</param>
		/// <returns></returns>
		[ECU]
		public bool Contains(string input, string containsValue)
		{
			if (string.IsNullOrEmpty(input))
			{
				return false;
			}

			if (string.IsNullOrEmpty(containsValue))
			{
				return false;
			}

			return input.Contains(containsValue);
		}

		/// <summary>
		/// Use this command to replace content in this command
		/// </summary>
		/// <param name="value">values to be check for inclusion in replace</param>
		/// <param name="old">values to be check for inclusion in replace</param>
		/// <param name="newVal">values to be check for inclusion in replace</param>
		/// <returns></returns>
		[ECU]
		public string Replace(string value, string old, string newVal)
		{
			// Throws when old is null or empty, unless value is empty.
			return string.IsNullOrEmpty(value) ? string.Empty : value.Replace(old, newVal);
		}

		/// <summary>
		/// Builds the previewer resource name for the input
		/// </summary>
		/// <param name="input">Resource name</param>
		/// <returns></returns>
		[ECU]
		public string PreviewerResource(string input)
		{
			return OU(input);
		}

		/// <summary>
		/// Checks whether the current user has the given authorization level
		/// </summary>
		/// <param name="input">Name of the authorization level</param>
		/// <returns></returns>
		[ECU]
		public bool UserRole(string input)
		{
			if (!string.IsNullOrEmpty(input))
			{
				// Upper-cases only the first letter before the enum parse. This parse is
				// case-sensitive, so the rest of the name must already match the enum member.
				input = string.Format(WEB.U(110078), input.Substring(0, 1).ToUpperInvariant(), input.Substring(1));
				ApplicationUser user = AJI.JJI.H.XU.ApplicationUserInstance;
				Pelvedor.Environment.AuthorizationLevel level;
				if (Enum.TryParse(input, out level))
				{
					// A missing user gives false instead of an exception.
					return user?.BV(level) == true;
				}
			}

			return false;
		}

		[ECU]
		public bool HasAuthorization(string service)
		{
			if (string.IsNullOrEmpty(service))
			{
				return false;
			}

			// Service lookup ignores case; an unknown service gives null status and so false.
			ONI status = AJI.MitaDex.BI.BV(service, StringComparison.OrdinalIgnoreCase);
			return status?.HasAuthorization == true;
		}

		[ECU]
		public bool IsAuthorized(string service)
		{
			if (string.IsNullOrEmpty(service))
			{
				return false;
			}

			ONI status = AJI.MitaDex.BI.BV(service, StringComparison.OrdinalIgnoreCase);
			return status?.IsAuthorized == true;
		}
        
        public static string OU(string input)
		{
			// Only the part before the first dot is kept, so "name.ext.x" becomes "name".
			if (input.Contains("."))
			{
				string[] splitInput = input.Split('.');
				string firstComponent = splitInput.First();
				input = firstComponent;
			}

			string templateResourceItem = WEB.U(137767) + input.Replace(WEB.U(145693), WEB.U(133960)).ToLower();
			return templateResourceItem;
		}
	}

	internal sealed class HRI
	{
		/// <summary>
		/// These caches are static and shared by every instance; keys combine the type prefix with
		/// the normalized value, so equal values of different types do not collide.
		/// </summary>
		private static HashSet<string> failedKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		private static Dictionary<string, string> resolvedNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private static AUU launcher = new AUU();
		private static Dictionary<string, int> typeIndexes;
		private string currentValue;
		private string keyPrefix;
		private Action clickAction;
		private Action<Action> resolver;
		private Func<string, bool> validator;
		private Func<string, string> displayFormatter;
		private Func<string, string> inputNormalizer;
		private Action click;
		private string displayName;
		public Action Click { get { return this.click; } private set { this.click = value; } }
		public string DisplayName { get { return this.displayName; } private set { this.displayName = value; } }

		public HRI(string type)
		{
			this.keyPrefix = string.Empty;
			this.validator = AcceptAll;
			this.inputNormalizer = TrimInput;
			this.Click = null;
			this.DisplayName = HGI.R[WEB.U(218299)];
			if (type != null)
			{
				// The lookup table is built lazily on first use and then reused; nothing here
				// guards concurrent first construction.
				if (typeIndexes == null)
				{
					typeIndexes = new Dictionary<string, int>(10)
					{
						{
							WEB.U(247258), 0
						},
						{
							WEB.U(175052), 1
						},
						{
							WEB.U(102010), 2
						},
						{
							WEB.U(111606), 3
						},
						{
							WEB.U(83445), 4
						},
						{
							WEB.U(197554), 5
						},
						{
							WEB.U(83553), 6
						},
						{
							WEB.U(247263), 7
						},
						{
							WEB.U(145388), 8
						},
						{
							WEB.U(162454), 9
						}
					};
				}

				int index;
				if (typeIndexes.TryGetValue(type, out index))
				{
					switch (index)
					{
						case 0:
						case 1:
							this.keyPrefix = WEB.U(247497);
							this.clickAction = this.OpenFacebookProfile;
							this.resolver = this.ResolveFacebookName;
							return;
						case 2:
						case 3:
							this.keyPrefix = WEB.U(247504);
							this.inputNormalizer = NormalizeWebsite;
							this.displayFormatter = StripWebsitePrefix;
							this.validator = IsWebAddress;
							this.clickAction = this.OpenWebsite;
							return;
						case 4:
						case 5:
							this.keyPrefix = WEB.U(247513);
							this.clickAction = this.SendEmail;
							return;
						case 6:
						case 7:
							this.keyPrefix = WEB.U(120183);
							this.clickAction = this.CallNumber;
							return;
						case 8:
							this.keyPrefix = WEB.U(247524);
							this.clickAction = this.OpenProfileByFormat;
							return;
						case 9:
							this.keyPrefix = WEB.U(247531);
							this.displayFormatter = StripPattern;
							this.resolver = this.ResolveByProbing;
							this.clickAction = this.OpenProfileLink;
							return;
					}
				}
			}

			// Reached for a null type or any type not in the table, because every matched case
			// returns before this point.
			throw new System.ApplicationException(WEB.U(247538));
		}

		public static bool NU(string type)
		{
			// Holds the same keys as the constructor table, so a type accepted here is expected to
			// construct without throwing. Unlike that table, the match here ignores case.
			var socialEntries = new[]
			{
				WEB.U(175052), WEB.U(247258), WEB.U(102010), WEB.U(111606), WEB.U(83445), WEB.U(197554), WEB.U(83553), WEB.U(247263), WEB.U(145388), WEB.U(162454)
			};
			return Array.FindIndex(socialEntries, v => v.Equals(type, StringComparison.OrdinalIgnoreCase)) >= 0;
		}

		/// <summary>
		/// Check input and return an appropriate DisplayName.
		/// </summary>
		/// <param name="input"></param>
		/// <param name="onCompleted"></param>
		/// <returns></returns>
		public string NU(string input, Action onCompleted = null)
		{
			this.currentValue = this.inputNormalizer(input);
			if (string.IsNullOrEmpty(this.currentValue))
			{
				// Empty normalized input becomes the display name itself, replacing the
				// placeholder set in the constructor.
				return this.DisplayName = this.currentValue;
			}

			string key = this.keyPrefix + this.currentValue;
			lock (resolvedNames)
			{
				// Known failures and values rejected by the validator both yield an empty name and
				// leave Click unset, so nothing is clickable for them.
				if (failedKeys.Contains(key) || !this.validator(this.currentValue))
				{
					return this.DisplayName = string.Empty;
				}

				// A cached name also restores the click action, so repeated values skip the resolver
				// and any network call.
				if (resolvedNames.ContainsKey(key))
				{
					this.Click = this.clickAction;
					return this.DisplayName = resolvedNames[key];
				}

				// Keeps the shared cache near 256 entries by removing whichever entry enumeration
				// yields first; Dictionary gives no order guarantee, so this is not strictly
				// oldest-first.
				while (resolvedNames.Count > 256)
				{
					resolvedNames.Remove(resolvedNames.FirstOrDefault().Key);
				}

				// The failure set is cleared wholesale once it passes 64 entries, so previously failed
				// values get another lookup after that point.
				if (failedKeys.Count > 64)
				{
					failedKeys.Clear();
				}
			}

			if (this.resolver == null)
			{
				this.DisplayName = this.displayFormatter != null ? this.displayFormatter(this.currentValue) : this.currentValue;
				this.Click = this.clickAction;
			}
			else
			{
				// With a resolver, the returned DisplayName is whatever the resolver has set so
				// far; for asynchronous resolvers this is still the previous value.
				this.resolver(onCompleted);
			}

			return this.DisplayName;
		}

		private void ResolveFacebookName(Action onCompleted)
		{
			NXI.TZI.TZI(this.currentValue, (FacebookModel.User user, string error) =>
			{
				this.ApplyResult(error == null && user != null, error != null || user == null ? string.Empty : user.name);
				WE.HU(onCompleted);
			});
		}

		/// <summary>
		/// Runs synchronously when the value already contains the marker text at a position after
		/// the first character: it is accepted as is, and onCompleted is not invoked on that path.
		/// </summary>
		private void ResolveByProbing(Action onCompleted)
		{
			if (this.currentValue.IndexOf(WEB.U(247270), StringComparison.OrdinalIgnoreCase) > 0)
			{
				this.ApplyResult(true, this.currentValue);
				return;
			}

			// Probing runs off the calling thread, so DisplayName and Click change after NU has
			// returned; callers learn of the change only through onCompleted.
			Task.Run(async () =>
			{
				using (HttpClient client = HttpClientExtensions.Create(TimeSpan.FromSeconds(5d)))
				{
					// The suffixes are tried in order and the first HEAD request that completes
					// without throwing wins. Any HTTP status counts as success here, since only
					// exceptions move on to the next suffix.
					string[] suffixes = new[] { WEB.U(150099), WEB.U(593023), WEB.U(593030) };
					foreach (string suffix in suffixes)
					{
						string url = string.Format(WEB.U(593035), this.currentValue, suffix);
						HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Head, url);
						try
						{
							await client.SendAsync(request);
							// currentValue is replaced by the probed URL before ApplyResult, so
							// the cache key and the later click action both use the full URL
							// rather than the original input.
							this.currentValue = url;
							this.ApplyResult(true, url);
							WE.HU(onCompleted);
							return;
						}
						catch
						{
						}
					}
				}

				// Reached only when every suffix threw (including a timeout after five seconds),
				// so the key is recorded as failed and later calls return an empty name without
				// probing.
				this.ApplyResult(false, string.Empty);
				WE.HU(onCompleted);
			});
		}

		private static string NormalizeWebsite(string input)
		{
			// Returns empty for null or input made only of trim characters; NU then treats that as
			// an empty value.
			string result = (input ?? string.Empty).Trim(WEB.U(247297).ToCharArray());
			if (string.IsNullOrEmpty(result))
			{
				return result;
			}

			if (result.StartsWith(WEB.U(108166), StringComparison.OrdinalIgnoreCase))
			{
				return result;
			}

			// Two prefixing branches: one prepends a shorter scheme part for input starting with
			// the checked prefix, the other prepends the full prefix. In both cases IsWebAddress
			// can then accept the result.
			if (result.StartsWith(WEB.U(247310)))
			{
				return WEB.U(247315) + result;
			}

			return WEB.U(92267) + result;
		}

		private void ApplyResult(bool found, string name)
		{
			// The formatter is applied before caching, so resolvedNames holds display-ready text
			// and later hits are not formatted twice.
			name = this.displayFormatter != null ? this.displayFormatter(name) : name;
			string key = this.keyPrefix + this.currentValue;
			// Duplicate keys are skipped instead of overwritten, because Dictionary.Add would
			// throw on a key that is already present.
			lock (resolvedNames)
			{
				if (found)
				{
					if (!resolvedNames.ContainsKey(key))
					{
						resolvedNames.Add(key, name);
					}
				}
				else if (!failedKeys.Contains(key))
				{
					failedKeys.Add(key);
				}
			}

			this.DisplayName = name;
			// Click is enabled only for a non-empty name, so a failed lookup leaves the entry
			// inert.
			if (!string.IsNullOrEmpty(this.DisplayName))
			{
				this.Click = this.clickAction;
			}
		}

		private static bool AcceptAll(string input)
		{
			return true;
		}

		private static string TrimInput(string input)
		{
			// Unlike NormalizeWebsite, this throws on null input.
			return input.Trim(WEB.U(247328).ToCharArray());
		}

		private void OpenFacebookProfile()
		{
			launcher.OpenWebSite(HGI.R[WEB.U(175069)], string.Format(WEB.U(247341), this.currentValue));
		}

		private static string StripWebsitePrefix(string input)
		{
			return input.Replace(WEB.U(92267), string.Empty).Replace(WEB.U(140421), string.Empty);
		}

		private static bool IsWebAddress(string input)
		{
			return (input ?? string.Empty).StartsWith(WEB.U(108166), StringComparison.OrdinalIgnoreCase);
		}

		private void OpenWebsite()
		{
			launcher.OpenWebSite(this.currentValue);
		}

		private void SendEmail()
		{
			launcher.Email(this.currentValue, null, null);
		}

		private void CallNumber()
		{
			launcher.Call(this.currentValue);
		}

		private void OpenProfileByFormat()
		{
			launcher.OpenWebSite(HGI.R[WEB.U(175037)], string.Format(WEB.U(140966), this.currentValue));
		}

		private static string StripPattern(string input)
		{
			return Regex.Replace(input, WEB.U(247396), string.Empty);
		}

		private void OpenProfileLink()
		{
			launcher.OpenWebSite(HGI.R[WEB.U(175234)], this.currentValue, false, true);
		}
	}

}
