/*
 * Exposes helper functions that script expressions call by name. They cover null-aware fallbacks
 * and arithmetic and comparisons that try integer, then floating-point, then date readings of
 * loosely typed arguments. They also cover date and number formatting, string utilities, boolean
 * combinators, and checks of the current user's role and of web service authorization. The longer
 * ValueWithFallback overloads nest the two-argument form, so its blank test is written once.
 * Conversions go through the Global.DB* helpers. Most date formatters treat DateTime.MinValue as
 * no date and return an empty string.
 */
namespace Pelvedor
{
	using System;
	using System.Linq;
	using Reflection = System.Reflection;
	using MitaDex;
	using Pelvedor.DataModel;
	using Pelvedor.Scripting;
	using Pelvedor.Services;
	using Pelvedor.Expressions;
	using System.Runtime.CompilerServices;

	[Foundation.Preserve(AllMembers = true)]
	class ItemTemplateCommands : ICommandMethodLibrary
	{
		/// <summary>
		/// The ICommandMethodLibrary members report public and non-public exposure and a fixed
		/// library name; Initialize has nothing to prepare.
		/// </summary>
		public ExposureLevel LevelOfExposure => ExposureLevel.PublicAndNonPublic;
		public string Name => "ItemTemplateCommands";
		public void Initialize()
		{
		}

		/// <summary>
		/// The zero- and one-argument overloads are the base cases: no argument gives null, and a
		/// single argument is returned as is, even when blank.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object ValueWithFallback() => null;
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object ValueWithFallback(object input1) => input1;

		/// <summary>
		/// Falls back to input2 when input1 is null or its DBString form is empty or whitespace;
		/// input2 is returned without that check, so it may still be blank.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object ValueWithFallback(object input1, object input2)
		{
			return (input1 == null || string.IsNullOrWhiteSpace(Global.DBString(input1)) ? input2 : input1);
		}

