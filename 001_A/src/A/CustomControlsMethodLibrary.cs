/*
 * Exposes helper functions to scripts. Each method marked ScriptMethod does one operation on
 * loosely typed values: fallbacks, arithmetic, comparisons, date and number formatting,
 * translation, string handling or authorization checks. The class has no fields, so calls are
 * independent. In the arithmetic and comparison methods, the first conversion that works for both
 * operands picks the result type. DateTime.MinValue stands for a missing date. Localized text and
 * locales come from AppTerms.Current.
 */
using System;
using System.Web;
using Pelvedor;
using Pelvedor.DataModel;
using static Pelvedor.Environment;
using System.Linq;
using GoogleMapsExtensions;
using System.Runtime.InteropServices;

namespace A
{
	internal sealed class CustomControlsMethodLibrary : ICommandMethodLibrary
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
				return "Custom Controls";
			}
		}

		public void Initialize()
		{
		}

		/// <summary>
		/// Returns input2 when input1 is null or its string form is empty or whitespace, so a blank
		/// string counts as missing; otherwise input1 comes back unchanged.
		/// </summary>
		[ScriptMethod]
		public object ValueWithFallback(object input1, object input2)
		{
			if (input1 == null || String.IsNullOrWhiteSpace(input1.AsString()))
			{
				return input2;
			}
			else
			{
				return input1;
			}
		}

		/// <summary>
		/// Chains the two-argument form from right to left. For ("", null, "x") the inner call
		/// yields "x", and the outer call, seeing a blank first value, also returns "x".
		/// </summary>
		[ScriptMethod]
		public object ValueWithFallback(object input1, object input2, object input3)
		{
			return this.ValueWithFallback(input1, this.ValueWithFallback(input2, input3));
		}

		[ScriptMethod]
		public string UrlEncode(string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return String.Empty;
			}

			return HttpUtility.UrlEncode(value);
		}

		#region Arithmetic

		/// <summary>
		/// The single-argument forms of Add, Multiply, Min and Max return their one operand
		/// unchanged.
		/// </summary>
		[ScriptMethod]
		public object Add(object value)
		{
			return value;
		}

		[ScriptMethod]
		public object Add(object value, object arg1)
		{
			// Null comes back only when both operands are null; a single null operand falls
			// through to the conversions below.
			if (value == null && arg1 == null)
			{
				return null;
			}

			// Integer addition is tried first, so 2 and 3 give an int 5. If either side fails
			// integer conversion but both convert to double, the sum is a double.
			var integer = value.AsInteger();
			var integer2 = arg1.AsInteger();
			if (integer != null && integer2 != null)
			{
				return integer.Value + integer2.Value;
			}

			var _double = value.AsDouble();
			var _double2 = arg1.AsDouble();
			if (_double != null && _double2 != null)
			{
				return _double.Value + _double2.Value;
			}

			// DateTime AND TimeSpan
			var _dateTime = value.AsDateTime();
			var _timeSpan = TimeSpan.Zero;
			// The last case adds a TimeSpan to a date, so a date plus "01:30" moves forward one
			// hour and thirty minutes.
			if (_dateTime != null && arg1 != null && TimeSpan.TryParse(arg1.AsString(), out _timeSpan))
			{
				return _dateTime.AsDate().Add(_timeSpan);
			}

			// When no case applies, the first operand comes back as is, whereas Multiply returns
			// null.
			return value;
		}

		[ScriptMethod]
		public object DateDiffInYears(object arg0)
		{
			// The missing end date is treated as now by the two-argument overload.
			return this.DateDiffInYears(arg0, null);
		}

		[ScriptMethod]
		public object DateDiffInYears(object arg0, object arg1)
		{
			// Prepare start date.
			DateTime startDate = arg0.AsDate();
			// A start value that does not convert to a date comes out as MinValue and yields null.
			if (startDate == DateTime.MinValue)
			{
				return null;
			}

			// Prepare end date.
			DateTime toDate = ((arg1 == null || "now".Equals(arg1.AsString(), StringComparison.OrdinalIgnoreCase)) ? DateTime.UtcNow : arg1.AsDate());
			// A null or "now" end value (any case) uses the current UTC time; an end value that
			// fails to convert yields null.
			if (DateTime.MinValue == toDate)
			{
				return null;
			}

			// Calculate Age
			int age = toDate.Year - startDate.Year;
			// First counts calendar years, then subtracts one if the anniversary in the end year
			// is not yet reached. A start in June and an end in March, 24 years later, give 24;
			// the start is later than the end moved back 24 years, so the result is 23.
			if (startDate > toDate.AddYears(-age))
			{
				age--;
			}
			return age;
		}

		[ScriptMethod]
		public object Multiply(object value)
		{
			return value;
		}

		[ScriptMethod]
		public object Multiply(object value, object arg1)
		{
			// Follows the integer-then-double order of Add but has no date case.
			if (value == null && arg1 == null)
			{
				return null;
			}

			var integer = value.AsInteger();
			var integer2 = arg1.AsInteger();
			if (integer != null && integer2 != null)
			{
				return integer.Value * integer2.Value;
			}

			var _double = value.AsDouble();
			var _double2 = arg1.AsDouble();
			if (_double != null && _double2 != null)
			{
				return _double.Value * _double2.Value;
			}

			return null;
		}

		[ScriptMethod]
		public object Min(object value)
		{
			return value;
		}

		[ScriptMethod]
		public object Min(object arg0, object arg1)
		{
			// Min and Max compare as integers, then doubles, then DateTimes. The winner keeps the
			// type of the first conversion both operands pass; null is returned when none fits.
			if (arg0 == null && arg1 == null)
			{
				return null;
			}

			int? integer = arg0.AsInteger();
			int? integer2 = arg1.AsInteger();
			if(integer != null && integer2 != null)
			{
				return Math.Min(integer.Value, integer2.Value);
			}

			double? _double = arg0.AsDouble();
			double? _double2 = arg1.AsDouble();
			if(_double != null && _double2 != null)
			{
				return Math.Min(_double.Value, _double2.Value);
			}

			DateTime? _dateTime = arg0.AsDateTime();
			DateTime? _dateTime2 = arg1.AsDateTime();
			if (_dateTime != null && _dateTime2 != null)
			{
				return _dateTime < _dateTime2 ? _dateTime.Value : _dateTime2.Value;
			}

			return null;
		}

		[ScriptMethod]
		public object Max(object value)
		{
			return value;
		}

		[ScriptMethod]
		public object Max(object arg0, object arg1)
		{
			if (arg0 == null && arg1 == null)
			{
				return null;
			}

			int? integer = arg0.AsInteger();
			int? integer2 = arg1.AsInteger();
			if (integer != null && integer2 != null)
			{
				return Math.Max(integer.Value, integer2.Value);
			}

			double? _double = arg0.AsDouble();
			double? _double2 = arg1.AsDouble();
			if (_double != null && _double2 != null)
			{
				return Math.Max(_double.Value, _double2.Value);
			}

			DateTime? _dateTime = arg0.AsDateTime();
			DateTime? _dateTime2 = arg1.AsDateTime();
			if (_dateTime != null && _dateTime2 != null)
			{
				return _dateTime > _dateTime2 ? _dateTime.Value : _dateTime2.Value;
			}

			return null;
		}

		/// <summary>
		/// The parameterless ToUpper and ToLower use the current culture.
		/// </summary>
		[ScriptMethod]
		public string Upper(string input)
		{
			return input.ToUpper();
		}

		#endregion

		#region FormatDate / FromDate

		[ScriptMethod]
		public object FromLocale(string input, string lcid)
		{
			// The checks run in order. Empty input gives null, and "now" gives the current UTC
			// time before the locale is looked at. A missing lcid returns the input string itself,
			// not a date.
			if (string.IsNullOrEmpty(input))
			{
				return null;
			}

			if (input.Equals("now", StringComparison.OrdinalIgnoreCase))
			{
				return DateTime.UtcNow;
			}

			if (string.IsNullOrEmpty(lcid))
			{
				return input;
			}

			// lcid is used as a culture name with user overrides ignored; input that does not
			// parse under that culture gives null.
			var cultureInfo = new System.Globalization.CultureInfo(lcid, false);
			DateTime dt = DateTime.MinValue;
			if (DateTime.TryParse(input.AsString(), cultureInfo, System.Globalization.DateTimeStyles.None, out dt))
			{
				return dt;
			}

			return null;
		}

		[ScriptMethod]
		public string Lower(string input)
		{
			return input.ToLower();
		}

		[ScriptMethod]
		public string FormatDate(DateTime date)
		{
			// This formatter and those below return an empty string for a missing date.
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			return date.FormatDate();
		}

		[ScriptMethod]
		public string FormatDate(DateTime date, string format)
		{
			return FormatDate(date, format, null);
		}

		[ScriptMethod]
		public string FormatDate(DateTime date, string format, string locale)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			// Without a locale, the culture named by the "InterfaceLocale" term applies the custom
			// format.
			if (string.IsNullOrEmpty(locale))
			{
				locale = AppTerms.Current["InterfaceLocale"];
			}
			var info = new System.Globalization.CultureInfo(locale, false);
			return string.Format(Convert.ToDateTime(date).ToString(format, info));
		}

		[ScriptMethod]
		public string FormatDateTime(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			return date.FormatDateTime();
		}


		[ScriptMethod]
		public string FormatDateTimeLocal(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			// The value is converted with ToLocalTime before formatting.
			return date.ToLocalTime().FormatDateTime();
		}

		[ScriptMethod]
		public string FormatDateTimeLocal(DateTime date, string format)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			// Same conversion as above, but with a custom format under the "InterfaceLocale"
			// culture.
			var info = new System.Globalization.CultureInfo(AppTerms.Current["InterfaceLocale"], false);
			return string.Format(date.ToLocalTime().ToString(format, info));
		}

		[ScriptMethod]
		public string FormatDateOrTime(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			return date.FormatDateOrTime();
		}

		[ScriptMethod]
		public string FormatDateOrTimeOffset(DateTimeOffset date)
		{
			if (date == DateTimeOffset.MinValue)
			{
				return string.Empty;
			}
			return date.FormatDateOrTimeOffset();
		}

		[ScriptMethod]
		public string FormatTime(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			return date.FormatTime();
		}

		[ScriptMethod]
		public string FormatSmart(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}
			return date.FormatSmart();
		}

		[ScriptMethod]
		public string FormatTrackTime(object input)
		{
			var inputString = input.AsString();

			var dataTime = TimeSpan.Zero;
			// Shows only the minutes and seconds of the parsed span, so "01:02:03" becomes
			// "02:03"; input that does not parse gives an empty string.
			if (TimeSpan.TryParse(inputString, out dataTime))
			{
				return dataTime.ToString(@"mm\:ss");
			}

			// Fallback
			return string.Empty;
		}

		[ScriptMethod]
		public string FormatDateAgoShort(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}

			return date.FormatDateAgoShort();
		}

		#endregion

		#region Translate

		[ScriptMethod]
		public string Translate(string input)
		{
			// Returns the localized text for the term; the two-argument form appends posix, and a
			// null posix appends nothing.
			return AppTerms.Current[input];
		}

		[ScriptMethod]
		public string Translate(string input, string posix)
		{
			return AppTerms.Current[input] + (posix ?? String.Empty);
		}

		#endregion

		#region FormatNumber / FormatCurrency

		[ScriptMethod]
		public string FormatCurrency(string value)
		{
			return CurrencyCodes.FormatCurrency(value);
		}

		[ScriptMethod]
		public string FormatAmount(int amount, string ifOne, string ifMore)
		{
			// With "item" and "items", 1 gives "1 item" and 0 gives "0 items".
			return String.Format("{0} {1}", amount, amount == 1 ? ifOne : ifMore);
		}

		#endregion

		#region HasValue / Not / Or / And

		[ScriptMethod]
		public bool HasValue(object data)
		{
			// Null is false. A boxed DateTime is judged by AsDateTime; any other value counts when
			// its ToString is non-empty, so 0 and false count as values.
			if (data == null)
			{
				return false;
			}
			if (data is DateTime)
			{
				return data.AsDateTime() != null;
			}

			return !(String.IsNullOrEmpty(data.ToString()));
		}

		[ScriptMethod]
		public bool Not(bool value)
		{
			return value == false;
		}

		[ScriptMethod]
		public bool Or(bool valueOne, bool valueTwo)
		{
			return valueOne || valueTwo;
		}

		[ScriptMethod]
		public bool Or(bool valueOne, bool valueTwo, bool valueThree)
		{
			return valueOne || valueTwo || valueThree;
		}

		[ScriptMethod]
		public bool And(bool valueOne, bool valueTwo)
		{
			return valueOne && valueTwo;
		}

		[ScriptMethod]
		public bool And(bool valueOne, bool valueTwo, bool valueThree)
		{
			return valueOne && valueTwo && valueThree;
		}

		#endregion

		#region HtmlDecode / TruncateWithDots / Split / FormatDecimal

		[ScriptMethod]
		public string HtmlDecode(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			return HttpUtility.HtmlDecode(value);
		}

		[ScriptMethod]
		public string TruncateWithDots(string value, int maxLength)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			// Tags are removed first, so maxLength is applied to the text left after removal.
			value = value.RemoveHtmlTags();
			return value.TruncateWithDots(maxLength);
		}

		[ScriptMethod]
		public string Split(string value, int index, string split)
		{
			// An empty value comes back as is; an empty separator or a negative index gives null.
			if (String.IsNullOrEmpty(value))
			{
				return value;
			}
			if (String.IsNullOrEmpty(split))
			{
				return null;
			}
			if (index < 0)
			{
				return null;
			}

			// Empty pieces are dropped before indexing, so "a,,b" split on "," gives two items and
			// index 1 returns "b"; an index past the end gives null.
			string[] items = value.Split(new[] { split }, StringSplitOptions.RemoveEmptyEntries);
			if (index < items.Length)
			{
				return items[index];
			}

			return null;
		}

		// Format decimal
		[ScriptMethod]
		public string FormatDecimal(string value, string decimalSeperator, string groupSeparator)
		{
			// The current culture's format is cloned so the separators can be changed on a
			// private, writable copy.
			var format = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
			if(!String.IsNullOrEmpty(decimalSeperator))
			{
				format.NumberDecimalSeparator = decimalSeperator;
			}
			if (!String.IsNullOrEmpty(groupSeparator))
			{
				format.NumberGroupSeparator = groupSeparator;
			}
			double _double = value.AsDoubleValue();
			// Always two decimals with grouping: a value read as 1234.5, with "," as the decimal
			// and "." as the group separator, gives "1.234,50".
			return _double.ToString("#,0.00", format);
		}

		#endregion

		#region Equals / Contains / Replace

		[ScriptMethod]
		public bool Equals(string valueOne, string valueTwo)
		{
			// Ordinal, case-sensitive comparison in which two nulls are equal.
			return String.Equals(valueOne, valueTwo);
		}

		[ScriptMethod]
		public bool Contains(string input, string containsValue)
		{
			// A null or empty needle gives false here, although String.Contains returns true for
			// an empty one.
			if (String.IsNullOrEmpty(input))
			{
				return false;
			}
			if (String.IsNullOrEmpty(containsValue))
			{
				return false;
			}

			return input.Contains(containsValue);
		}

		[ScriptMethod]
		public string Replace(string value, string old, string newVal)
		{
			if (String.IsNullOrEmpty(value))
			{
				return String.Empty;
			}
			return value.Replace(old, newVal);
		}

		#endregion

		[ScriptMethod]
		public string PreviewerResource(string input)
		{
			return ResourceName(input);
		}

		[ScriptMethod]
		public bool UserRole(string input)
		{
			// The first letter is upper-cased because this Enum.TryParse overload is
			// case-sensitive. An unknown name or no current user gives false.
			if (!String.IsNullOrEmpty(input))
			{
				input = string.Format("{0}{1}", Char.ToUpperInvariant(input[0]), input.Substring(1));
				var user = Core.Instance.Session.ApplicationUserInstance;
				if (user != null)
				{
					AuthorizationLevel level;
					if (Enum.TryParse(input, out level))
					{
						return user.HasAuthorization(level);
					}
				}
			}

			return false;
		}

		[ScriptMethod]
		public bool HasAuthorization(string service)
		{
			if (String.IsNullOrEmpty(service)) return false;
			// The service is found by name, ignoring case, and an unknown one gives false;
			// IsAuthorized differs only in reading IsAuthorized.
			GlobalAuthorisation auth = MitaDex.Authorisations.Find(service, StringComparison.OrdinalIgnoreCase);
			if (auth != null) return auth.HasAuthorization;

			return false;
		}

		[ScriptMethod]
		public bool IsAuthorized(string service)
		{
			if (String.IsNullOrEmpty(service)) return false;
			GlobalAuthorisation auth = MitaDex.Authorisations.Find(service, StringComparison.OrdinalIgnoreCase);
			if (auth != null) return auth.IsAuthorized;

			return false;
		}

		public static string ResourceName(string input)
		{
			var armName = input;

			// Keeps only the part before the first dot, turns slashes into underscores and
			// lower-cases the rest. "Shop/Main.xml" ends up as the prefix followed by "shop_main".
			if (armName.Contains('.'))
			{
				armName = armName.Split('.').First();
			}

			return "galdedor-solutions.se/" + armName.Replace("/", "_").ToLower();
		}
	}
}
