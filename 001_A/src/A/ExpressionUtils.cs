/*
 * Turns expression text into BPL objects and wraps them with display formatters picked by
 * DisplayTypes. RequestDefinition describes one HTTP request: URL, method, headers, query
 * parameters and body. It has chaining builders and raises progress events. RequestDataSource ties
 * a request handler to a cache entry. It gets and parses responses into TData and raises data,
 * error and start events. Formatter and conversion delegates are cached in static fields, and
 * SpeedConversions is built once in the static constructor. A data source does nothing in RN until
 * ISL holds an entry.
 */
using A;
using Pelvedor.Expressions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Web;

namespace A
{
	static class ExpressionUtils
	{
		/// <summary>
		/// Resolver that Parse hands on to the parser's PE call; it takes a name and returns an
		/// object.
		/// </summary>
		public delegate object GUL(string name);

		public const string H = "AM:";
		/// <summary>
		/// Characters Parse strips from both ends of the input: space, newline, tab and carriage
		/// return.
		/// </summary>
		private static char[] TrimChars;
		/// <summary>
		/// One shared RUL over an empty string, returned by Parse for null or empty input so
		/// callers never get null back from that path.
		/// </summary>
		private static readonly BPL EmptyExpression;
		/// <summary>
		/// Keyed by the string FormatSpeed builds from the source and target unit names; each value
		/// multiplies or divides the speed. The static constructor fills in six entries.
		/// </summary>
		private static readonly Dictionary<string, Func<double, double>> SpeedConversions;
		/// <summary>
		/// Delegates converted from method groups on first use and then reused instead of being
		/// created on every call.
		/// </summary>
		private static Func<char, bool> isColonPredicate;
		private static Func<object, string, object> currencyFormatter;
		private static Func<double, double> mpsToKmh;
		private static Func<double, double> mpsToMph;
		private static Func<double, double> kmhToMps;
		private static Func<double, double> kmhToMph;
		private static Func<double, double> mphToMps;
		private static Func<double, double> mphToKmh;

		static ExpressionUtils()
		{
			TrimChars = new char[]
			{
			' ',
			'\n',
			'\t',
			'\r'
			};
			EmptyExpression = new RUL(string.Empty);
			Dictionary<string, Func<double, double>> dictionary = new Dictionary<string, Func<double, double>>();
			Dictionary<string, Func<double, double>> dictionary2 = dictionary;
			// Every key comes from GPO.O. If two keys were equal, Add would throw and the type
			// would fail to initialize.
			string item = GPO.O(488847);
			if (mpsToKmh == null)
			{
				mpsToKmh = MetersPerSecondToKilometersPerHour;
			}
			dictionary2.Add(item, mpsToKmh);
			Dictionary<string, Func<double, double>> dictionary3 = dictionary;
			string item2 = GPO.O(488860);
			if (mpsToMph == null)
			{
				mpsToMph = MetersPerSecondToMilesPerHour;
			}
			dictionary3.Add(item2, mpsToMph);
			Dictionary<string, Func<double, double>> dictionary4 = dictionary;
			string item3 = GPO.O(488873);
			if (kmhToMps == null)
			{
				kmhToMps = KilometersPerHourToMetersPerSecond;
			}
			dictionary4.Add(item3, kmhToMps);
			Dictionary<string, Func<double, double>> dictionary5 = dictionary;
			string item4 = GPO.O(488886);
			if (kmhToMph == null)
			{
				kmhToMph = KilometersPerHourToMilesPerHour;
			}
			dictionary5.Add(item4, kmhToMph);
			Dictionary<string, Func<double, double>> dictionary6 = dictionary;
			string item5 = GPO.O(488901);
			if (mphToMps == null)
			{
				mphToMps = MilesPerHourToMetersPerSecond;
			}
			dictionary6.Add(item5, mphToMps);
			Dictionary<string, Func<double, double>> dictionary7 = dictionary;
			string item6 = GPO.O(488914);
			if (mphToKmh == null)
			{
				mphToKmh = MilesPerHourToKilometersPerHour;
			}
			dictionary7.Add(item6, mphToKmh);
			// The dictionary is stored in the field only after all six entries are in place.
			SpeedConversions = dictionary;
		}