		/// <summary>
		/// Nests the two-argument form from the right, so the first non-blank argument wins: for
		/// (null, "", "x") the inner call gives "x" and the outer call returns it. The last
		/// argument comes back even when every argument is blank.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object ValueWithFallback(object input1, object input2, object input3)
		{
			return ValueWithFallback(input1, ValueWithFallback(input2, input3));
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object ValueWithFallback(object input1, object input2, object input3, object input4)
		{
			return ValueWithFallback(input1, ValueWithFallback(input2, input3, input4));
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string UrlEncode(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}
			return System.Web.HttpUtility.UrlEncode(value);
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object Add(object value)
		{
			return value;
		}

		/// <summary>
		/// Tries readings in a fixed order: if both convert to integers their sum is returned (2
		/// and 3 give 5), else if both convert to doubles their sum. Else a date in value plus a
		/// TimeSpan string in arg1 is tried, so "01:30:00" moves the date 90 minutes later. When
		/// none applies, value comes back unchanged rather than null.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object Add(object value, object arg1)
		{
			if (value == null && arg1 == null)
			{
				return null;
			}
			int? int1 = Global.DBIntNull(value);
			int? int2 = Global.DBIntNull(arg1);
			if (int1.HasValue && int2.HasValue)
			{
				return int1 + int2;
			}
			double? double1 = Global.DBDoubleNull(value);
			double? double2 = Global.DBDoubleNull(arg1);
			if (double1.HasValue && double2.HasValue)
			{
				return double1 + double2;
			}
			DateTime? date1 = Global.DBDateTimeNull(value);
			TimeSpan diff = TimeSpan.Zero;
			if (date1.HasValue && arg1 != null && TimeSpan.TryParse(Global.DBString(arg1), out diff))
			{
				return Global.DBDateTime(date1).Add(diff);
			}
			return value;
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object DateDiffInYears(object arg0)
		{
			return DateDiffInYears(arg0, null);
		}

		/// <summary>
		/// Counts whole years from arg0 to arg1, where a null arg1 or the text "now" in any case
		/// means the current UTC time. A start or end equal to DateTime.MinValue gives null.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object DateDiffInYears(object arg0, object arg1)
		{
			DateTime start = Global.DBDateTime(arg0);
			if (start == DateTime.MinValue)
			{
				return null;
			}
			DateTime end = (arg1 == null || "now".Equals(Global.DBString(arg1), StringComparison.OrdinalIgnoreCase)) ? DateTime.UtcNow : Global.DBDateTime(arg1);
			if (DateTime.MinValue != end)
			{
				// Subtracts calendar years, then takes one off if the anniversary is not reached
				// yet. A start on the 15th and an end on the 14th of the same month 24 years later
				// first gives 24. Moving the end back 24 years lands a day before the start, so
				// the result is 23.
				int years = end.Year - start.Year;
				if (start > end.AddYears(-years)) years--;
				return years;
			}

			return null;

		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object Multiply(object value)
		{
			return value;
		}

		/// <summary>
		/// Uses the same integer-then-double order as Add, but has no date case, and arguments that
		/// convert to neither give null instead of the first argument.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object Multiply(object value, object arg1)
		{
			if (value == null && arg1 == null)
			{
				return null;
			}
			int? int1 = Global.DBIntNull(value);
			int? int2 = Global.DBIntNull(arg1);
			if (int1.HasValue && int2.HasValue)
			{
				return int1 * int2;
			}
			double? double1 = Global.DBDoubleNull(value);
			double? double2 = Global.DBDoubleNull(arg1);
			if (double1.HasValue && double2.HasValue)
			{
				return double1 * double2;
			}
			return null;
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object Min(object value)
		{
			return value;
		}

		/// <summary>
		/// Compares as integers, then doubles, then dates, using the first kind both arguments
		/// convert to; anything else gives null. The result is a plain int, double or DateTime, and
		/// equal dates return arg1.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object Min(object arg0, object arg1)
		{
			if (arg0 == null && arg1 == null)
			{
				return null;
			}
			int? int1 = Global.DBIntNull(arg0);
			int? int2 = Global.DBIntNull(arg1);
			if (int1.HasValue && int2.HasValue)
			{
				return Math.Min(int1.Value, int2.Value);
			}
			double? double1 = Global.DBDoubleNull(arg0);
			double? double2 = Global.DBDoubleNull(arg1);
			if (double1.HasValue && double2.HasValue)
			{
				return Math.Min(double1.Value, double2.Value);
			}
			DateTime? date1 = Global.DBDateTimeNull(arg0);
			DateTime? date2 = Global.DBDateTimeNull(arg1);
			if (date1.HasValue && date2.HasValue)
			{
				return (date1.Value < date2.Value) ? date1.Value : date2.Value;
			}
			return null;
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object Max(object value)
		{
			return value;
		}

		/// <summary>
		/// Mirrors Min with the larger value taken at each stage; equal dates again return arg1.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object Max(object arg0, object arg1)
		{
			if (arg0 == null && arg1 == null)
			{
				return null;
			}
			int? int1 = Global.DBIntNull(arg0);
			int? int2 = Global.DBIntNull(arg1);
			if (int1.HasValue && int2.HasValue)
			{
				return Math.Max(int1.Value, int2.Value);
			}
			double? double1 = Global.DBDoubleNull(arg0);
			double? double2 = Global.DBDoubleNull(arg1);
			if (double1.HasValue && double2.HasValue)
			{
				return Math.Max(double1.Value, double2.Value);
			}
			DateTime? date1 = Global.DBDateTimeNull(arg0);
			DateTime? date2 = Global.DBDateTimeNull(arg1);
			if (date1.HasValue && date2.HasValue)
			{
				return (date1.Value > date2.Value) ? date1.Value : date2.Value;
			}
			return null;
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string Upper(string input)
		{
			return input.ToUpper();
		}

		/// <summary>
		/// Parses input as a date in the culture named by lcid. "now" in any case returns the
		/// current UTC time before lcid is looked at, and an empty lcid returns the input string
		/// untouched. Text the culture cannot parse gives null, while a culture name the
		/// CultureInfo constructor does not know throws.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public object FromLocale(string input, string lcid)
		{
			if (string.IsNullOrEmpty(input))
			{
				return null;
			}
			if ("now".Equals(input, StringComparison.OrdinalIgnoreCase))
			{
				return DateTime.UtcNow;
			}
			else if (string.IsNullOrEmpty(lcid))
			{
				return input;
			}
			System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(lcid, false);
			DateTime date = DateTime.MinValue;
			if (DateTime.TryParse(Global.DBString(input), culture, System.Globalization.DateTimeStyles.None, out date))
			{
				return date;
			}
			return null;
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string Lower(string input)
		{
			return input.ToLower();
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatDate(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			return date.FormatDatumNormaalWithoutTime();
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatDate(DateTime date, string format)
		{
			return FormatDate(date, format, null);
		}

		/// <summary>
		/// An empty locale falls back to the culture name L.S returns for "en-Us"; format is then
		/// applied as a .NET date format string in that culture.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatDate(DateTime date, string format, string locale)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			if (string.IsNullOrEmpty(locale)) locale = L.S["en-Us"];
			var culture = new System.Globalization.CultureInfo(locale, false);
			return string.Format(Convert.ToDateTime(date).ToString(format, culture));
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatDateTime(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			return date.FormatDateNormal();
		}

		/// <summary>
		/// ToLocalTime treats a value of Unspecified kind as UTC and leaves a Local one as it is.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatDateTimeLocal(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			return date.ToLocalTime().FormatDateNormal();
		}

		/// <summary>
		/// Shifts to local time and, having no locale parameter, formats in the culture named by
		/// L.S["en-Us"].
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatDateTimeLocal(DateTime date, string format)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			var culture = new System.Globalization.CultureInfo(L.S["en-Us"], false);
			return string.Format(date.ToLocalTime().ToString(format, culture));
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatDateOrTime(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			return date.FormatDatumOfTijd();
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatDateOrTimeOffset(DateTimeOffset date)
		{
			if (date == DateTimeOffset.MinValue)
			{
				return string.Empty;
			}
			return date.FormatDatumOfTijd();
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatTime(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			return date.FormatTijd();
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatSmart(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			return date.FormatDateTimeToTimePassedOngeveer();
		}

		/// <summary>
		/// Accepts anything whose string form TimeSpan.TryParse reads. The hh:mm:ss pattern drops
		/// the day part, so "1.02:03:04" prints as "02:03:04". Text that does not parse gives an
		/// empty string.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatTrackTime(object input)
		{
			var text = Global.DBString(input);
			TimeSpan time = TimeSpan.Zero;
			if (TimeSpan.TryParse(text, out time))
			{
				return time.ToString(@"hh\:mm\:ss");
			}
			return string.Empty;
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatDateAgoShort(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			return date.ParseShortDate();
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string Translate(string input)
		{
			return L.S[input];
		}

		/// <summary>
		/// The suffix is appended after the lookup, untranslated, and a null suffix adds nothing.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string Translate(string input, string posix)
		{
			return L.S[input] + (posix ?? string.Empty);
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatCurrency(string value)
		{
			return value.FormatCurrency();
		}

		/// <summary>
		/// Takes the singular word only for exactly 1, so 1 gives "1 " plus ifOne, while 0 and 5
		/// take ifMore.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatAmount(int amount, string ifOne, string ifMore)
		{
			return string.Format("{0} {1}", amount, amount == 1 ? ifOne : ifMore);
		}

		/// <summary>
		/// A DateTime counts only if DBDateTimeNull accepts it; any other non-null value counts
		/// when its ToString is non-empty, so a whitespace string still has a value.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public bool HasValue(object data)
		{
			if (data == null)
			{
				return false;
			}
			else if (data is DateTime)
			{
				return Global.DBDateTimeNull(data) != null;
			}
			return !string.IsNullOrEmpty(data.ToString());
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public bool Not(bool value)
		{
			return !value;
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public bool Or(bool valueOne, bool valueTwo)
		{
			return valueOne | valueTwo;
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public bool Or(bool valueOne, bool valueTwo, bool valueThree)
		{
			return valueOne | valueTwo | valueThree;
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public bool And(bool valueOne, bool valueTwo)
		{
			return valueOne && valueTwo;
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public bool And(bool valueOne, bool valueTwo, bool valueThree)
		{
			return valueOne && valueTwo && valueThree;
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string HtmlDecode(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			return System.Web.HttpUtility.HtmlDecode(value);
		}

		/// <summary>
		/// HTML tags are stripped before ToSlugDotted applies maxLength, so markup does not use up
		/// the length.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string TruncateWithDots(string value, int maxLength)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			value = value.RemoveHtmlTags();
			return value.ToSlugDotted(maxLength);
		}

		/// <summary>
		/// Empty pieces are discarded before indexing, so "a,,b" split on "," has "b" at index 1.
		/// An empty value is returned as is, while an empty separator, a negative index or an index
		/// past the last piece gives null.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string Split(string value, int index, string split)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			if (string.IsNullOrEmpty(split))
			{
				// can't split on ""!
				return null;
			}
			if (index < 0)
			{
				return null;
			}
			string[] parts = value.Split(new string[] { split }, StringSplitOptions.RemoveEmptyEntries);
			if (index < parts.Length)
			{
				return parts[index];
			}
			return null;
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string FormatDecimal(string value, string decimalSeperator, string groupSeparator)
		{
			// CurrentInfo is read-only, so it is cloned before the separators are overridden, and
			// an empty separator argument keeps the current culture's one. The "N" format then
			// groups thousands and uses the culture's default number of decimal digits.
			var localIso = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
			if (!string.IsNullOrEmpty(decimalSeperator))
			{
				localIso.NumberDecimalSeparator = decimalSeperator;
			}
			if (!string.IsNullOrEmpty(groupSeparator))
			{
				localIso.NumberGroupSeparator = groupSeparator;
			}
			return Global.DBDouble(value).ToString("N", localIso);

		}
		/// <summary>
		/// Ordinal and case-sensitive, unlike Contains and Replace below; two nulls count as equal.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public bool Equals(string valueOne, string valueTwo)
		{
			return string.Equals(valueOne, valueTwo);
		}

		/// <summary>
		/// Ignores case, and an empty input or empty search value gives false rather than the usual
		/// true for an empty search.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public bool Contains(string input, string containsValue)
		{
			if (string.IsNullOrEmpty(input)) return false;

			if (string.IsNullOrEmpty(containsValue)) return false;
			return input.Contains(containsValue, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// A null or empty value becomes an empty string. Matching of old ignores case, and an
		/// empty old makes string.Replace throw ArgumentException.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string Replace(string value, string old, string newVal)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}
			return value.Replace(old, newVal, StringComparison.OrdinalIgnoreCase);
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public string PreviewerResource(string input)
		{
			return ConvertToPreviewerResource(input);
		}

		/// <summary>
		/// Enum.TryParse is case-sensitive here, so the first letter is upper-cased to let "admin"
		/// match a member spelled with a leading capital. The rest must match exactly. With no
		/// current user or no matching level, the answer is false.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public bool UserRole(string input)
		{

			if (!string.IsNullOrEmpty(input))
			{
				input = string.Format("{0}{1}", Char.ToUpperInvariant(input[0]), input.Substring(1));
				var user = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance;
				Environment.AuthorizationLevel level;
				if (user != null && Enum.TryParse<Environment.AuthorizationLevel>(input, out level))
					return user.IsInRole(level);
			}
			return false;
		}

		/// <summary>
		/// Both authorization checks look the web service up by name ignoring case and answer false
		/// for an empty name or an unknown service; HasAuthorization and IsAuthorized read
		/// different flags of the found service.
		/// </summary>
		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public bool HasAuthorization(string service)
		{
			if (string.IsNullOrEmpty(service))
				return false;

			var ws = AppData.MitaDex.DreamApp.GetWebserviceByName(service, StringComparison.OrdinalIgnoreCase);

			return ws != null && ws.HasAuthorization;
		}

		[PelvedorMethod]
		[Reflection.Obfuscation(Exclude = true)]
		public bool IsAuthorized(string service)
		{
			if (string.IsNullOrEmpty(service))
				return false;
			var ws = AppData.MitaDex.DreamApp.GetWebserviceByName(service, StringComparison.OrdinalIgnoreCase);

			return ws != null && ws.IsAuthorized;
		}

		/// <summary>
		/// Keeps the text before the first dot, turns hyphens into underscores and lower-cases the
		/// rest, so "My-Icon.png" becomes "resource:my_icon".
		/// </summary>
		public static string ConvertToPreviewerResource(string input)
		{
			if (input.Contains('.'))
			{
				input = input.Split('.').First();
			}
			return "resource:" + input.Replace("-", "_").ToLower();
		}
	}
}
