using System.Collections.Generic;
using System.Collections.Specialized;

namespace System.Net.Http
{
	/// <summary>
	/// The app's way to make an HttpClient for one download: Create with a timeout (none given: HttpClient's
	/// default), WithHeaders to send a request's headers along.
	/// </summary>
	internal static class HttpClientExtensions
	{
		internal static HttpClient Create(TimeSpan timeout = default(TimeSpan))
		{
			var client = new HttpClient();
			if (timeout > TimeSpan.Zero)
				client.Timeout = timeout;
			return client;
		}

		/// <summary>
		/// Adds the headers to every request of the client. With validate a header that HttpClient does not
		/// accept as a request header throws; without, it is sent as given.
		/// </summary>
		internal static HttpClient WithHeaders(this HttpClient client, NameValueCollection headers, bool validate = false)
		{
			if (headers != null)
				foreach (string name in headers.AllKeys)
					AddHeader(client, name, headers[name], validate);
			return client;
		}

		internal static HttpClient WithHeaders(this HttpClient client, IDictionary<string, string> headers, bool validate = false)
		{
			if (headers != null)
				foreach (var header in headers)
					AddHeader(client, header.Key, header.Value, validate);
			return client;
		}

		private static void AddHeader(HttpClient client, string name, string value, bool validate)
		{
			if (string.IsNullOrEmpty(name))
				return;
			if (validate)
				client.DefaultRequestHeaders.Add(name, value);
			else
				client.DefaultRequestHeaders.TryAddWithoutValidation(name, value);
		}
	}
}
