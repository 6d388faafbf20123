/*
 * Maps an exception to a user-facing message. Only a WebException gets special text. It is chosen
 * first by the HTTP status code of the response, then by the WebExceptionStatus, which overrides
 * the status-code text for the listed connection failures. Any other exception returns its full
 * ToString().
 */
using System;
using System.Net;

namespace A
{
    internal static class RequestExtensions
    {
        public static string ToFriendlyMessage(this Exception exception)
        {
            string text = exception.ToString();
            WebException webException = exception as WebException;
            if (webException != null)
            {
                HttpWebResponse response = webException.Response as HttpWebResponse;
                if (response != null)
                {
                    // Codes 400, 401, 403, 404, 405 and 406 each have their own message. Every
                    // other code falls through to the class test in the default branch.
                    switch ((int)response.StatusCode)
                    {
                    case 404:
                        text = UXG.I(465347);
                        break;
                    case 400:
                        text = UXG.I(465386);
                        break;
                    case 403:
                        text = UXG.I(465421);
                        break;
                    case 405:
                        // The request method is upper-cased, and a fixed string stands in when the
                        // method is null or empty.
                        text = string.Format(UXG.I(465452), Pelvedor.BasicExtensions.OrWhenNullOrEmpty(response.Method, UXG.I(87982)).ToUpperInvariant());
                        break;
                    case 406:
                        text = UXG.I(465513);
                        break;
                    case 401:
                        text = UXG.I(465550);
                        break;
                    default:
                        // Integer division picks the class: 302 / 100 = 3 and 503 / 100 = 5.
                        // Classes 1, 3 and 4 share one message. Class 2, and anything outside 1 to
                        // 6, gets a prefix plus the server's StatusDescription.
                        switch ((int)response.StatusCode / 100)
                        {
                        case 1:
                        case 3:
                        case 4:
                            text = UXG.I(465587);
                            break;
                        case 5:
                            text = UXG.I(465632);
                            break;
                        case 6:
                            text = UXG.I(465669);
                            break;
                        default:
                            text = UXG.I(465706) + response.StatusDescription;
                            break;
                        }
                        break;
                    }
                }

                // Runs after the status-code switch, so connection failure, closed connection,
                // name resolution failure and timeout replace any text chosen above. Other
                // statuses keep that text.
                switch (webException.Status)
                {
                case WebExceptionStatus.ConnectFailure:
                    text = UXG.I(465719);
                    break;
                case WebExceptionStatus.ConnectionClosed:
                    text = UXG.I(465754);
                    break;
                case WebExceptionStatus.NameResolutionFailure:
                    text = UXG.I(465809);
                    break;
                case WebExceptionStatus.ProtocolError:
                    // ProtocolError keeps the status-code message and fills in a default only when
                    // the text is empty.
                    if (string.IsNullOrEmpty(text))
                    {
                        text = UXG.I(465838);
                    }
                    break;
                case WebExceptionStatus.Timeout:
                    text = UXG.I(465867);
                    break;
                }
            }
            return text;
        }
    }
}
