/*
 * Turns any exception into a short error code string. A non-web exception gives back its full
 * ToString text. For a WebException with an HTTP response, the status code is mapped first, and
 * the transport status can then override that mapping.
 */
using System;
using System.Net;

namespace A
{
	internal static partial class ExceptionExtensions
	{
		public static string ToErrorCode(this Exception exception)
		{
			// Fallback result for any non-WebException and for any case that nothing below
			// matches.
			string result = exception.ToString();

			WebException e = exception as WebException;
			if (e != null)
			{
				HttpWebResponse response = e.Response as HttpWebResponse;
				if (response != null)
				{
					int statusCode;
					switch ((int) response.StatusCode)
					{
					case 404:
						result = "E_NOTFOUND";
						break;
					case 400:
						result = "E_BADREQUEST";
						break;
					case 403:
						result = "E_FORBIDDEN";
						break;
					case 405:
						result = string.Format("E_METHODUNALLOWED {0}", Pelvedor.BasicExtensions.OrWhenNullOrEmpty(response.Method, string.Empty).ToUpperInvariant());
						break;
					case 406:
						result = "E_NOTACCEPTABLE";
						break;
					case 401:
						result = "E_UNAUTHORIZED";
						break;
					default:
						// Integer division buckets the remaining codes by hundreds, e.g. 503 / 100
						// = 5 gives "E_SERVICE_CLOSED" and 302 gives 3.
						statusCode = (int) response.StatusCode / 100;
						switch (statusCode)
						{
						case 1:
						case 3:
						case 4:
							result = "E_SERVER_BROKEN_ERRCODE";
							break;
						case 5:
							result = "E_SERVICE_CLOSED";
							break;
						case 6:
							result = "E_HOST_UNREACHABLE";
							break;
						default:
							// Reached for buckets such as 2 (e.g. 200), and the response's status
							// description is appended.
							result = "E_UNKNOWN_ERR" + response.StatusDescription;
							break;
						}
						break;
					}
				}

				// Runs after the status-code mapping, so the listed statuses replace it, e.g.
				// Timeout yields "E_OVER" even when a response exists.
				switch (e.Status)
				{
				case WebExceptionStatus.ConnectFailure:
					result = "E_HTTPERR";
					break;
				case WebExceptionStatus.ConnectionClosed:
					result = "E_INTERNET_CONNECTION";
					break;
				case WebExceptionStatus.NameResolutionFailure:
					result = "E_CONNECTION_CLOSED";
					break;
				case WebExceptionStatus.ProtocolError:
					result = string.IsNullOrEmpty(result) ? "E_REQUEST_CANCELED" : result;
					break;
				case WebExceptionStatus.Timeout: // Specific to Timeout
					result = "E_OVER";
					break;
				}
			}

			return result;
		}
	}
}
