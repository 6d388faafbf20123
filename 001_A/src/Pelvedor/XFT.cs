/*
 * Turns raw text into VPT values and wraps VPT values with display formatting. The string R trims
 * and rewrites the text, then uses a prefix or a contained marker to choose between handing the
 * rest to J.PJ, a BWT, or a literal NFT. The DisplayTypes R picks one private formatter and wraps
 * the value, format string and formatter in a ZFT; the string overload parses the type name first.
 * Most formatters return their input unchanged when it cannot be converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Pelvedor.StaticResources;
using Pelvedor.Expressions;
using Pelvedor.Common;
using A;
namespace Pelvedor
{
	internal static class XFT
	{
		public const string G = "AM:";
		static char[] trimCharacters;

		/// <summary>
		/// Null or empty input returns this one shared instance.
		/// </summary>
		static readonly VPT emptyValue;
		/// <summary>
		/// Keys are source and target unit names joined by one format template. Each entry applies
		/// one fixed factor, so 10 through the first entry gives 36.
		/// </summary>
		static readonly Dictionary<string, Func<double, double>> speedConverters;

		static XFT()
		{
			trimCharacters = new [] { ' ', '\n', '\t', '\r' };
			emptyValue = new NFT(string.Empty);
			var convertors = new Dictionary<string, Func<double, double>>();
			convertors.Add(BWU.J(488266), _ => _ * 3.6);
			convertors.Add(BWU.J(488279), _ => _ * 2.2369362920544);
			convertors.Add(BWU.J(488292), _ => _ / 3.6);
			convertors.Add(BWU.J(488305), _ => _ * 0.621371192);
			convertors.Add(BWU.J(488320), _ => _ * 0.44704);
			convertors.Add(BWU.J(488333), _ => _ * 1.60934);
			speedConverters = convertors;
		}

		internal static VPT R(string G, YBT J, XFT.QFT T = null)
		{
			try
			{
				if (string.IsNullOrEmpty(G))
				{
					return emptyValue;
				}
				// Trimming and the replacements apply to text only; the literal fallbacks below
				// keep the untrimmed G.
				String text = G.Trim(trimCharacters);
				text = text.Replace(BWU.J(140844), BWU.J(96346));
				text = text.Replace(BWU.J(174749), BWU.J(120495));
				if (text.StartsWith(BWU.J(246454)))
				{
					text = text.Substring(BWU.J(246454).Length);
					return J.PJ(text, T);
				}
				else if (text.Contains(BWU.J(229173)))
				{
					// Within marker-bearing text, one leading prefix yields a literal NFT instead
					// of a BWT. It is built from G with every occurrence of that prefix replaced
					// by the marker.
					if (text.StartsWith(BWU.J(487813)))
					{
						return new NFT(G.Replace(BWU.J(487813), BWU.J(229173)));
					}
					return new BWT(text);
				}
			}
			catch (Exception ex)
			{
				PET.V(BWU.J(487818), new object[] { ex });
				return new NFT(G);
			}
			return new NFT(G);
		}
		private static object FormatDate(object value, string format)
		{
			DateTime? dateTime = value.anl();
			if (!dateTime.HasValue)
			{
				return value;
			}
			// Named formats match case-insensitively. A null or empty format uses QHT.GJ, and any
			// other string goes to DateTime.ToString as a custom pattern. Input for which anl
			// yields no date comes back unchanged.
			if (string.Equals(format, BWU.J(487851), StringComparison.OrdinalIgnoreCase))
			{
				return dateTime.Value.ToShortDateString();
			}
			if (string.Equals(format, BWU.J(487870), StringComparison.OrdinalIgnoreCase))
			{
				return dateTime.Value.ToLongDateString();
			}
			if (string.Equals(format, BWU.J(487887), StringComparison.OrdinalIgnoreCase))
			{
				return dateTime.Value.ToShortTimeString();
			}
			if (string.Equals(format, BWU.J(487906), StringComparison.OrdinalIgnoreCase))
			{
				return dateTime.Value.ToLongTimeString();
			}
			if (string.Equals(format, BWU.J(487923), StringComparison.OrdinalIgnoreCase))
			{
				return string.Format(BWU.J(100822), dateTime.Value.ToLongDateString(), dateTime.Value.ToLongTimeString());
			}
			if (string.Equals(format, BWU.J(487948), StringComparison.OrdinalIgnoreCase))
			{
				return string.Format(BWU.J(100822), dateTime.Value.ToShortDateString(), dateTime.Value.ToShortTimeString());
			}
			if (string.Equals(format, BWU.J(487975), StringComparison.OrdinalIgnoreCase))
			{
				return QHT.Q(dateTime.Value);
			}
			if (string.Equals(format, BWU.J(487986), StringComparison.OrdinalIgnoreCase))
			{
				// Against the local clock, today shows only the time, yesterday shows the time
				// inside one template, and anything older shows date and time.
				if (dateTime.Value.Date == DateTime.Now.Date)
				{
					return dateTime.Value.ToShortTimeString();
				}
				if (dateTime.Value.Date == DateTime.Now.Date.AddDays(-1.0))
				{
					return string.Format(BWU.J(488003), dateTime.Value.ToShortTimeString());
				}
				return string.Format(BWU.J(488036), dateTime.Value.ToShortDateString(), dateTime.Value.ToShortTimeString());
			}
			if (string.IsNullOrEmpty(format))
			{
				return QHT.GJ(dateTime.Value);
			}
			return dateTime.Value.ToString(format);
		}
		private static object FormatUtcDate(object value, string format)
		{
			DateTimeOffset? dateTimeOffset = value.anh();
			if (!dateTimeOffset.HasValue)
			{
				return value;
			}
			// The offset is shifted to local time before the same named formats apply.
			return FormatDate(dateTimeOffset.Value.LocalDateTime, format);
		}
		public static object Y(object G, string J)
		{
			string text = G.anb().Trim();
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			string format;
			// With one colon, length 4 (as in "9:30") takes one pattern and other lengths another.
			// Two or more colons split the same way on length 7. Without colons, odd lengths get a
			// fixed prefix first; then lengths 2, 4 and 6 each pick a pattern and any other length
			// returns null.
			int num = text.Count((char _) => _ == ':');
			if (num == 1)
			{
				format = ((text.Length == 4) ? BWU.J(488057) : BWU.J(267962));
			}
			else if (num >= 2)
			{
				format = ((text.Length == 7) ? BWU.J(488066) : BWU.J(234368));
			}
			else
			{
				if (text.Length % 2 == 1)
				{
					text = BWU.J(331) + text;
				}
				if (text.Length == 2)
				{
					format = BWU.J(216593);
				}
				else if (text.Length == 4)
				{
					format = BWU.J(488081);
				}
				else
				{
					if (text.Length != 6)
					{
						return null;
					}
					format = BWU.J(488090);
				}
			}
			try
			{
				// A failed invariant-culture parse returns null rather than the input; J is the
				// display format.
				DateTimeOffset localTime = DateTimeOffset.ParseExact(text, format, CultureInfo.InvariantCulture);
				return FormatDate(localTime.LocalDateTime, J);
			}
			catch
			{
			}
			return null;
		}
		private static object FormatDecimal(object value, string format)
		{
			double? num = value.ani();
			if (num.HasValue)
			{
				if (!string.IsNullOrEmpty(format))
				{
					return num.Value.ToString(format);
				}
				return num.Value.ToString(BWU.J(168232));
			}
			return value;
		}
		private static object FormatNumber(object value, string format)
		{
			double? num = value.ani();
			if (num.HasValue)
			{
				// The format argument is ignored in favour of one fixed pattern.
				return num.Value.ToString(BWU.J(331));
			}
			return value;
		}
		private static object FormatDistance(object value, string format)
		{
			double num = value.anj();
			// VET.NJ selects the branch. There, 1500 passes 1.5 to the first template and 950
			// stays as is. Otherwise 1609 times 0.0006214 gives about 1.0.
			if (VET.NJ)
			{
				if (num >= 1100.0)
				{
					return string.Format(BWU.J(488103), num / 1000.0);
				}
				return string.Format(BWU.J(488124), num);
			}
			else
			{
				double num2 = num * 0.0006214;
				return string.Format(BWU.J(488135), num2);
			}
		}
		private static object FormatDuration(object value, string format)
		{
			double num = value.anj();
			TimeSpan timeSpan = TimeSpan.FromSeconds(num);
			// Zero or negative durations return the input. Hours come from TotalHours and do not
			// wrap into days: 3725 seconds passes 1, 2, 5 and 90000 seconds passes 25, 0, 0. Under
			// an hour, 125 seconds passes 2 and 5.
			if (timeSpan.TotalSeconds > 0.0)
			{
				if (timeSpan.TotalHours >= 1.0)
				{
					return string.Format(BWU.J(488158), (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
				}
				return string.Format(BWU.J(488199), timeSpan.Minutes, timeSpan.Seconds);
			}
			return value;
		}
		private static object FormatDurationInMilliseconds(object value, string format)
		{
			double num = value.anj();
			TimeSpan timeSpan = TimeSpan.FromMilliseconds(num);
			// Same as FormatDuration but in milliseconds, so 3725000 passes 1, 2, 5.
			if (timeSpan.TotalSeconds > 0.0)
			{
				if (timeSpan.TotalHours >= 1.0)
				{
					return string.Format(BWU.J(488158), (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
				}
				return string.Format(BWU.J(488199), timeSpan.Minutes, timeSpan.Seconds);
			}
			return value;
		}
		private static object FormatSpeed(object value, string format)
		{
			if (value == null)
			{
				return null;
			}
			double? num = value.ani();
			if (num.HasValue && !string.IsNullOrEmpty(format))
			{
				// A single part is passed with the number to one template. With two or more, the
				// first two parts are lower-cased, stripped of one fixed string and trimmed to
				// name the units. Equal units skip conversion and an unknown pair returns the
				// input. The label is the last part with leading white space removed.
				string[] array = format.Split(new []
				{
					'>'
				});
				string[] array2 = array;
				if (array2.Length == 1)
				{
					return string.Format(BWU.J(488226), num.Value, format);
				}
				if (array2.Length >= 2)
				{
					string text = array2[0].ToLower().Replace(BWU.J(87704), string.Empty).Trim();
					string text2 = array2[1].ToLower().Replace(BWU.J(87704), string.Empty).Trim();
					if (text == text2)
					{
						return string.Format(BWU.J(488226), num.Value, array.Last<string>().TrimStart(new char[0]));
					}
					string key = string.Format(BWU.J(488251), text, text2);
					if (speedConverters.ContainsKey(key))
					{
						return string.Format(BWU.J(488226), speedConverters[key].Invoke(num.Value), array.Last<string>().TrimStart(new char[0]));
					}
				}
			}
			return value;
		}
		private static object FormatCurrency(object value, string format)
		{
			// The format is ignored; OZT.D gets the string form.
			return OZT.D(value.anb());
		}
		internal static VPT R(VPT G, DisplayTypes J, string T)
		{
			Func<object, string, object> func;
			switch (J)
			{
			case DisplayTypes.Date:
				func = new Func<object, string, object>(XFT.FormatDate);
				break;
			case DisplayTypes.UtcDate:
				func = new Func<object, string, object>(XFT.FormatUtcDate);
				break;
			case DisplayTypes.Time:
				func = new Func<object, string, object>(XFT.Y);
				break;
			case DisplayTypes.Decimal:
				func = new Func<object, string, object>(XFT.FormatDecimal);
				break;
			case DisplayTypes.Distance:
				func = new Func<object, string, object>(XFT.FormatDistance);
				break;
			case DisplayTypes.Duration:
				func = new Func<object, string, object>(XFT.FormatDuration);
				break;
			case DisplayTypes.DurationInMilliseconds:
				func = new Func<object, string, object>(XFT.FormatDurationInMilliseconds);
				break;
			case DisplayTypes.Number:
				func = new Func<object, string, object>(XFT.FormatNumber);
				break;
			case DisplayTypes.Currency:
				func = new Func<object, string, object>(XFT.FormatCurrency);
				break;
			case DisplayTypes.Speed:
				func = new Func<object, string, object>(XFT.FormatSpeed);
				break;
			default:
				return G;
			}
			return new ZFT(G, T, func);
		}
		internal static VPT R(VPT G, string J, string T)
		{
			if (string.IsNullOrEmpty(J))
			{
				return G;
			}
			DisplayTypes displayTypes;
			// Parsing ignores case, so "date" selects Date. A numeric string also parses, and an
			// undefined number falls to the default case and returns G.
			if (Enum.TryParse<DisplayTypes>(J, true, out displayTypes))
			{
				return XFT.R(G, displayTypes, T);
			}
			return G;
		}
		public delegate object QFT(string name);
	}
}