		/// <summary>
		/// Returns EmptyExpression for null or empty input. Otherwise it trims the text and applies
		/// two replacements. If the text starts with the GPO.O(247518) marker, the marker is
		/// removed and the rest goes to parser.PE. If it contains GPO.O(230194), it becomes an MVL,
		/// or an RUL when it starts with GPO.O(488394). Anything else becomes an RUL over the
		/// original untrimmed value.
		/// </summary>
		internal static BPL Parse(string value, IYL parser, GUL resolver = null)
		{
			try
			{
				if (string.IsNullOrEmpty(value))
				{
					return EmptyExpression;
				}
				string text = value.Trim(TrimChars);
				text = text.Replace(GPO.O(140645), GPO.O(96426));
				text = text.Replace(GPO.O(173873), GPO.O(120396));
				if (text.StartsWith(GPO.O(247518)))
				{
					text = text.Substring(GPO.O(247518).Length);
					return parser.PE(text, resolver);
				}
				if (text.Contains(GPO.O(230194)))
				{
					if (text.StartsWith(GPO.O(488394)))
					{
						// Built from the untrimmed value: surrounding whitespace stays, the two
						// earlier replacements are not applied, and Replace changes every
						// occurrence, not only the leading one.
						return new RUL(value.Replace(GPO.O(488394), GPO.O(230194)));
					}
					return new MVL(text);
				}
			}
			catch (Exception ex)
			{
				// Exceptions raised inside the try, including ones from parser.PE, are passed to
				// QXL.G and do not reach the caller; the raw input is kept as an RUL.
				QXL.G(GPO.O(488399), new object[]
				{
					ex
				});
				return new RUL(value);
			}
			return new RUL(value);
		}

		/// <summary>
		/// Returns the input unchanged when GOL.anf yields no date. The format is matched
		/// case-insensitively against fixed keywords for short or long date or time, date-and-time
		/// pairs, an LBL.U form and a relative form. Other non-empty strings are used as a custom
		/// DateTime format.
		/// </summary>
		private static object FormatDate(object value, string format)
		{
			DateTime? dateTime = GOL.anf(value);
			if (!dateTime.HasValue)
			{
				return value;
			}
			if (string.Equals(format, GPO.O(488432), StringComparison.OrdinalIgnoreCase))
			{
				DateTime value1 = dateTime.Value;
				return value1.ToShortDateString();
			}
			if (string.Equals(format, GPO.O(488451), StringComparison.OrdinalIgnoreCase))
			{
				DateTime value2 = dateTime.Value;
				return value2.ToLongDateString();
			}
			if (string.Equals(format, GPO.O(488468), StringComparison.OrdinalIgnoreCase))
			{
				DateTime value3 = dateTime.Value;
				return value3.ToShortTimeString();
			}
			if (string.Equals(format, GPO.O(488487), StringComparison.OrdinalIgnoreCase))
			{
				DateTime value4 = dateTime.Value;
				return value4.ToLongTimeString();
			}
			if (string.Equals(format, GPO.O(488504), StringComparison.OrdinalIgnoreCase))
			{
				return string.Format(GPO.O(100902), dateTime.Value.ToLongDateString(), dateTime.Value.ToLongTimeString());
			}
			if (string.Equals(format, GPO.O(488529), StringComparison.OrdinalIgnoreCase))
			{
				return string.Format(GPO.O(100902), dateTime.Value.ToShortDateString(), dateTime.Value.ToShortTimeString());
			}
			if (string.Equals(format, GPO.O(488556), StringComparison.OrdinalIgnoreCase))
			{
				return LBL.U(dateTime.Value);
			}
			// Relative form: a date equal to today's local date shows only the short time.
			// Yesterday puts the time into one pattern, and any other day puts date and time into
			// another. A value from 09:30 today returns just its short time.
			if (string.Equals(format, GPO.O(488567), StringComparison.OrdinalIgnoreCase))
			{
				DateTime value5 = dateTime.Value;
				if (value5.Date == DateTime.Now.Date)
				{
					DateTime value6 = dateTime.Value;
					return value6.ToShortTimeString();
				}
				DateTime value7 = dateTime.Value;
				if (value7.Date == DateTime.Now.Date.AddDays(-1.0))
				{
					return string.Format(GPO.O(488584), dateTime.Value.ToShortTimeString());
				}
				return string.Format(GPO.O(488617), dateTime.Value.ToShortDateString(), dateTime.Value.ToShortTimeString());
			}
			// Reached only after no keyword matched; null or empty uses LBL.HE, and an invalid
			// custom format makes DateTime.ToString throw FormatException.
			if (string.IsNullOrEmpty(format))
			{
				return LBL.HE(dateTime.Value);
			}
			return dateTime.Value.ToString(format);
		}

