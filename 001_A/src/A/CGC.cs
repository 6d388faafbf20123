/*
 * Turns an exception into a message string. The default is the exception's own ToString text. For
 * a WebException that carries an HTTP response, the status code picks a fixed message instead, and
 * the WebException status can then replace that message.
 */
namespace A
{
    using System;
    using System.Net;
    using Pelvedor;

    internal static class CGC
    {
        public static string A(this Exception exception)
        {
            string empty = exception.ToString();
            // Non-web exceptions skip both switches and come back as their ToString text
            // unchanged.
            if (exception is WebException)
            {
                var exc = exception as WebException;

                if (exc.Response is HttpWebResponse)
                {
                    var resp = exc.Response as HttpWebResponse;

                    // Listed codes get their own message. Any other code falls to the
                    // class-of-code switch, e.g. 418 / 100 = 4 and 503 / 100 = 5.
                    switch ((int)resp.StatusCode)
                    {
                        case 404:
                            empty = TDD.A(446656);
                            break;

                        case 400:
                            empty = TDD.A(446695);
                            break;

                        case 403:
                            empty = TDD.A(446730);
                            break;

                        case 405:
                            // The 405 message is a format string filled with the response's HTTP
                            // method in upper case, or with a fallback text when the method is
                            // null or empty.
                            empty = string.Format(
                                TDD.A(446761),
                                (Pelvedor.BasicExtensions.OrWhenNullOrEmpty(resp.Method, TDD.A(71567)))
                                    .ToUpperInvariant());
                            break;

                        case 406:
                            empty = TDD.A(446822);
                            break;

                        case 401:
                            empty = TDD.A(446859);
                            break;

                        default:
                            switch ((int)resp.StatusCode / 100)
                            {
                                case 1:
                                case 3:
                                case 4:
                                    empty = TDD.A(446896);
                                    break;

                                case 5:
                                    empty = TDD.A(446941);
                                    break;

                                case 6:
                                    empty = TDD.A(446978);
                                    break;

                                default:
                                    // Codes outside the listed hundreds, such as 200 (class 2),
                                    // append the server's status description to a fixed prefix.
                                    empty = TDD.A(447015) + resp.StatusDescription;
                                    break;
                            }

                            break;
                    }

                }

                // This runs after the response mapping, so transport statuses like a timeout or a
                // name resolution failure overwrite any HTTP-derived message.
                switch (exc.Status)
                {
                    case WebExceptionStatus.ConnectFailure:
                        empty = TDD.A(447028);
                        break;

                    case WebExceptionStatus.ConnectionClosed:
                        empty = TDD.A(447063);
                        break;

                    case WebExceptionStatus.NameResolutionFailure:
                        empty = TDD.A(447118);
                        break;

                    case WebExceptionStatus.ProtocolError:
                        // A protocol error keeps the message chosen above unless that message is
                        // null or empty.
                        if (!string.IsNullOrEmpty(empty))
                        {
                            break;
                        }

                        empty = TDD.A(447147);
                        break;

                    case WebExceptionStatus.Timeout:
                        empty = TDD.A(447176);
                        break;
                }

            }

            return empty;
        }
    }
}
