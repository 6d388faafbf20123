using System.Net;
using System.Net.Http;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The framework's HttpRequestExceptionExtensions (Pelvedor/Cache.cs) under the name that A/BQL.cs (a repeat of
	/// that file, left out) gives it: Q is AsWebException, amj GetStatusCode.
	/// </summary>
	internal static class VTL
	{
		public static WebException Q(this HttpRequestException exception)
		{
			return HttpRequestExceptionExtensions.AsWebException(exception);
		}

		public static int amj(this HttpRequestException exception)
		{
			return HttpRequestExceptionExtensions.GetStatusCode(exception);
		}
	}
}
