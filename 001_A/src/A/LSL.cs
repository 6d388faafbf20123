/*
 * Static parsing and validation helpers for text input. They cover URL normalization and
 * reachability checks; lenient integer, double, boolean and date parsing; extraction of digits;
 * and several regex tests whose patterns come from OJK.N. The helpers do not depend on each other
 * except through small wrappers, and the only shared state is the static Culture used by the
 * double parser and the exact date parser. Most helpers report failure through a false return or a
 * null result. D can still throw, because it builds a Uri outside any try.
 */
using A;
using Pelvedor;
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace A
{
    internal sealed class LSL
    {
        public LSL()
        {
        }

        /// <summary>
        /// Shared by the double parser and the exact date parser; passing false ignores any user
        /// overrides of that culture's settings.
        /// </summary>
        private static CultureInfo Culture = new CultureInfo(OJK.N(109349), false);

        /// <summary>
        /// Builds the regex on every call and reports whether it matches anywhere in value.
        /// </summary>
        internal static bool N(string value)
        {
            Regex regex = new Regex(OJK.N(108451));
            return regex.Match(value).Success;
        }

        /// <summary>
        /// Splits the text on a fixed set of separators, drops empty pieces and keeps only the
        /// pieces accepted by N(string). Null text yields no values. Returns true when at least one
        /// piece was kept.
        /// </summary>
        internal static bool N(string text, out string[] values)
        {
            string[] source = (text ?? string.Empty).Split(new string[]
            {
                OJK.N(4046),
                OJK.N(3159),
                OJK.N(2754),
                OJK.N(3768),
                OJK.N(108498),
                OJK.N(54239),
                OJK.N(4164),
                OJK.N(2643)
            }, StringSplitOptions.RemoveEmptyEntries);

            values = (from part in source 
                where N(part) 
                select part).ToArray<string>();

            return values.Length != 0;
        }

        /// <summary>
        /// Normalizes a URL: trims it, replaces one substring, checks that it is well formed,
        /// optionally adds a scheme through J, and renders it through Uri with the same
        /// replacement. Null input gives an empty result; any other failure gives a null result,
        /// and exceptions are logged.
        /// </summary>
        internal static bool N(string url, out string result, bool reserved = false, bool addScheme = true)
        {
            if (url == null)
            {
                result = string.Empty;
                return false;
            }
            try
            {
                url = url.Trim().Replace(OJK.N(3159), OJK.N(108501));
                // Relative strings also pass this check. With addScheme false, such a string
                // reaches new Uri, which throws; the exception is caught and the method returns
                // false.
                if (Uri.IsWellFormedUriString(url ?? string.Empty, UriKind.RelativeOrAbsolute))
                {
                    if (addScheme)
                    {
                        url = LSL.J(url);
                    }
                    if (!string.IsNullOrEmpty(url))
                    {
                        result = new Uri(url).ToString().Replace(OJK.N(3159), OJK.N(108501));
                        return true;
                    }
                }
                result = null;
                return false;
            }
            catch (Exception ex)
            {
                YK yk = YK.H(ex.Message, new object[0]);
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Strips leading and trailing '@'. If the value contains a marker string, it is replaced
        /// by a named group captured by a pattern; when the pattern does not match, the trimmed
        /// value is kept. Null or whitespace input is returned unchanged.
        /// </summary>
        internal static string aol(string value)
        {
            string result;
            if (string.IsNullOrWhiteSpace(value))
            {
                result = value;
            }
            else
            {
                value = value.Trim(new char[]{'@'});
                if (value.Contains(OJK.N(62886)))
                {
                    string text = OJK.N(62909);
                    if (Regex.IsMatch(value, text))
                    {
                        value = Regex.Match(value, text).Groups[OJK.N(18023)].Value;
                    }
                }
                result = value;
            }
            return result;
        }

        /// <summary>
        /// For a value matching the pattern, keeps the text after the last '/', cuts it at the
        /// first '?', then keeps what follows the last '-'. Example: "a/b/x-y-123?p=1" becomes
        /// "x-y-123?p=1", then "x-y-123", then "123". A '?' or '-' at index 0 stays, because both
        /// checks need an index above 0.
        /// </summary>
        internal static string T(string value)
        {
            string result;
            if (string.IsNullOrWhiteSpace(value))
            {
                result = value;
            }
            else
            {
                Match match = Regex.Match(value, OJK.N(108508));
                if (match.Success)
                {
                    int num = value.LastIndexOf('/');
                    value = value.Substring(num + 1, value.Length - num - 1);
                    num = value.IndexOf('?');
                    if (num > 0)
                    {
                        value = value.Substring(0, num - 0);
                    }
                    num = value.LastIndexOf('-');
                    if (num > 0)
                    {
                        value = value.Substring(num + 1, value.Length - num - 1);
                    }
                }
                result = value;
            }
            return result;
        }

        /// <summary>
        /// Adds a prefix unless a marker string appears before the first '.', '/' or '?', then
        /// returns the URI's absolute form or null. Text shorter than two characters after trimming
        /// gives null.
        /// </summary>
        internal static string J(string url)
        {
            string result;
            if (url == null)
            {
                result = null;
            }
            else
            {
                url = url.Trim();
                if (url.Length < 2)
                {
                    result = null;
                }
                else
                {
                    int num = url.IndexOf(OJK.N(19750), StringComparison.InvariantCultureIgnoreCase);
                    int num2 = url.IndexOfAny(new char[]
                    {
                        '.',
                        '/',
                        '?'
                    });
                    // The prefix is added when the marker is missing or at index 0, when it comes
                    // after the first of those characters, or when none of those characters
                    // appears past index 0. Example: marker at 4 and first '.' at 10 means nothing
                    // is added.
                    if (num < 1 || num > num2 || num2 < 1)
                    {
                        url = OJK.N(19757) + url;
                    }
                    Uri uri = null;
                    result = (Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out uri) ? uri.AbsoluteUri : null);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns fallback for null, empty or non-integer text; for example "12" gives 12 and
        /// "1.5" gives fallback.
        /// </summary>
        internal static int N(string text, int fallback)
        {
            int result;
            if (LSL.N(text, out result))
            {
                return result;
            }
            return fallback;
        }

        /// <summary>
        /// result is reset to 0 on every failure path.
        /// </summary>
        internal static bool N(string text, out int result)
        {
            result = 0;
            if (!string.IsNullOrEmpty(text))
            {
                try
                {
                    if (!int.TryParse(text, out result))
                    {
                        result = 0;
                        return false;
                    }
                    return true;
                }
                catch
                {
                    result = 0;
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries the standard true/false spellings first, then the library converter with a default
        /// of false. The return value is true on every path, so callers can only rely on result,
        /// which is false when the converter throws.
        /// </summary>
        internal static bool N(string text, out bool result)
        {
            if (!bool.TryParse(text ?? string.Empty, out result))
            {
                try
                {
                    result = global::MitaDex.Global.StringToBool(text ?? string.Empty, false);
                    return true;
                }
                catch
                {
                    result = false;
                }
            }
            return true;
        }

        internal static bool T(string text, bool fallback)
        {
            return global::MitaDex.Global.StringToBool(text, fallback);
        }

        /// <summary>
        /// Returns fallback, 0 by default, when the text can't be converted.
        /// </summary>
        internal static double J(string text, double fallback = 0d)
        {
            double result;
            if (LSL.N(text, out result))
            {
                return result;
            }
            return fallback;
        }

        /// <summary>
        /// double, float and int values are widened directly and null fails. Any other object, such
        /// as a long or a decimal, is turned into a string by the library and parsed with the fixed
        /// culture.
        /// </summary>
        internal static bool N(object value, out double result)
        {
            bool success;
            if (value is double)
            {
                result = (double)value;
                success = true;
            }
            else if (value is float)
            {
                result = (double)((float)value);
                success = true;
            }
            else if (value is int)
            {
                result = (int)value;
                success = true;
            }
            else if (value == null)
            {
                result = 0d;
                success = false;
            }
            else
            {
                success = LSL.N(global::MitaDex.Global.DBString(value), out result);
            }
            return success;
        }

        /// <summary>
        /// One substring is replaced by another before conversion with the fixed culture. A
        /// conversion error of any kind gives false and 0.
        /// </summary>
        internal static bool N(string text, out double result)
        {
            bool result2;
            if (string.IsNullOrEmpty(text))
            {
                result = 0d;
                result2 = false;
            }
            else
            {
                try
                {
                    result = Convert.ToDouble(text.Replace(OJK.N(2643), OJK.N(4046)), LSL.Culture);
                    result2 = true;
                }
                catch
                {
                    result = 0d;
                    result2 = false;
                }
            }
            return result2;
        }

        /// <summary>
        /// Accepts only the exact format in the fixed culture, with the result read as local time;
        /// on failure the result is DateTime.MinValue.
        /// </summary>
        internal static bool N(string text, string format, out DateTime result)
        {
            bool success;
            if (DateTime.TryParseExact(text ?? string.Empty, format, LSL.Culture, DateTimeStyles.AssumeLocal, out result))
            {
                success = true;
            }
            else
            {
                result = DateTime.MinValue;
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Unlike the exact overload, this uses the current culture and default styles.
        /// </summary>
        internal static bool N(string text, out DateTime result)
        {
            bool success;
            if (DateTime.TryParse(text, out result))
            {
                success = true;
            }
            else
            {
                result = DateTime.MinValue;
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Keeps digits and '+' signs and accepts 3 to 20 of them. Example: "(02) 1234-56" yields
        /// "02123456", 8 characters, so it returns true. Null or empty text returns false and
        /// leaves number equal to the input.
        /// </summary>
        internal static bool T(string text, out string number)
        {
            number = text;
            bool result;
            if (string.IsNullOrEmpty(text))
            {
                result = false;
            }
            else
            {
                number = string.Empty;
                foreach (char c in text)
                {
                    if (char.IsNumber(c) || c == '+')
                    {
                        number = number + c;
                    }
                }
                if (number.Length < 3 || number.Length > 20)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps the characters for which char.IsNumber holds, which includes non-ASCII numerals,
        /// and returns true if any were found.
        /// </summary>
        internal static bool J(string text, out string digits)
        {
            digits = string.Empty;
            bool result;
            if (string.IsNullOrEmpty(text))
            {
                result = false;
            }
            else
            {
                foreach (char c in text)
                {
                    if (char.IsNumber(c))
                    {
                        digits = digits + c;
                    }
                }
                result = !string.IsNullOrEmpty(digits);
            }
            return result;
        }

        internal static bool aom(string text)
        {
            return Regex.IsMatch(text, OJK.N(108549), RegexOptions.Compiled);
        }

        internal static bool aon(string text)
        {
            return Regex.IsMatch(text, OJK.N(108638), RegexOptions.Compiled);
        }

        /// <summary>
        /// Empty text passes, since All is true for an empty sequence.
        /// </summary>
        internal static bool I(string text)
        {
            return Enumerable.All<char>( text, new Func<char, bool>( char.IsDigit ) );
        }

        internal static bool X(string text)
        {
            return Regex.IsMatch(text, OJK.N(108701), RegexOptions.Compiled);
        }

        internal static bool Y(string text)
        {
            return Regex.IsMatch(text, OJK.N(108752), RegexOptions.Compiled);
        }

        /// <summary>
        /// FTP URLs count as reachable without a request. HTTP and HTTPS URLs get one request with
        /// a 5000 ms timeout, and any other scheme gives false. A status from 100 to 399 means
        /// reachable. GetResponse normally throws a WebException for 4xx and 5xx statuses, so those
        /// usually end in the ProtocolError branch. Failures are logged and give false.
        /// </summary>
        internal static bool D(string url)
        {
            Uri uri = new Uri(url);
            if (uri.Scheme == Uri.UriSchemeFtp)
            {
                return true;
            }
            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                HttpWebRequest httpWebRequest = WebRequest.Create(uri) as HttpWebRequest;
                httpWebRequest.Timeout = 5000;
                httpWebRequest.Method = OJK.N(79347);
                try
                {
                    using (HttpWebResponse response = httpWebRequest.GetResponse() as HttpWebResponse)
                    {
                        int num = (int)response.StatusCode;
                        if (num >= 100 && num < 400)
                        {
                            return true;
                        }
                        if (num >= 500 && num <= 510)
                        {
                            YK yk = YK.H(OJK.N(108809), new object[]
                            {
                                url
                            });
                            return false;
                        }
                        return false;
                    }
                }
                catch (WebException ex)
                {
                    switch (ex.Status)
                    {
                        case WebExceptionStatus.ProtocolError:
                            YK yk2 = YK.H(OJK.N(108949), new object[]
                            {
                                url
                            });
                            return false;
                        case WebExceptionStatus.Timeout:
                            YK yk3 = YK.H(OJK.N(109048), new object[]
                            {
                                url
                            });
                            return false;
                        default:
                            YK yk4 = YK.H(OJK.N(109121), new object[]
                            {
                                ex.Status,
                                url,
                                ex
                            });
                            return false;
                    }
                }
                catch (Exception ex2)
                {
                    YK yk5 = YK.QL(OJK.N(109214), new object[]
                    {
                        url,
                        ex2.Message
                    });
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Non-empty input is lowercased with the invariant culture before a case-insensitive
        /// match.
        /// </summary>
        internal static bool C(string value)
        {
            string text = value;
            if (!string.IsNullOrEmpty(text))
            {
                text = text.ToLowerInvariant();
            }
            return Regex.IsMatch(text, OJK.N(109259), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Compiled);
        }

        internal static bool R(string value)
        {
            return Regex.IsMatch(value, OJK.N(109302), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Compiled);
        }
    }
}
