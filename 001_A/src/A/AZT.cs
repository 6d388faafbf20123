using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace A
{
    /// <summary>
    /// Contains methods for validatint and converting strings to specific data types: date, bool, etc.
    /// </summary>
    internal sealed class AZT
    {
        /// <summary>
        /// My culture info of en-US, as it is used in almost all validation scenarios.
        /// </summary>
        static CultureInfo parseCulture = new CultureInfo(BWU.J(265920), false);
        /// <summary>
        /// Determines whether the specified mail is email.
        /// </summary>
        /// <param name="mail">The mail.</param>
        /// <returns>
        ///   <c>true</c> if the specified mail is email; otherwise, <c>false</c>.
        /// </returns>
        internal static bool U(string mail)
        {
            // The pattern is built again on every call, and a null mail makes Match throw rather
            // than return false.
            Regex regex = new Regex(BWU.J(265025));
            var match = regex.Match(mail);
            return match.Success;
        }
        /// <summary>
        /// Parses the given <paramref name="paramValue"/> to a string array, split on the separator strings.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="values">The valid values.</param>
        /// <returns>true if the paramValue could be parsed. False otherwise (also if the paramValue is null).</returns>
        internal static bool U(string paramValue, out string[] values)
        {
            // Null input is treated as empty, so it yields no words and the method returns false.
            // Empty pieces between adjacent separators are dropped before validation.
            string[] words = (paramValue ?? String.Empty).Split(new string[] { BWU.J(133813), BWU.J(140838), BWU.J(96346), BWU.J(120495), BWU.J(140841), BWU.J(145077), BWU.J(136304), BWU.J(87698) }, StringSplitOptions.RemoveEmptyEntries);
            values = words.Where(word => AZT.U(word)).ToArray();
            return values.Length > 0;
        }
        /// <summary>
        /// Validates the given url string for well-formed.
        /// </summary>
        /// <param name="url">The url to validate.</param>
        /// <param name="result">The normalized url.</param>
        /// <param name="mustExist">if set to <c>true</c> [must exist].</param>
        /// <param name="addProtocol">if set to <c>true</c>, a missing protocol is added.</param>
        /// <returns>
        /// True, if the url string is well-formed. False, otherwise.
        /// </returns>
        internal static bool U(string url, out string result, bool mustExist = false, bool addProtocol = true)
        {
            // Null gives an empty result, while every other failure below gives a null result, so
            // callers must not rely on one of the two.
            if (url == null)
            {
                result = String.Empty;
                return false;
            }
            try
            {
                // Trim the url from spaces and newlines
                url = url.Trim().Replace(BWU.J(140838), BWU.J(265072));
                // Relative strings pass this check too; the protocol step below is what turns them
                // into absolute urls.
                if (Uri.IsWellFormedUriString(url != null ? url : string.Empty, UriKind.RelativeOrAbsolute))
                {
                    // Make sure the url has a protocol. If not, then insert it.
                    if (addProtocol)
                    {
                        // D returns null for input shorter than two characters or one it cannot
                        // turn into a Uri, which makes the check below fail.
                        url = D(url);
                    }

                    // After the protocol correction, the url should be absolute.
                    if (!String.IsNullOrEmpty(url))
                    {
                        // The Uri constructor throws for a string that is still relative, for
                        // example when addProtocol is false; the catch below turns that into
                        // false.
                        result = (new Uri(url)).ToString().Replace(BWU.J(140838), BWU.J(265072));
                        return true;
                    }
                }

                result = null;
                return false;
            }
            catch (Exception e)
            {
                // The exception is only logged and the url counts as invalid; it never propagates
                // to the caller.
                PET logged = PET.GJ(e.Message);
                result = null;
                return false;
            }
        }
        /// <summary>
        /// Normalizes the facebook user name.
        /// <para>removes leading @</para>
        /// <para>if url is passed it removes the url part</para>
        /// </summary>
        /// <param name="facebookUsername">The raw facebook username.</param>
        /// <returns></returns>
        internal static string apj(string facebookUsername)
        {
            // Null, empty and whitespace-only input comes back unchanged, so the result can still
            // be null.
            if (String.IsNullOrWhiteSpace(facebookUsername))
                return facebookUsername;

            // Trim removes '@' from both ends, not only the leading one.
            string username = facebookUsername.Trim('@');

            if (username.Contains(BWU.J(174794)))
            {
                string pattern = BWU.J(174817);
                // When the input contains the marker but does not match the pattern, the trimmed
                // text is returned as it stands.
                if (System.Text.RegularExpressions.Regex.IsMatch(username, pattern))
                {
                    username = System.Text.RegularExpressions.Regex.Match(username, pattern).Groups[BWU.J(86083)].Value;
                }
            }

            return username;
        }
        /// <summary>
        /// Normalizes the twitter user name.
        /// <para>removes leading @</para>
        /// <para>if url is passed it removes the url part</para>
        /// </summary>
        /// <param name="twitterUsername">The raw twitter username.</param>
        /// <returns></returns>
        internal static string C(string twitterUsername)
        {
            // Null, empty and whitespace-only input is returned unchanged.
            if (string.IsNullOrWhiteSpace(twitterUsername))
            {
                return twitterUsername;
            }

            // Only a matching input is cut down; anything else is returned exactly as given,
            // without any trimming.
            var match = System.Text.RegularExpressions.Regex.Match(twitterUsername, BWU.J(265079));
            if (match.Success)
            {
                // Keeps the text after the last '/'. With no '/', LastIndexOf gives -1 and
                // Substring(0) keeps the whole string.
                var index = twitterUsername.LastIndexOf('/');
                twitterUsername = twitterUsername.Substring(index + 1);

                index = twitterUsername.IndexOf('?');
                // A '?' at position 0 is left in place because the test is index > 0, not index >=
                // 0.
                if (index > 0)
                {
                    twitterUsername = twitterUsername.Substring(0, index);
                }

                // Keeps only what follows the last '-', so "name-123" becomes "123".
                index = twitterUsername.LastIndexOf('-');
                if (index > 0)
                {
                    twitterUsername = twitterUsername.Substring(index + 1);
                }
            }

            return twitterUsername;
        }
        /// <summary>
        /// Add protocol information to the given url when it's missing.
        /// </summary>
        /// <param name="url">The url to fix.</param>
        internal static string D(string url)
        {
            if (url == null)
            {
                return null;
            }

            url = url.Trim();
            // A single character, or an empty string after trimming, is rejected outright.
            if (url.Length < 2)
            {
                return null;
            }

            // The protocol marker counts only if it comes after at least one character and before
            // the first '.', '/' or '?'.
            int protocolIndex = url.IndexOf(BWU.J(92539), StringComparison.InvariantCultureIgnoreCase);
            int separatorIndex = url.IndexOfAny(new char[] { '.', '/', '?' });

            // A url with no '.', '/' or '?' gets separatorIndex -1 and is always prefixed, even if
            // it already holds the marker.
            if (protocolIndex < 1 || protocolIndex > separatorIndex || separatorIndex < 1)
            {
                url = BWU.J(92546) + url;
            }

            Uri result = null;
            if (Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out result))
            {
                // AbsoluteUri throws for a relative Uri; the caller's try/catch is what handles
                // that case.
                return result.AbsoluteUri;
            }

            return null;
        }
        /// <summary>
        /// Parses the int.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        internal static int U(string paramValue, int defaultValue)
        {
            int result;
            // Non-numeric, empty and null input all fall back to defaultValue, so a caller cannot
            // tell them apart from a real value.
            if (U(paramValue, out result))
            {
                return result;
            }

            return defaultValue;
        }
        /// <summary>
        /// Parses the int.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="result">The result.</param>
        /// <returns>tue if the paramValue was valid</returns>
        internal static bool U(string paramValue, out int result)
        {
            // result is always 0 whenever false is returned.
            result = 0;
            if (!string.IsNullOrEmpty(paramValue))
            {
                try
                {
                    if (!int.TryParse(paramValue, out result))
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
        /// Parses the bool.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="result">The result.</param>
        /// <returns></returns>
        internal static bool U(string paramValue, out bool result)
        {
            // Null is treated as empty, so TryParse fails and the DCT.N fallback is tried instead.
            if (!bool.TryParse(paramValue ?? string.Empty, out result))
            {
                try
                {
                    // The fallback is asked with false as its default, so unknown text can come
                    // back as false while still reporting success.
                    result = global::MitaDex.Global.StringToBool(paramValue ?? String.Empty, false);
                    return true;
                }
                catch
                {
                    result = false;
                }
            }

            // The method always returns true; a failed parse only shows up as result being false.
            return true;
        }
        /// <summary>
        /// Parses the bool.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        internal static bool C(string paramValue, bool defaultValue)
        {
            return global::MitaDex.Global.StringToBool(paramValue, defaultValue);
        }
        /// <summary>
        /// Parses the double.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        internal static double D(string paramValue, double defaultValue = 0.0d)
        {
            double result;
            if (U(paramValue, out result))
            {
                return result;
            }
            return defaultValue;
        }
        /// <summary>
        /// Parses the double.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="result">The result.</param>
        /// <returns>true if the paramValue was valid</returns>
        internal static bool U(object paramValue, out double result)
        {
            // Boxed double, float and int are taken directly, with no trip through text and
            // culture.
            if (paramValue is double)
            {
                result = (double)paramValue;
                return true;
            }

            if (paramValue is float)
            {
                result = (float)paramValue;
                return true;
            }

            if (paramValue is int)
            {
                result = (int)paramValue;
                return true;
            }

            if (paramValue == null)
            {
                result = 0.0d;
                return false;
            }

            // Any other object is converted to text by DCT.anb and parsed as a string.
            return U(global::MitaDex.Global.DBString(paramValue), out result);
        }
        /// <summary>
        /// Parses the double.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="result">The result.</param>
        /// <returns>true if the paramValue was valid</returns>
        internal static bool U(string paramValue, out double result)
        {
            if (String.IsNullOrEmpty(paramValue))
            {
                result = 0.0d;
                return false;
            }

            try
            {
                // The value is parsed with the en-US culture after the separator swap, so both
                // "1,5" and "1.5" are meant to read as one and a half.
                result = Convert.ToDouble(paramValue.Replace(BWU.J(87698), BWU.J(133813)), parseCulture);
                return true;
            }
            catch
            {
                result = 0.0d;
                return false;
            }
        }
        /// <summary>
        /// Parses the DateTime.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="format">The format (en-us culture).</param>
        /// <param name="datetime">The param value DateTime</param>
        /// <returns>true if can be parsed</returns>
        internal static bool U(string paramValue, string format, out DateTime datetime)
        {
            // Parsing is exact and uses en-US, and a missing time zone is taken as local time.
            // Null is treated as empty and always fails.
            if (DateTime.TryParseExact(paramValue != null ? paramValue : String.Empty, format, parseCulture, DateTimeStyles.AssumeLocal, out datetime))
            {
                return true;
            }

            datetime = DateTime.MinValue;
            return false;
        }
        /// <summary>
        /// Parses the DateTime.
        /// </summary>
        /// <param name="paramValue">The param value.</param>
        /// <param name="datetime">The param value DateTime</param>
        /// <returns>true if can be parsed</returns>
        internal static bool U(string paramValue, out DateTime datetime)
        {
            // Unlike the overload above, this uses the current thread culture, so the same text
            // can parse differently per device.
            if (DateTime.TryParse(paramValue, out datetime))
            {
                return true;
            }

            datetime = DateTime.MinValue;
            return false;
        }
        /// <summary>
        /// Parses the digits and plus signs of a phone number.
        /// </summary>
        /// <param name="phoneNumber">The phone number.</param>
        /// <param name="digits">The digits and plus signs.</param>
        /// <returns>true if the result has between 3 and 20 characters</returns>
        internal static bool C(string phoneNumber, out string digits)
        {
            // Null or empty input is handed back unchanged in digits while the method returns
            // false.
            digits = phoneNumber;

            if (String.IsNullOrEmpty(phoneNumber))
            {
                return false;
            }

            digits = String.Empty;
            foreach (var character in phoneNumber)
            {
                // Char.IsNumber also accepts non-ASCII digits and other numeric characters, and
                // every '+' is kept wherever it appears.
                if (Char.IsNumber(character) || character == '+')
                {
                    digits = digits + character;
                }
            }

            // Worked example: "+41 (0)44 123 45 67" gives "+410441234567", 13 characters, which is
            // within the 3 to 20 range.
            if (digits.Length < 3 || digits.Length > 20)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Parses the only digits.
        /// </summary>
        /// <param name="phoneNumber">The phone number.</param>
        /// <param name="digits">The digits.</param>
        /// <returns></returns>
        internal static bool D(string phoneNumber, out string digits)
        {
            // Unlike C, failure always leaves digits empty, never holding the raw input.
            digits = string.Empty;
            if (String.IsNullOrEmpty(phoneNumber))
            {
                return false;
            }

            foreach (var character in phoneNumber)
            {
                if (Char.IsNumber(character))
                {
                    digits = digits + character;
                }
            }

            return !String.IsNullOrEmpty(digits);
        }
        /// <summary>Determines whether each letter in the specified email address string is a number</summary>
        /// <param name="emailaddress">The email address.</param>
        /// <returns>
        ///   <c>true</c> if each letter in the specified email address is a number; otherwise, <c>false</c>.
        /// </returns>
        internal static bool apk(string emailaddress)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(emailaddress, BWU.J(265120), System.Text.RegularExpressions.RegexOptions.Compiled);
        }
        /// <summary>Determine whether the given string ends with an email domain</summary>
        /// <param name="stringToValidate">The string to check</param>
        /// <returns>
        ///   <c>true</c> if the string ends with an email domain; otherwise, <c>false</c>.
        /// </returns>
        internal static bool apl(string stringToValidate)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(stringToValidate, BWU.J(265209), System.Text.RegularExpressions.RegexOptions.Compiled);
        }
        /// <summary>
        /// Determines whether the specified letter is number.
        /// </summary>
        /// <param name="letter">The letter.</param>
        /// <returns>
        ///   <c>true</c> if the specified letter is number; otherwise, <c>false</c>.
        /// </returns>
        internal static bool W(string letter)
        {
            // An empty string counts as digits because All is true for an empty sequence; null
            // throws.
            return letter.All(Char.IsDigit);
        }
        /// <summary>
        /// Determines whether [is swiss phonenumber] [the specified number].
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns>
        ///   <c>true</c> if [is swiss phonenumber] [the specified number]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool Z(string number)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(number, BWU.J(265272), System.Text.RegularExpressions.RegexOptions.Compiled);
        }
        /// <summary>
        /// Determines whether [is swiss mobile phonenumber] [the specified number].
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns>
        ///   <c>true</c> if [is swiss mobile phonenumber] [the specified number]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool H(string number)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(number, BWU.J(265323), System.Text.RegularExpressions.RegexOptions.Compiled);
        }
        /// <summary>Determines whether or not the specified resource exists.</summary>
        /// <param name="resource">The URI of the resource.</param>
        /// <returns>True if the resource exists, false otherwise.</returns>
        internal static bool N(string resource)
        {
            // The Uri constructor throws for relative or malformed input, and this call sits
            // outside the try block.
            Uri uri = new Uri(resource);
            // An FTP url is reported as existing without any network check.
            if (uri.Scheme == Uri.UriSchemeFtp)
            {
                return true;
            }
            else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                var request = System.Net.WebRequest.Create(uri) as System.Net.HttpWebRequest;

                // set the timeout and the request method
                request.Timeout = 5000;
                request.Method = BWU.J(108711);

                try
                {
                    // note: will through a web exception for 404 error
                    System.Net.HttpWebResponse response = request.GetResponse() as System.Net.HttpWebResponse;
                    // A 1xx, 2xx or 3xx status counts as existing. 5xx is logged, and any other
                    // status means the resource does not exist.
                    int statusCode = (int)response.StatusCode;
                    response.Close();
                    if ((statusCode >= 100) && (statusCode < 400))
                    {
                        return true;
                    }
                    else if (statusCode >= 500 && statusCode <= 510)
                    {
                        PET logged = PET.GJ(BWU.J(265380), resource);
                        return false;
                    }

                    return false;
                }
                catch (System.Net.WebException ex)
                {
                    // Every WebException, including 404, ends in false; the status only decides
                    // which message is logged.
                    switch (ex.Status)
                    {
                        case System.Net.WebExceptionStatus.ConnectFailure:
                            PET connectLog = PET.GJ(BWU.J(265520), resource);
                            break;
                        case System.Net.WebExceptionStatus.RequestCanceled:
                            PET canceledLog = PET.GJ(BWU.J(265619), resource);
                            break;
                        default:
                            PET errorLog = PET.GJ(BWU.J(265692), ex.Status, resource, ex);
                            break;
                    }

                    return false;
                }
                catch (System.Exception ex)
                {
                    // Any other failure is logged and counted as the resource not existing.
                    PET logged = PET.TJ(BWU.J(265785), resource, ex.Message);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>Determines whether the specified string is a valid url.</summary>
        /// <param name="stringToValidate">The string to check.</param>
        /// <returns>
        ///   <c>true</c> if the specified string is url; otherwise, <c>false</c>.
        /// </returns>
        internal static bool Q(string stringToValidate)
        {
            var value = stringToValidate;
            if (!String.IsNullOrEmpty(value))
            {
                // Lowercasing is redundant with IgnoreCase. Null is passed on as is, and IsMatch
                // throws on it.
                value = value.ToLowerInvariant();
            }

            return System.Text.RegularExpressions.Regex.IsMatch(value, BWU.J(265830), (RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant));
        }
        /// <summary>
        /// Determines whether the specified string value is valid short url.
        /// </summary>
        /// <param name="value">The string value.</param>
        /// <returns>
        ///   <c>true</c> if the specified string value is valid short url; otherwise, <c>false</c>.
        /// </returns>
        internal static bool X(string value)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(value, BWU.J(265873), (RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant));
        }
    }
}
