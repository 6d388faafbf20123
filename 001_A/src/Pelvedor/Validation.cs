/*
 * Static helpers that check or normalise user input: regex tests for names, codes and e-mail
 * addresses, extraction of handles from social profile links, and URL normalisation with an
 * optional live HTTP check. Numbers and exact dates are parsed with a fixed Dutch culture, so ','
 * is the decimal separator whatever the device settings. Most Try methods return false with a
 * zero, null or minimum value when parsing fails.
 */
using MitaDex;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pelvedor
{
    internal class Validation
	{
        internal static string TryParseSingleBlockUrl(string input)
        {
            Regex expression = new Regex("<a href=\\\"block://(.*)\\\">.*</a>", RegexOptions.IgnoreCase);
            input = input.Trim();
            if (expression.IsMatch(input))
            {
                Match m = expression.Match(input);
                // The match must cover the whole input, so an anchor with text before or after it
                // is rejected.
                if(m.Length == input.Length)
                {
                    return m.Groups[1].Value.OrWhenNullOrEmpty(null);
                }
            }
            return null;
        }

        internal static bool TryParseUserName(string input)
        {
            // Accepts 3 to 100 characters, each a word character, '.', '-', '@' or '#'.
            return Regex.Match(input, @"^([\w\.\-\@\#]){3,100}$").Success;
        }

        internal static bool TryParseUserNames(string input, out string[] result)
        {            
            // '.' is also a separator here, so "ab, carol;x.y" splits into "ab", "carol", "x" and
            // "y"; only "carol" has at least 3 characters, so the result is ["carol"] and the
            // method returns true.
            var users = (input ?? string.Empty).Split(new string[] { ",", " ", "\n", "\r", "+", ";", ":", "." }, StringSplitOptions.RemoveEmptyEntries);
            result = users.Where(user => TryParseUserName(user)).ToArray();
            return result.Length > 0;
        }
        internal static bool TryParseUrl(string input, out string result, bool checkForResponse = false, bool tryCreateValidUrl = true)
        {
            if (string.IsNullOrEmpty(input)) { result = string.Empty; return false; }
            try
            {
                // Spaces are encoded as %20 before the well-formedness check, because a raw space
                // fails Uri.IsWellFormedUriString.
                input = input.Trim().Replace(" ", "%20");
                if (Uri.IsWellFormedUriString(input ?? string.Empty, UriKind.RelativeOrAbsolute))
                {
                    if (tryCreateValidUrl) { input = CreateValidUrl(input); }
                    if (!string.IsNullOrEmpty(input)) { result = input; return true; }
                }
            }
            catch { Log.Debug("Invalid url:{0}", input); }
            result = null;
            return false;
        }

        internal static string TryParseTwitterName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return name;

            // Strips any '@' from both ends, so "@handle" gives "handle".
            name = name.Trim('@');

            if (name.Contains("twitter.com"))
            {
                var pattern = @"^(https?://)?(www\.)?twitter\.com/(#!/)?(?<name>[^/]+)(/\w+)*$";
                if (Regex.IsMatch(name, pattern))
                {
                    name = Regex.Match(name, pattern).Groups["name"].Value;
                }
            }
            return name;
        }
        internal static string TryParseFacebookName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return name;

            // For "facebook.com/pages/My-Page-12345?ref=ts": the part after the last '/' is
            // "My-Page-12345?ref=ts", the query is cut to give "My-Page-12345", and the part after
            // the last '-' gives "12345".
            var match = Regex.Match(name, @"facebook.(.+)\/(.+)$");
            if (match.Success)
            {
                var idx = name.LastIndexOf('/');
                name = name.Substring(idx + 1);
                idx = name.IndexOf('?');
                if (idx > 0)
                {
                    name = name.Substring(0, idx);
                }
                idx = name.LastIndexOf('-');
                if (idx > 0)
                    name = name.Substring(idx + 1);

            }
            return name;
        }

        internal static string CreateValidUrl(string value)
        {
            if (value == null)
            {
                return null;
            }
            value = value.Trim();
            // Inputs shorter than two characters after trimming give null.
            if (value.Length < 2)
            {
                return null;
            }

            int dblForwardSlashIndex = value.IndexOf("://", StringComparison.InvariantCultureIgnoreCase);
            int dotIndex = value.IndexOfAny(new char[] { '.', '/', '?' });

            // ensure protocol, also only insert it before first dot
            if (dblForwardSlashIndex < 1 || dblForwardSlashIndex > dotIndex || dotIndex < 1)
                value = "http://" + value;

            Uri uri = null;
            if (Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out uri))
            {
                return uri.AbsoluteUri;
            }
            return null;
        }

        /// <summary>
        /// useUserOverride is false, so the standard nl-NL separators are used regardless of the
        /// user's settings.
        /// </summary>
        private static System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("nl-NL", false);

        internal static int TryParsIntDefault(string input, int defaultValue)
        {
            int value;
            if (TryParseInt(input, out value))
                return value;

            return defaultValue;
        }
        internal static bool TryParseInt(string input, out int result)
        {
            result = 0;
            if (!string.IsNullOrEmpty(input))
            {
                try
                {
                    // int.TryParse uses the current culture, not the nl-NL culture field.
                    if (!int.TryParse(input, out result))
                    {
                        result = 0;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch
                {
                    result = 0;
                    return false;
                }
            }
            return false;
        }
        internal static bool TryParseBool(string input, out bool result)
        {
            // When bool.TryParse fails, the value comes from MitaDex.Global.StringToBool with
            // default false, and falls to false if that call throws.
            if (!bool.TryParse(input ?? string.Empty, out result))
            {
                try
                {
                    result = MitaDex.Global.StringToBool(input ?? string.Empty, false);
                    return true;
                }
                catch
                {
                    result = false;
                }
            }
            return true;
        }
        internal static bool TryParseBoolDefault(string input, bool defaultValue)
        {
            return MitaDex.Global.StringToBool(input, defaultValue);
        }

        internal static double ParseDouble(string input, double defaultVal = 0.0)
        {
            double outVal = 0;
            if (TryParseDouble(input, out outVal))
            {
                return outVal;
            }
            return defaultVal;
        }

        internal static bool TryParseDouble(object input, out double result)
        {
            // Boxed double, float and int values are converted directly; other non-null objects
            // are turned into a string with DBString and parsed below.
            if (input is double) { result = (double)input; return true; }
            if (input is float) { result = (float)input; return true; }
            if (input is int) { result = (int)input; return true; }
            if (input == null) { result = 0.0; return false; }
            return TryParseDouble(MitaDex.Global.DBString(input), out result);
        }
        internal static bool TryParseDouble(string input, out double result)
        {
            if (string.IsNullOrEmpty(input))
            {
                result = 0;
                return false;
            }
            try
            {
                // Every '.' becomes ',' before parsing with the nl-NL culture, so "3.5" is read as
                // "3,5", which is 3.5.
                result = System.Convert.ToDouble(input.Replace(".", ","), culture);
                return true;
            }
            catch
            {
                result = 0;
                return false;
            }
        }
        internal static bool TryParseDateExact(string input, string format, out DateTime result)
        {
            // The input must match the format exactly in the nl-NL culture, and the result has
            // Local kind; on failure it is DateTime.MinValue.
            if (DateTime.TryParseExact(input ?? string.Empty, format, culture, DateTimeStyles.AssumeLocal, out result)) return true;
            result = DateTime.MinValue;
            return false;
        }
        internal static bool TryParseDate(string input, out DateTime result)
        {
            // Uses the current culture, unlike TryParseDateExact.
            if (DateTime.TryParse(input, out result)) return true;
            result = DateTime.MinValue;
            return false;
        }
        internal static bool TryParsePhoneNumber(string input, out string number)
        {
            // Null or empty input is returned unchanged with false.
            number = input;
            if (string.IsNullOrEmpty(input)) return false;
            number = string.Empty;
            foreach (var c in input)
            {
                // Keeps only digits and '+': "+31 (0)20-123" gives "+31020123", 9 characters,
                // within the 3 to 20 allowed.
                if (char.IsNumber(c) || c == '+')
                {
                    number += c.ToString();
                }
            }
            if (number.Length < 3 || number.Length > 20) return false;
            return true;
        }
        internal static bool TryGetNumbersFromString(string input, out string number)
        {
            number = string.Empty;
            if (string.IsNullOrEmpty(input)) return false;
            foreach (var c in input)
            {
                if (char.IsNumber(c))
                {
                    number += c.ToString();   
                }
            }
            // True when at least one digit was found; number holds the digits in their order.
            return !string.IsNullOrEmpty(number);
        }
        internal static bool IsValidEmail(string input)
        {
            // Needs a local part of word characters, '.', '-' or '+', an '@', and a domain ending
            // in one or more "." labels of 2 to 32 word characters.
            return Regex.IsMatch(input, @"^([\w\.\-\+]+)@([\w\-\.]+)((\.(\w){2,32})+)$", RegexOptions.Compiled);
        }

        internal static bool IsValidFacebook(string input)
        {
            // Letters and digits in segments joined by single dots, with no leading or trailing
            // dot.
            return Regex.IsMatch(input, @"^[a-zA-Z0-9]+(\.[a-zA-Z0-9]+)*$", RegexOptions.Compiled);
        }
        
        internal static bool IsValidInstagram(string input)
        {
            
            // Every character must be a digit; an empty string passes, because All is true for an
            // empty sequence.
            return input.All(c => char.IsDigit(c));
        }

        internal static bool IsValidTwitter(string input)
        {
            // The '^' inside the repeated group only matches at the start, so the group can match
            // once only: an optional '@' and then 1 to 15 letters, digits or underscores must span
            // the whole input.
            return Regex.IsMatch(input, @"(^@?[a-zA-Z0-9_]{1,15})+$", RegexOptions.Compiled);
        }

        internal static bool IsValidGoogleTrackingCode(string input)
        {
            // "UA-" in any case, 4 to 9 digits, '-', then 1 to 4 digits, such as "UA-12345-1".
            return Regex.IsMatch(input, @"^([uU][aA]-\d{4,9}-\d{1,4})$", RegexOptions.Compiled);
        }

        internal static bool IsValidUrl(string url)
        {
            // The Uri constructor throws for a relative or malformed URL, so the input must be
            // absolute.
            var uri = new Uri(url);
            // FTP addresses are accepted without any network check.
            if (uri.Scheme == Uri.UriSchemeFtp) return true;

            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                var webRequest = System.Net.WebRequest.Create(uri) as System.Net.HttpWebRequest;
                if (webRequest != null)
                {
                    // A HEAD request that can block the calling thread for up to 5000 ms.
                    webRequest.Timeout = 5000;
                    webRequest.Method = "HEAD";
                    try
                    {
                        var response = webRequest.GetResponse() as System.Net.HttpWebResponse;
                        var status = (int)response.StatusCode;
                        response.Close();
                        // Status 100 to 399 counts as valid; any other status returned here gives
                        // false, and 500 to 510 is also logged.
                        if (status >= 100 && status < 400)
                        {
                            return true;
                        }
                        else if (status >= 500 && status <= 510)
                        {
                            Log.Debug("The remote server has thrown an internal error. Url is not valid: {0}", url);
                            return false;
                        }
                        return false;
                    }
                    catch (System.Net.WebException webex)
                    {
                        // HttpWebRequest reports 4xx and 5xx replies as a WebException with
                        // ProtocolError, so those end up here and give false.
                        switch (webex.Status)
                        {
                            case System.Net.WebExceptionStatus.ProtocolError:
                                Log.Debug("The provided URL ({0}) resolved in page not found", url);
                                break;
                            case System.Net.WebExceptionStatus.Timeout:
                                Log.Debug("The provided URL ({0}) had a timeout", url);
                                break;
                            default:
                                Log.Debug("Unhandled status [{0}] returned for url: ({1})", webex.Status, url, webex);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Info("Test failed: {0}({1}).", url, ex.Message);
                    }
                }
                return false;
            }
            return false;
        }
        internal static bool IsValidDrawingNo(string input)
        {
            var tmp = input;
            if(!string.IsNullOrEmpty(tmp))
            {
                tmp = tmp.ToLowerInvariant();
            }
            // Four digits followed by two letters in any case, such as "1234ab".
            return Regex.IsMatch(tmp, "^[0-9]{4}[a-zA-Z]{2}$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        }
        internal static bool IsValidInvitation(string input)
        {
            // "00", then two digits and two letters, such as "0012AB".
            return Regex.IsMatch(input, @"^00[0-9]{2}[a-zA-Z]{2}$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        }
    }
}
