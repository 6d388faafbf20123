using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace A
{
	/// <summary>
	/// Part of the utilities for conversion from text
	/// into math number : DOUBLE, INT, etc
	/// </summary>
	internal sealed class TextConvert
	{
		private static readonly CultureInfo englishCulture = new CultureInfo("en-us", false);

		#region IsEmail


		/// <summary>
		/// if text is Email
		/// </summary>
		/// <returns></returns>
		internal static bool IsEmail(string text)
		{
			Regex expression = new Regex(@"^(?("")(""[^""]+?""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$");
			var match = expression.Match(text);
			return match.Success;
		}

		#endregion IsEmail

		/// <summary>
		/// Split the text and keep the items that are emails
		/// </summary>
		/// <param name="text">Text to check</param>
		/// <param name="emails">Output string array. Each item within the array is an Email</param>
		/// <returns></returns>
		internal static bool TryGetEmails(string text, out string[] emails)
		{
			string[] items;

			items = (text ?? string.Empty).Split(new string[] { ",", ";", "|", "&", "#", "\\", "//", " " }, StringSplitOptions.RemoveEmptyEntries);
			// Returns false with an empty array when no item passes IsEmail. A null text is
			// treated as empty.
			emails = items.Where((item) => { return IsEmail(item); }).ToArray();

			return emails.Length > 0;
		}

		#region IsUri

		/// <summary>
		/// Check if the text is an URL
		/// if <paramref name="normalize"/> is true, the text will be modified if needed.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="result">Output string</param>
		/// <param name="checkBadUrl">Not used</param>
		/// <param name="normalize">Normalizing the url before use</param>
		/// <returns>true if success</returns>
		internal static bool TryGetUri(string text, out string result, bool checkBadUrl = false, bool normalize = true)
		{
			// A null text gives an empty result, while every other failure leaves the result null.
			if (text == null)
			{
				result = string.Empty;
				return false;
			}

			try
			{
				// Inner spaces are escaped before the well-formed check, because a raw space fails
				// that check.
				text = text.Trim()
				     .Replace(" ", "%20");

				if (Uri.IsWellFormedUriString(text, UriKind.RelativeOrAbsolute))
				{
					// After normalizing, the text can come back null when it is shorter than 2
					// chars or cannot be parsed, and then the method returns false.
					if (normalize) { text = NormalizeUrl(text); }
					if (!string.IsNullOrEmpty(text))
					{
						result = new Uri(text).ToString().Replace(" ", "%20");
						return true;
					}
				}

				result = null;
				return false;
			} catch (Exception exception)
			{
				// Any exception from parsing or normalizing is logged and turned into a false
				// result, so callers never see it thrown.
				IIL.Z(exception.Message, new object[0]);
				result = null;
				return false;
			}
		}

		#endregion IsUri

		#region GetTwitterUserName


		/// <summary>
		/// Extract the twitter user name from a profile url
		/// </summary>
		/// <param name="text"></param>
		internal static string GetTwitterUserName(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				return text;
			}

			// Leading and trailing '@' are stripped, so "@name" comes back as "name".
			text = text.Trim('@');

			if (text.Contains("http://"))
			{
				var pattern = @"^https?:\/\/twitter.com\/(?:\#!\/)?(?<username>[^/]+)";
				if (Regex.IsMatch(text, pattern))
				{
					text = Regex.Match(text, pattern).Groups["username"].Value;
				}
			}


			return text;
		}
		#endregion GetTwitterUserName


		#region YouTubeVideoID


		/// <summary>
		/// Extract youtube ID
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		internal static string GetYouTubeId(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				return text;
			}

			Match output = Regex.Match(text, @"https?:\/\/(?:[0-9A-Z-]+\.)?(?:youtu\.be\/|youtube\.com\S*[^\w\-\s])([\w \-]{11})(?=[^\w\-]|$)(?![?=&+%\w]*(?:['""][^<>]*>|</a>))[?=&+%\w-]*");
			if (output.Success)
			{
				// Once a match is found, the id is taken from the text after the last '/'. The
				// query is cut at the first '?', and then anything up to the last '-' is removed.
				int index = text.LastIndexOf('/');
				text = text.Substring(index + 1);
				index = text.IndexOf('?');
				if (index > 0) { text = text.Substring(0, index); }

				index = text.LastIndexOf('-');
				if (index > 0) { text = text.Substring(index + 1); }
			}
			return text;
		}
		#endregion YouTubeVideoID




		/// <summary>
		/// Check Url input
		/// </summary>
		/// <param name="text"></param>
		/// <returns>If Null or empty return null else a valid Url or null</returns>
		internal static string NormalizeUrl(string text)
		{
			if (text == null)
			{
				return null;
			}

			text = text.Trim();

			if (text.Length < 2)
			{
				return null;
			}

			// Example: for "http://a.com", start is 4 and end is 5, so no prefix is added.
			int start = text.IndexOf("://", StringComparison.InvariantCultureIgnoreCase);
			int end = text.IndexOfAny(new char[] { '.', '/', '?' });

			if (start < 1 || start > end || end < 1)
			{
				text = "http://" + text;
			}

			// URI INVALID
			Uri uri = null;
			if (Uri.TryCreate(text, UriKind.RelativeOrAbsolute, out uri))
			{
				return uri.AbsoluteUri;
			}

			return null;
		}





		/// <summary>
		/// Kind of green TryParse if there is no TryParse(string s, out int i)
		/// </summary>
		/// <param name="text">String</param>
		/// <param name="nullValue">nullvalue</param>
		/// <returns>the value or nullvalue</returns>
		internal static int ToInt(string text, int nullValue)
		{
			int value;
			if (TextConvert.TryToInt(text, out value))
			{
				return value;
			}
			return nullValue;
		}

		#region ConvertToInt

		/// <summary>
		/// String to int
		/// </summary>
		/// <param name="text"></param>
		/// <param name="result">return value</param>
		/// <returns></returns>
		internal static bool TryToInt(string text, out int result)
		{
			result = 0;
			if (!string.IsNullOrEmpty(text))
			{
				try
				{
					// int.TryParse uses the current culture, unlike TryToDouble, which forces an
					// English culture.
					if (!int.TryParse(text, out result))
					{
						result = 0;
						return false;
					}
					return true;
				} catch
				{
					result = 0;
					return false;
				}
			}
			return false;
		}

		#endregion ConvertToInt

		#region ConvertToBool

		/// <summary>
		/// string to bool
		/// </summary>
		/// <param name="text">input</param>
		/// <param name="result">output value</param>
		/// <returns></returns>
		internal static bool TryToBool(string text, out bool result)
		{
			// This returns true even when both parses fail, and in that case the result is false.
			if (!bool.TryParse(text ?? string.Empty, out result))
			{
				try
				{
					result = global::MitaDex.Global.StringToBool(text ?? string.Empty, false);
					return true;
				} catch
				{
					result = false;
				}
			}
			return true;
		}

		/// <summary>
		/// string to bool
		/// </summary>
		/// <param name="text">input</param>
		/// <param name="defaultValue">default value</param>
		/// <returns></returns>
		internal static bool ToBool(string text, bool defaultValue)
		{
			return global::MitaDex.Global.StringToBool(text, defaultValue);
		}

		#endregion ConvertToBool

		#region ConvertToDouble


		/// <summary>
		/// Convert string to double 
		/// </summary>
		/// <param name="text"></param>
		/// <param name="defaultValue">default value</param>
		internal static double ToDouble(string text, double defaultValue = 0)
		{
			double value;
			if (TextConvert.TryToDouble(text, out value)) { return value; }
			return defaultValue;
		}



		/// <summary>
		/// Convert the object type to double
		/// </summary>
		/// <param name="value"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		internal static bool TryToDouble(object value, out double result)
		{
			// Boxed double, float and int values are read directly. Any other type is turned into
			// text and parsed.
			if (value is double)
			{
				result = (double) value;
				return true;
			}
			else if (value is float)
			{
				result = (float) value;
				return true;
			}
			else if (value is int)
			{
				result = (int) value;
				return true;
			}
			else if (value == null)
			{
				result = 0;
				return false;
			}

			var text = global::MitaDex.Global.DBString(value);

			return TextConvert.TryToDouble(text, out result);
		}



		/// <summary>
		/// Convert string to double
		/// </summary>
		/// <param name="text"></param>
		/// <param name="result"></param>
		/// <returns>success or not</returns>
		internal static bool TryToDouble(string text, out double result)
		{
			if (string.IsNullOrEmpty(text))
			{
				result = 0;
				return false;
			}
			try
			{
				// Commas become dots before parsing, so "3,5" reads as 3.5. A thousands separator
				// such as "1,234.5" then fails to parse.
				result = System.Convert.ToDouble(text.Replace(",", "."), englishCulture);
				return true;
			} catch
			{
				result = 0;
				return false;
			}
		}


		#endregion ConvertToDouble





		#region DateTIME


		/// <summary>
		/// convert date with special format
		/// </summary>
		/// <param name="text">input</param>
		/// <param name="format">format decoder</param>
		/// <param name="result">output DateTime</param>
		internal static bool TryToDate(string text, string format, out DateTime result)
		{
			// Parsed values that carry no zone are read as local time. On failure the result is
			// DateTime.MinValue.
			if (DateTime.TryParseExact(text ?? string.Empty, format, englishCulture, DateTimeStyles.AssumeLocal, out result))
			{
				return true;
			}
			result = DateTime.MinValue;
			return false;
		}

		/// <summary>
		/// Convert string to DateTime
		/// </summary>
		/// <param name="text">input date</param>
		/// <param name="result">output DateTime</param>
		/// <returns>success</returns>
		internal static bool TryToDate(string text, out DateTime result)
		{
			// This overload parses with the current culture, unlike the format overload.
			if (DateTime.TryParse(text, out result))
			{
				return true;
			}
			result = DateTime.MinValue;
			return false;
		}
		#endregion DateTIME


		#region PhonesUtils


		/// <summary>
		/// Keep only the digits and '+' of a phone number
		/// </summary>
		/// <param name="text"></param>
		/// <param name="phone"></param>
		/// <returns>true when the result has 3 to 20 chars</returns>
		internal static bool TryGetPhoneNumber(string text, out string phone)
		{
			phone = text;

			if (string.IsNullOrEmpty(text))
			{
				return false;
			}

			phone = string.Empty;

			char character;
			foreach (var item in text)
			{
				character = item;
				if (char.IsNumber(character) || character == '+')
				{
					// '+' is kept wherever it appears, and char.IsNumber also accepts non-ASCII
					// numeric chars.
					phone += character;
				}
			}
			// Valid only when 3 to 20 chars remain after filtering. For example "+1 (555) 010"
			// becomes "+1555010", 8 chars.
			return !(phone.Length < 3 || phone.Length > 20);
		}


		/// <summary>
		/// Extract Phone from string
		/// </summary>
		/// <param name="text">Input</param>
		/// <param name="digits">Output</param>
		/// <returns>did succeded or not</returns>
		internal static bool TryGetDigits(string text, out string digits)
		{
			digits = string.Empty;

			if (string.IsNullOrEmpty(text))
			{
				return false;
			}

			char character;
			foreach (var item in text)
			{
				character = item;
				if (char.IsNumber(character))
				{
					digits += character;
				}
			}
			return !string.IsNullOrEmpty(digits);
		}

		#endregion PhonesUtils


		#region Hexcolor



		internal static bool IsHexColor(string text)
		{
			// There is no start anchor, so any text that ends in "#rgb" or "#rrggbb" matches.
			return Regex.IsMatch(text, @"#([a-fA-F0-9]{6}|[a-fA-F0-9]{3})$", RegexOptions.Compiled);
		}
		internal static bool IsRgbColor(string text)
		{
			return Regex.IsMatch(text, @"rgb\((?:\s*\d+\s*,){2}\s*\d+\s*\)", RegexOptions.Compiled);
		}

		#endregion HexColor


		#region IsNumber


		/// <summary>
		/// Is all chars numeric?
		/// </summary>
		/// <param name="text"></param>
		internal static bool IsNumber(string text)
		{
			// An empty string returns true. A null text throws.
			return text.All((character) => { return char.IsDigit(character); });
		}

		#endregion IsNumber



		internal static bool IsPhoneNumber(string text)
		{
			// Only a '+' followed by exactly 9 digits matches.
			return Regex.IsMatch(text, @"^(\+[0-9]{9})$", RegexOptions.Compiled);
		}


		internal static bool IsPhoneLink(string text)
		{
			var result = Regex.IsMatch(text, @"(?:(tel|sms)\:)(?:(\+?[0-9 ]+))", RegexOptions.Compiled);
			return result;
		}


		#region Url


		/// <summary>
		/// Check if the Url is valid
		/// </summary>
		internal static bool IsUrlReachable(string text)
		{
			// A relative or malformed text throws here, outside the try block.
			Uri uri = new Uri(text);
			if (uri.Scheme == Uri.UriSchemeFtp)
			{
				return true;
			}

			if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
			{
				var request = WebRequest.Create(uri) as HttpWebRequest;
				request.Timeout = 5000;
				request.Method = "GET";

				try
				{
					var response = request.GetResponse() as HttpWebResponse;
					int statusCode = (int) response.StatusCode;
					response.Close();
					// Codes from 100 to 399 count as reachable. Every other outcome returns false.
					if (statusCode >= 100 && statusCode < 400)
					{
						return true;
					} else if (statusCode >= 500 && statusCode <= 510)
					{
						IIL.Z("{0} IS BROKEN", new object[] { text });
						return false;
					} else { return false; }
				} catch (WebException webException)
				{
					switch (webException.Status)
					{
					case WebExceptionStatus.ProtocolError:
						IIL.Z("TIMEOUT URL :{0}", new object[] { text });
						return false;
					case WebExceptionStatus.Timeout:
						IIL.Z("UNKNOWN URL :{0}", new object[] { text });
						return false;
					default:
						IIL.Z("ERROR :{0} URL :{1} EXCEPTION: {2}", new object[] { webException.Status, text, webException });
						return false;
					}
				} catch (Exception exception) { IIL.R("DEFAULT ERROR CHECK URL :{0} -> {1}", new object[] { text, exception.Message }); return false; }
			}
			return false;
		}
		#endregion Url




		#region IP




		internal static bool IsIpAddress(string text)
		{
			if (!string.IsNullOrEmpty(text))
			{
				// A null text is passed on to Regex.IsMatch unchanged.
				text = text.ToLowerInvariant();
			}

			return Regex.IsMatch(text, @"(^([0-9]{1,3}[\.]?){3}[0-9]{1,3}$)|([0-9]{1,3}\.((\*)|([0-9]{1,3}.(\*)))$)|(^(([a-f][0-9])|([0-9][a-f])|([0-9][a-f][0-9])|([a-f][0-9][a-f])|([a-f][0-9][a-f][0-9])|([0-9][a-f][0-9][a-f])|([0-9][a-f][0-9][a-f][0-9])|([0-9a-f]{4})){0,4}[0-5]?[0-9]?[0-9]$)|(^([a-f][0-9]|[0-9][a-f]|[0-9][a-f][0-9]|[a-f][0-9][a-f]|[a-f][0-9][a-f][0-9]|[0-9][a-f][0-9][a-f][0-9]|[0-9a-f]{4}){5}[0-5]?[0-9]?:([a-f][0-9]|[0-9][a-f]|[0-9][a-f][0-9]|[a-f][0-9][a-f]|[a-f][0-9][a-f][0-9]|[0-9][a-f][0-9][a-f][0-9]|[0-9a-f]{4})[a-f]{1}[0-5]?[0-9]{0,2}$)|^((([a-f][0-9]|[0-9][a-f]|[0-9][a-f][0-9]|[a-f][0-9][a-f]|[a-f][0-9][a-f][0-9]|[0-9][a-f][0-9][a-f][0-9]|[0-9a-f]{4}):){5}([a-f][0-9]|[0-9][a-f]|[0-9][a-f][0-9]|[a-f][0-9][a-f]|[a-f][0-9][a-f][0-9]|[0-9][a-f][0-9][a-f][0-9]|[0-9a-f]{4})[a-f]{1}[0-5]?[0-9]?)$|(^[0-9]{1,3}\.(\*)$)|(^([a-f][0-9]|[0-9][a-f]|[0-9][a-f][0-9]|[a-f][0-9][a-f]|[a-f][0-9][a-f][0-9]|[0-9][a-f][0-9][a-f][0-9]|[0-9a-f]{4}):(\*)$)|(^([a-f][0-9]|[0-9][a-f]|[0-9][a-f][0-9]|[a-f][0-9][a-f]|[a-f][0-9][a-f][0-9]|[0-9][a-f][0-9][a-f][0-9]|[0-9a-f]{4}){0,4}[0-5]?[0-9]?[0-9]$)|(^([a-f][0-9]|[0-9][a-f]|[0-9][a-f][0-9]|[a-f][0-9][a-f]|[a-f][0-9][a-f][0-9]|[0-9][a-f][0-9][a-f][0-9]|[0-9a-f]{4}){5}[0-5]?[0-9]?:([a-f][0-9]|[0-9][a-f]|[0-9][a-f][0-9]|[a-f][0-9][a-f]|[a-f][0-9][a-f][0-9]|[0-9][a-f][0-9][a-f][0-9]|[0-9a-f]{4})[0-5]?[0-9]{0,2}$)|(^(([a-f][0-9]|[0-9][a-f]|[0-9][a-f][0-9]|[a-f][0-9][a-f]|[a-f][0-9][a-f][0-9]|[0-9][a-f][0-9][a-f][0-9]|[0-9a-f]{4})){5}[0-5]?[0-9]?:(([a-f][0-9]|[0-9][a-f]|[0-9][a-f][0-9]|[a-f][0-9][a-f]|[a-f][0-9][a-f][0-9]|[0-9][a-f][0-9][a-f][0-9]|[0-9a-f]{4})[0-5]?[0-9]?[0-9])$)|(^([0-9]{1,3}\.){3}[0-9]{1,3}$)|(^(([a-f]|[0-9]|:|\.).*):([0-9]{1,3}\.){3}[0-9]{1,3})|(^(([a-f]|[0-9]|:|\.).*):(([a-f][0-9]|[0-9][a-f]|[0-9][a-f][0-9]|[a-f][0-9][a-f]|[a-f][0-9][a-f][0-9]|[0-9][a-f][0-9][a-f][0-9]|[0-9a-f]{4})[0-5]?[0-9]?[0-9])$)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		}


		internal static bool IsNetworkAddress(string text)
		{
			// IPC.D supplies the pattern.
			return Regex.IsMatch(text, IPC.D(260519), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		}


		#endregion IP
	}
}
