/*
 * Turns an exception into a short message. The starting text is the full ToString output. For a
 * WebException with an HTTP response, that text is replaced by a phrase derived from the status
 * code. The exception's transport status is applied afterwards and can overwrite that phrase.
 */
using System;
using System.Net;
using System.Net.Cache;

namespace Pelvedor
{
	/// <summary>
	/// Class ExceptionExtensions.
	/// </summary>
	internal static class ExceptionExtensions
	{
		/// <summary>
		/// Extension methodpass to ToString() methodbassing ut additional support for handing exceptions in a human readable manner.
		/// </summary>
		/// <param name="exception">The exception to print.</param>
		/// <returns>String readable by people.</returns>
		public static string ToStringHrn(this Exception exception)
		{
			var result = exception.ToString();

			var webException = exception as WebException;
			if (webException != null)
			{
				var httpWebResponse = webException.Response as HttpWebResponse;
				if (httpWebResponse != null)
				{
					// A few codes have their own text. Others are grouped by the hundreds digit:
					// 503 / 100 = 5 gives "http: server error", and 418 / 100 = 4 gives "http:
					// client 4XX error".
					switch (httpWebResponse.StatusCode)
					{
						case HttpStatusCode.NotFound:
							result = "http: 404 not found";
							break;

						case HttpStatusCode.BadRequest:
							result = "http: bad request";
							break;

						case HttpStatusCode.Forbidden:
							result = "http: forbidden";
							break;

						case HttpStatusCode.MethodNotAllowed:
							// A null or empty method is shown as NONE, giving "http: method 'NONE'
							// not allowed".
							result = "http: method '" + ((httpWebResponse.Method ?? "none").OrWhenNullOrEmpty("none").ToUpperInvariant() + "' not allowed");
							break;

						case HttpStatusCode.NotAcceptable:
							result = "http: not accepted";
							break;

						case HttpStatusCode.Unauthorized:
							result = "http: unauthorized";
							break;

						default:
							var response = (int)httpWebResponse.StatusCode / 100;
							switch (response)
							{
								case 1:
								case 3:
								case 4:
									result = "http: client 4XX error";
									break;

								case 5:
									result = "http: server error";
									break;

								case 6:
									result = "http: system error";
									break;

								default:
									result = "http: " + httpWebResponse.StatusDescription;
									break;
							}
							break;
					}
				}

				// This runs after the HTTP mapping, so connect failure, closed connection, name
				// resolution failure and timeout replace any HTTP text. ProtocolError keeps the
				// existing text and only fills in "protocol error" when it is empty.
				switch (webException.Status)
				{
					case WebExceptionStatus.ConnectFailure:
						result = "unable to connect";
						break;

					case WebExceptionStatus.ConnectionClosed:
						result = "connection closed by remote";
						break;

					case WebExceptionStatus.NameResolutionFailure:
						result = "host not found";
						break;

					case WebExceptionStatus.ProtocolError:
						if (string.IsNullOrEmpty(result))
						{
							result = "protocol error";
						}
						break;

					case WebExceptionStatus.Timeout:
						result = "timed out";
						break;
				}
			}
			return result;
		}
	}
}