		/// <summary>
		/// GOL.ana gives a DateTimeOffset, and its LocalDateTime is formatted, so the shown time is
		/// in the machine's time zone.
		/// </summary>
		private static object FormatUtcDate(object value, string format)
		{
			DateTimeOffset? dateTimeOffset = GOL.ana(value);
			if (!dateTimeOffset.HasValue)
			{
				return value;
			}
			return FormatDate(dateTimeOffset.Value.LocalDateTime, format);
		}

		/// <summary>
		/// Picks a ParseExact pattern from the number of colons and the text length, then formats
		/// the parsed time with FormatDate. With one colon, "9:30" (length 4) gets one pattern and
		/// "12:30" another. With two or more colons, length 7 decides the same way. Without colons,
		/// odd lengths are first prefixed with GPO.O(331), and only lengths 2, 4 and 6 are
		/// accepted. Empty text or any other length returns null.
		/// </summary>
		public static object J(object value, string format)
		{
			string text = GOL.amv(value).Trim();
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			Func<char, bool> func = isColonPredicate;
			if (func == null)
			{
				func = (isColonPredicate = IsColon);
			}
			int num = text.Count(func);
			string timeFormat;
			if (num == 1)
			{
				timeFormat = ((text.Length == 4) ? GPO.O(488638) : GPO.O(268699));
			}
			else if (num >= 2)
			{
				timeFormat = ((text.Length == 7) ? GPO.O(488647) : GPO.O(235175));
			}
			else
			{
				if (text.Length % 2 == 1)
				{
					text = GPO.O(331) + text;
				}
				if (text.Length == 2)
				{
					timeFormat = GPO.O(216132);
				}
				else if (text.Length == 4)
				{
					timeFormat = GPO.O(488662);
				}
				else
				{
					if (text.Length != 6)
					{
						return null;
					}
					timeFormat = GPO.O(488671);
				}
			}
			// A parse failure or any exception from FormatDate is turned into null rather than
			// thrown.
			try
			{
				DateTimeOffset dateTimeOffset = DateTimeOffset.ParseExact(text, timeFormat, CultureInfo.InvariantCulture);
				return FormatDate(dateTimeOffset.LocalDateTime, format);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Values GOL.anb cannot turn into a number come back unchanged. Numbers use the caller's
		/// format, or the GPO.O(167356) pattern when none is given.
		/// </summary>
		private static object FormatDecimal(object value, string format)
		{
			double? num = GOL.anb(value);
			if (num.HasValue)
			{
				if (!string.IsNullOrEmpty(format))
				{
					return num.Value.ToString(format);
				}
				double number = num.Value;
				return number.ToString(GPO.O(167356));
			}
			return value;
		}

		/// <summary>
		/// The format argument is ignored: numbers always use the GPO.O(331) pattern, and values
		/// GOL.anb cannot read pass through.
		/// </summary>
		private static object FormatNumber(object value, string format)
		{
			double? num = GOL.anb(value);
			if (num.HasValue)
			{
				double number = num.Value;
				return number.ToString(GPO.O(331));
			}
			return value;
		}

		/// <summary>
		/// When MAL.WE is true, values of 1100 or more are divided by 1000 for one pattern and
		/// smaller ones use another. Otherwise the value is multiplied by the metre-to-mile factor
		/// 0.0006214. So 1500 gives 1.5 when MAL.WE is true and about 0.932 otherwise. The format
		/// argument is ignored.
		/// </summary>
		private static object FormatDistance(object value, string format)
		{
			double num = GOL.anc(value);
			if (MAL.WE)
			{
				if (num >= 1100.0)
				{
					return string.Format(GPO.O(488684), num / 1000.0);
				}
				return string.Format(GPO.O(488705), num);
			}
			double num2 = num * 0.0006214;
			return string.Format(GPO.O(488716), num2);
		}

		/// <summary>
		/// The GOL.anc number is taken as seconds. From one hour up, truncated whole hours, minutes
		/// and seconds fill one pattern; so 3725 gives 1, 2 and 5. Shorter spans show only minutes
		/// and seconds. The format is ignored.
		/// </summary>
		private static object FormatDuration(object value, string format)
		{
			double total = GOL.anc(value);
			// Zero, negative and unparseable amounts are returned unchanged. Total hours are shown,
			// so 90000 s (25 h) displays as 25 h.
			TimeSpan timeSpan = TimeSpan.FromSeconds(total);
			if (timeSpan.TotalSeconds > 0.0)
			{
				if (timeSpan.TotalHours >= 1.0)
				{
					return string.Format(GPO.O(488739), (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
				}
				return string.Format(GPO.O(488780), timeSpan.Minutes, timeSpan.Seconds);
			}
			return value;
		}

		/// <summary>
		/// Same output as FormatDuration, but the input is milliseconds: 3725000 gives 1, 2 and 5,
		/// and values at or below zero are returned unchanged.
		/// </summary>
		private static object FormatDurationInMilliseconds(object value, string format)
		{
			double total = GOL.anc(value);
			TimeSpan timeSpan = TimeSpan.FromMilliseconds(total);
			if (timeSpan.TotalSeconds > 0.0)
			{
				if (timeSpan.TotalHours >= 1.0)
				{
					return string.Format(GPO.O(488739), (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
				}
				return string.Format(GPO.O(488780), timeSpan.Minutes, timeSpan.Seconds);
			}
			return value;
		}

		/// <summary>
		/// Returns null for null input. Input that is not numeric, or has no format, comes back as
		/// given. A format without '&gt;' is a unit label shown after the number. With '&gt;', the
		/// first two parts are lowercased, stripped of GPO.O(87477) and trimmed to name the source
		/// and target units. Equal names show the number as is; a pair in SpeedConversions converts
		/// it; an unknown pair returns the input. The label is the text after the last '&gt;'.
		/// </summary>
		private static object FormatSpeed(object value, string format)
		{
			if (value == null)
			{
				return null;
			}
			double? num = GOL.anb(value);
			if (num.HasValue && !string.IsNullOrEmpty(format))
			{
				string[] array;
				string[] array2 = (array = format.Split(new char[]
				{
				'>'
				}));
				if (array2.Length == 1)
				{
					return string.Format(GPO.O(488807), num.Value, format);
				}
				if (array2.Length >= 2)
				{
					string text = array[0].ToLower().Replace(GPO.O(87477), string.Empty).Trim();
					string text2 = array[1].ToLower().Replace(GPO.O(87477), string.Empty).Trim();
					if (text == text2)
					{
						// TrimStart with an empty array removes leading white space from the
						// label.
						return string.Format(GPO.O(488807), num.Value, array.Last().TrimStart(new char[0]));
					}
					string key = string.Format(GPO.O(488832), text, text2);
					if (SpeedConversions.ContainsKey(key))
					{
						return string.Format(GPO.O(488807), SpeedConversions[key](num.Value), array.Last().TrimStart(new char[0]));
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Wraps the expression in an XUL with the format and the formatter for the display type;
		/// types not listed return the expression itself. Time uses the public J. Only the currency
		/// delegate is cached in a static field; the others are converted on each call.
		/// </summary>
		internal static BPL Format(BPL expression, DisplayTypes displayType, string format)
		{
			Func<object, string, object> func;
			switch (displayType)
			{
				case DisplayTypes.Date:
					func = FormatDate;
					break;
				case DisplayTypes.UtcDate:
					func = FormatUtcDate;
					break;
				case DisplayTypes.Time:
					func = J;
					break;
				case DisplayTypes.Decimal:
					func = FormatDecimal;
					break;
				case DisplayTypes.Distance:
					func = FormatDistance;
					break;
				case DisplayTypes.Duration:
					func = FormatDuration;
					break;
				case DisplayTypes.DurationInMilliseconds:
					func = FormatDurationInMilliseconds;
					break;
				case DisplayTypes.Number:
					func = FormatNumber;
					break;
				case DisplayTypes.Currency:
					func = currencyFormatter;
					if (func == null)
					{
						func = (currencyFormatter = FormatCurrency);
					}
					break;
				case DisplayTypes.Speed:
					func = FormatSpeed;
					break;
				default:
					return expression;
			}
			return new XUL(expression, format, func);
		}

		/// <summary>
		/// Type names match DisplayTypes members ignoring case. Enum.TryParse also accepts numeric
		/// strings, and a number outside the listed cases falls to the default branch. Null, empty
		/// or unknown names leave the expression unwrapped.
		/// </summary>
		internal static BPL Format(BPL expression, string typeName, string format)
		{
			if (string.IsNullOrEmpty(typeName))
			{
				return expression;
			}
			if (Enum.TryParse<DisplayTypes>(typeName, true, out DisplayTypes displayType))
			{
				return Format(expression, displayType, format);
			}
			return expression;
		}

		private static bool IsColon(char character)
		{
			return character == ':';
		}

		/// <summary>
		/// Converts the value with GOL.amv and returns what NCL.C makes of it; the format is not
		/// used.
		/// </summary>
		private static object FormatCurrency(object value, string format)
		{
			return NCL.C(GOL.amv(value));
		}

		private static double MetersPerSecondToKilometersPerHour(double speed)
		{
			// 3.6 is 3600 seconds per hour divided by 1000 metres per kilometre;
			// KilometersPerHourToMetersPerSecond divides by the same factor, so the two are exact
			// inverses.
			return speed * 3.6;
		}

		private static double MetersPerSecondToMilesPerHour(double speed)
		{
			// 2.2369362920544 is 3600 divided by 1609.344, the number of metres in a mile.
			return speed * 2.2369362920544;
		}

		private static double KilometersPerHourToMetersPerSecond(double speed)
		{
			return speed / 3.6;
		}

		private static double KilometersPerHourToMilesPerHour(double speed)
		{
			// 0.621371192 is 1000 divided by 1609.344.
			return speed * 0.621371192;
		}

		private static double MilesPerHourToMetersPerSecond(double speed)
		{
			// 0.44704 is 1609.344 divided by 3600, the inverse of the metres-per-second to
			// miles-per-hour factor.
			return speed * 0.44704;
		}

		private static double MilesPerHourToKilometersPerHour(double speed)
		{
			// 1.60934 is kilometres per mile rounded to five places, so this and
			// KilometersPerHourToMilesPerHour are not exact inverses.
			return speed * 1.60934;
		}

	}

	/// <summary>
	/// Mutable description of one HTTP request. Headers in H and query parameters in O use
	/// case-insensitive keys. The Add methods throw ArgumentException on a duplicate name, while
	/// SetHeader replaces. The With and Add methods return the same instance so calls can be
	/// chained.
	/// </summary>
	internal sealed class RequestDefinition
	{
		/// <summary>
		/// Header names are compared ignoring case, so adding "Accept" and then "accept" counts as
		/// a duplicate.
		/// </summary>
		public readonly Dictionary<string, string> H;

		public readonly Dictionary<string, string> O;

		private RequestDefinition parent;

		private Action<string> messageHandler;

		private NetworkCredential credentials;

		private OM.DataProviderMethod httpMethod;

		private string url;

		private string body;

		private int retriesOnFailure;

		public RequestDefinition()
		{
			this.H = new Dictionary<string, string>((IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase);
			O = new Dictionary<string, string>((IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase);
		}

		public RequestDefinition(string url)
			: this()
		{
			CJL.O(GPO.O(102369), url);
			Url = url;
		}

		public RequestDefinition(string url, OM.DataProviderMethod httpMethod)
			: this(url)
		{
			HttpMethod = httpMethod;
		}

		internal RequestDefinition Parent
		{
			get
			{
				return parent;
			}
		}

		public NetworkCredential Credentials
		{
			get
			{
				return credentials;
			}
			set
			{
				credentials = value;
			}
		}

		public OM.DataProviderMethod HttpMethod
		{
			get
			{
				return httpMethod;
			}
			set
			{
				httpMethod = value;
			}
		}

		/// <summary>
		/// Builds a new Uri from Url on every read; this throws when Url is null or not an absolute
		/// URI.
		/// </summary>
		public Uri U
		{
			get
			{
				return new Uri(Url);
			}
		}

		public string Url
		{
			get
			{
				return url;
			}
			set
			{
				url = value;
			}
		}

		public string Body
		{
			get
			{
				return body;
			}
			set
			{
				body = value;
			}
		}

		public int RetriesOnFailure
		{
			get
			{
				return retriesOnFailure;
			}
			set
			{
				retriesOnFailure = value;
			}
		}

		internal event EventHandler<XZE> ProgressChanged;

		/// <summary>
		/// Throws ArgumentException when a parameter with the same name, ignoring case, already
		/// exists; the value itself is stored as given.
		/// </summary>
		internal RequestDefinition AddQueryParameter(string name, string value)
		{
			CJL.O(GPO.O(138536), name);
			if (this.O.ContainsKey(name))
			{
				throw new ArgumentException(GPO.O(488929), name);
			}
			this.O[name] = value;
			return this;
		}

		internal RequestDefinition AddHeader(string name, string value)
		{
			CJL.O(GPO.O(138536), name);
			if (H.ContainsKey(name))
			{
				throw new ArgumentException(GPO.O(489056), name);
			}
			H[name] = value;
			return this;
		}

		/// <summary>
		/// Headers are added one by one, so a duplicate found part-way leaves the headers before it
		/// already added.
		/// </summary>
		internal RequestDefinition AddHeaders(IDictionary<string, string> headers)
		{
			CJL.H(GPO.O(489165), headers);
			foreach (KeyValuePair<string, string> header in headers)
			{
				AddHeader(header);
			}
			return this;
		}

		internal RequestDefinition AddHeader(KeyValuePair<string, string> header)
		{
			CJL.H(GPO.O(489196), header);
			return AddHeader(header.Key, header.Value);
		}

		/// <summary>
		/// Each value is read through the collection's indexer, which returns the values of a
		/// repeated header joined into one string.
		/// </summary>
		internal RequestDefinition AddHeaders(WebHeaderCollection headers)
		{
			CJL.H(GPO.O(489221), headers);
			string[] allKeys = headers.AllKeys;
			foreach (string text in allKeys)
			{
				AddHeader(text, headers[text]);
			}
			return this;
		}

		/// <summary>
		/// Removing first, instead of only assigning, makes the new casing of name the stored key;
		/// the indexer alone would keep the old key's casing.
		/// </summary>
		internal RequestDefinition SetHeader(string name, string value)
		{
			CJL.O(GPO.O(138536), name);
			if (H.ContainsKey(name))
			{
				H.Remove(name);
			}
			H[name] = value;
			return this;
		}

		/// <summary>
		/// Builds a new collection on each call, so changes to the result do not reach O.
		/// </summary>
		internal NameValueCollection GetQueryParameters()
		{
			NameValueCollection nameValueCollection = new NameValueCollection();
			foreach (KeyValuePair<string, string> item in O)
			{
				nameValueCollection.Add(item.Key, item.Value);
			}
			return nameValueCollection;
		}

		internal WebHeaderCollection GetHeaders()
		{
			WebHeaderCollection headers = new WebHeaderCollection();
			foreach (KeyValuePair<string, string> item in H)
			{
				headers.Add(item.Key, item.Value);
			}
			return headers;
		}

		/// <summary>
		/// Relative strings also pass, so a valid Url here can still make U throw, since U needs an
		/// absolute URI.
		/// </summary>
		internal void ValidateUrl()
		{
			CJL.O(GPO.O(193101), Url);
			if (!Uri.IsWellFormedUriString(Url, UriKind.RelativeOrAbsolute))
			{
				throw new UriFormatException(GPO.O(489260));
			}
		}

		internal RequestDefinition WithParent(RequestDefinition parentRequest)
		{
			CJL.H(GPO.O(489400), parentRequest);
			parent = parentRequest;
			return this;
		}

		internal RequestDefinition WithHttpMethod(OM.DataProviderMethod method)
		{
			HttpMethod = method;
			return this;
		}

		internal RequestDefinition WithBody(string content)
		{
			Body = content;
			return this;
		}

		internal RequestDefinition WithMessageHandler(Action<string> handler)
		{
			messageHandler = handler;
			return this;
		}

		internal void ReportProgress(int progress)
		{
			ReportProgress(progress, string.Empty);
		}

		/// <summary>
		/// Calls CJL.C and CJL.O with the progress against 0 and 100 before raising the event. The
		/// handler is copied to a local so it cannot turn null between the check and the call.
		/// </summary>
		internal void ReportProgress(int progress, string message)
		{
			CJL.C(GPO.O(227871), progress, 0);
			CJL.O(GPO.O(227871), progress, 100);
			EventHandler<XZE> handler = ProgressChanged;
			if (handler != null)
			{
				handler(this, new XZE(progress, message));
			}
		}

		internal void ReportMessage(string message)
		{
			Action<string> handler = messageHandler;
			if (handler != null)
			{
				handler(message);
			}
		}

		/// <summary>
		/// Merges the query already in Url with O. ParseQueryString reads the existing query, and
		/// O's entries are appended, so a repeated name keeps both values. The collection's
		/// ToString encodes the result. A Url ending in ?a=1 with O holding b=2 gives ?a=1&amp;b=2.
		/// </summary>
		public override string ToString()
		{
			UriBuilder uriBuilder = new UriBuilder(Url);
			NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(uriBuilder.Query);
			NameValueCollection query = GetQueryParameters();
			if (query != null)
			{
				nameValueCollection.Add(query);
			}
			uriBuilder.Query = ((object)nameValueCollection).ToString();
			return ((object)uriBuilder.Uri).ToString();
		}
	}

	/// <summary>
	/// RN raises OJE, gets the response from the handler's VE and parses it unless the call is
	/// silent or the data is still fresh. The entry's completed and failed events lead to ParseData
	/// or RaiseError as well. Parsed data lives in DataObject. XWL builds a typed list from it on
	/// demand and keeps that list until DataObject is set again.
	/// </summary>
	internal class RequestDataSource<TData, TKey, TResponse> : JFL, EXL<TKey>
	{
		private readonly IJE<TKey, TResponse> requestHandler;
		private object dataObject;
		private object listData;
		private bool isListParsed;
		private CJE<TKey> cacheEntry;
		private bool canRefresh;
		private ParseDataHandler parseHandler;
		private ParseListHandler parseDataAsListDelegate;
		private RJE request;

		private RequestDataSource()
		{
		}

		internal RequestDataSource(IJE<TKey, TResponse> handler, CJE<TKey> entry)
		{
			CJL.H(GPO.O(485455), handler);
			CJL.H(GPO.O(489674), entry);
			requestHandler = handler;
			// Assigned through the ISL setter so the entry's events are subscribed.
			ISL = entry;
		}

		/// <summary>
		/// Starts without an entry: RN returns at once until ISL is assigned.
		/// </summary>
		internal RequestDataSource(IJE<TKey, TResponse> handler)
		{
			CJL.H(GPO.O(485455), handler);
			requestHandler = handler;
		}

		public virtual object DataObject
		{
			get
			{
				return dataObject;
			}
			set
			{
				dataObject = value;
				// Clearing the flag makes the next XWL call rebuild the list from the new data.
				isListParsed = false;
			}
		}

		public virtual TData MSL
		{
			get
			{
				// Direct cast, so it throws when DataObject holds a value of some other type.
				return (TData)DataObject;
			}
		}

		public virtual bool CanRefresh
		{
			get
			{
				return canRefresh;
			}
			set
			{
				canRefresh = value;
			}
		}

		/// <summary>
		/// The DateTime the handler's ajm returns for the current entry, or DateTime.MinValue when
		/// there is none.
		/// </summary>
		public virtual DateTime UWL
		{
			get
			{
				if (ISL != null)
				{
					return requestHandler.ajm(ISL);
				}
				return DateTime.MinValue;
			}
		}

		public virtual CJE<TKey> ISL
		{
			get
			{
				return cacheEntry;
			}
			// Unsubscribes from the previous entry before subscribing to the new one, so only the
			// current entry notifies this source. Assigning the same entry again still leaves one
			// subscription. A null value throws when its events are subscribed.
			set
			{
				if (cacheEntry != null)
				{
					cacheEntry.H -= new EventHandler<DJE<TKey>>(OnRequestCompleted);
					cacheEntry.O -= new EventHandler<DJE<TKey>>(OnRequestFailed);
				}
				value.H += new EventHandler<DJE<TKey>>(OnRequestCompleted);
				value.O += new EventHandler<DJE<TKey>>(OnRequestFailed);
				cacheEntry = value;
			}
		}

		public virtual ParseDataHandler ParseHandler
		{
			get
			{
				return parseHandler;
			}
			set
			{
				parseHandler = value;
			}
		}

		public virtual ParseListHandler ParseDataAsListDelegate
		{
			get
			{
				return parseDataAsListDelegate;
			}
			set
			{
				parseDataAsListDelegate = value;
			}
		}

		public event MQL HJE;

		public event MUL EJE;

		public event Action LJE;

		public event Action OJE;

		/// <summary>
		/// With an entry, raises OJE and always asks the handler's VE for a response. It parses
		/// that response only when not silent and DataObject is null or IsExpired reports the entry
		/// past the handler's Timeout.
		/// </summary>
		public virtual void RN(bool silent = false)
		{
			if (ISL == null)
			{
				return;
			}
			WSL();
			TResponse response = requestHandler.VE(ISL, silent);
			if (!silent && (DataObject == null || IsExpired(ISL)))
			{
				ParseData(response);
			}
		}

		/// <summary>
		/// With a ParseHandler, its result becomes DataObject. Otherwise LJE is raised and a string
		/// response is tried first with YRL.H, then with Json.NET. A Json.NET exception is logged,
		/// not rethrown. Non-string or empty responses, or null from every attempt, end in
		/// RaiseError with a NotSupportedException.
		/// </summary>
		private void ParseData(TResponse response)
		{
			if (ParseHandler != null)
			{
				DataObject = ParseHandler(response);
				if (DataObject != null)
				{
					RaiseDataChanged();
				}
				else
				{
					RaiseError(new NotSupportedException(GPO.O(489514)), ISL);
				}
			}
			else
			{
				Action val = LJE;
				if (val != null)
				{
					val();
				}
				TResponse val2 = response;
				string text = ((object)val2) as string ?? string.Empty;
				if (!string.IsNullOrEmpty(text))
				{
					DataObject = YRL.H<TData>(text);
					if (DataObject != null)
					{
						RaiseDataChanged();
						return;
					}
					try
					{
						DataObject = JsonConvert.DeserializeObject<TData>(text);
					}
					catch (Exception ex)
					{
						QXL.G(GPO.O(489415), new object[1]
						{
							((object)ex).ToString()
						});
					}
					if (DataObject != null)
					{
						RaiseDataChanged();
						return;
					}
				}
				RaiseError(new NotSupportedException(GPO.O(489514)), ISL);
			}
		}

		/// <summary>
		/// EJE receives the error object; the QXL.EE call also gets the entry's URL and is skipped
		/// when no entry is given.
		/// </summary>
		private void RaiseError(object error, CJE<TKey> entry)
		{
			MUL val = EJE;
			if (val != null)
			{
				val(error);
			}
			if (entry != null)
			{
				QXL.EE(GPO.O(489595), new object[2]
				{
					entry.URL,
					error
				});
			}
		}

		protected void WSL()
		{
			Action val = OJE;
			if (val != null)
			{
				val();
			}
		}

		private void RaiseDataChanged()
		{
			MQL val = HJE;
			if (val != null)
			{
				val();
			}
		}

		/// <summary>
		/// Fresh only when the time since the handler's ajm value is below Timeout; with a 5-minute
		/// Timeout and ajm 3 minutes ago it returns false. Any exception in the check counts as
		/// expired.
		/// </summary>
		private bool IsExpired(CJE<TKey> entry)
		{
			CJL.H(GPO.O(218134), entry);
			try
			{
				if (DateTime.Now - requestHandler.ajm(entry) < requestHandler.Timeout)
				{
					return false;
				}
			}
			catch { }
			return true;
		}

		/// <summary>
		/// Reuses the cached list when it casts to IList&lt;TItem&gt; and is still marked parsed.
		/// Otherwise ParseDataAsListDelegate builds one from MSL. A null handler or null data gives
		/// false and a null list. A result that is not an IList&lt;TItem&gt; is returned as false
		/// and not cached. A list cached for another item type fails the cast and is rebuilt.
		/// </summary>
		public virtual bool XWL<TItem>(out IList<TItem> list)
		{
			list = listData as IList<TItem>;
			if (list == null || !isListParsed)
			{
				TData data = this.MSL;
				ParseListHandler handler = ParseDataAsListDelegate;
				if (handler == null || data == null)
				{
					list = null;
					return false;
				}
				list = handler(typeof(TItem), data) as IList<TItem>;
				if (list != null)
				{
					listData = list;
					isListParsed = true;
					return true;
				}
			}
			return !((object)list == null);
		}

		/// <summary>
		/// A completion carrying an exception is only logged. Otherwise the response stored under
		/// the request's ID is parsed, whether or not the entry has expired.
		/// </summary>
		private void OnRequestCompleted(object sender, DJE<TKey> args)
		{
			Exception exception = args.Exception;
			if (exception != null)
			{
				QXL.HE(((object)exception).ToString(), new object[0]);
				return;
			}
			ParseData(requestHandler[args.Request.ID]);
		}

		/// <summary>
		/// Passes the failure's exception and the failed request to RaiseError, which logs with
		/// that request's URL.
		/// </summary>
		private void OnRequestFailed(object sender, DJE<TKey> args)
		{
			RaiseError(args.Exception, args.Request);
		}

		/// <summary>
		/// Obsolete with error set to true, so code that references this property does not compile.
		/// </summary>
		[Obsolete("This request goes along with the old cache, and should not be used in this datasource.", true)]
		public RJE Request
		{
			get
			{
				return request;
			}
			set
			{
				request = value;
			}
		}

		/// <summary>
		/// Turns a raw response into TData; ParseData reports a null result as an error.
		/// </summary>
		internal delegate TData ParseDataHandler(TResponse data);

		/// <summary>
		/// Gets the requested item type and the data; XWL caches the result only if it is an IList
		/// of that item type.
		/// </summary>
		internal delegate object ParseListHandler(Type type, TData dataObject);
	}
}
