using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Web;

using DataProviderMethod = Pelvedor.Environment.DataProviderMethod;

namespace Pelvedor
{
	/// <summary>
	/// Connection for REST API communication.
	/// </summary>
	sealed class HttpConnection
	{
		/// <summary>
		/// The connection this one belongs to.
		/// </summary>
		HttpConnection _parent;

		/// <summary>
		/// Handler that receives the response.
		/// </summary>
		Action<string> _responseHandler;

		/// <summary>
		/// The request headers.
		/// </summary>
		public readonly Dictionary<string, string> Headers;

		/// <summary>
		/// The query string parameters.
		/// </summary>
		public readonly Dictionary<string, string> Parameters;

		NetworkCredential _credentials;
		DataProviderMethod _httpMethod;
		string _url;
		string _body;
		int _retriesOnFailure;

		/// <summary>
		/// Initializes a new instance of the <see cref="HttpConnection"/> class.
		/// </summary>
		public HttpConnection()
		{
			// Header names compare case-insensitively, so "Accept" and "accept" count as the same
			// key in AddHeader and SetHeader.
			Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			// Parameter names are also case-insensitive, so duplicates differing only in case are
			// rejected by AddParameter.
			Parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HttpConnection"/> class.
		/// </summary>
		/// <param name="url">The url.</param>
		public HttpConnection(string url) : this()
		{
			// The url is checked for null or empty but not for format; Validate does that.
			Guard.NotNullOrEmpty(Strings.Get(30010), url);
			Url = url;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HttpConnection"/> class.
		/// </summary>
		/// <param name="url">The url.</param>
		/// <param name="httpMethod">The HTTP method.</param>
		public HttpConnection(string url, DataProviderMethod httpMethod) : this(url)
		{
			HttpMethod = httpMethod;
		}

		/// <summary>
		/// Gets the connection this one belongs to.
		/// </summary>
		internal HttpConnection Parent
		{
			get
			{
				return _parent;
			}
		}

		/// <summary>
		/// Gets or sets the credentials.
		/// </summary>
		public NetworkCredential Credentials
		{
			get
			{
				return _credentials;
			}
			set
			{
				_credentials = value;
			}
		}

		/// <summary>
		/// Gets or sets the HTTP method.
		/// </summary>
		public DataProviderMethod HttpMethod
		{
			get
			{
				return _httpMethod;
			}
			set
			{
				_httpMethod = value;
			}
		}

		/// <summary>
		/// Gets the url as <see cref="System.Uri"/>.
		/// </summary>
		public Uri RequestUri
		{
			get
			{
				// Builds a new Uri on each read and throws if Url is null or not absolute.
				return new Uri(Url);
			}
		}

		/// <summary>
		/// Gets the url.
		/// </summary>
		/// <value>The url.</value>
		public string Url
		{
			get
			{
				return _url;
			}
			set
			{
				_url = value;
			}
		}

		/// <summary>
		/// Gets or sets the request body.
		/// </summary>
		public string Body
		{
			get
			{
				return _body;
			}
			set
			{
				_body = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of retries on failure.
		/// </summary>
		public int RetriesOnFailure
		{
			get
			{
				return _retriesOnFailure;
			}
			set
			{
				_retriesOnFailure = value;
			}
		}

		/// <summary>
		/// Occurs when the progress changes.
		/// </summary>
		internal event EventHandler<ProgressEventArgs> ProgressChanged;

		/// <summary>
		/// Adds a query string parameter.
		/// </summary>
		internal HttpConnection AddParameter(string key, string value)
		{
			Guard.NotNullOrEmpty(Strings.Get(50315), key);
			// Adding an existing key throws instead of overwriting; use SetHeader for headers that
			// may already be present.
			if (Parameters.ContainsKey(key))
			{
				throw new ArgumentException(Strings.Get(120094), key);
			}
			Parameters[key] = value;
			return this;
		}

		/// <summary>
		/// Adds a header.
		/// </summary>
		internal HttpConnection AddHeader(string key, string value)
		{
			Guard.NotNullOrEmpty(Strings.Get(50315), key);
			if (Headers.ContainsKey(key))
			{
				throw new ArgumentException(Strings.Get(120221), key);
			}
			Headers[key] = value;
			return this;
		}

		/// <summary>
		/// Adds the headers.
		/// </summary>
		internal HttpConnection AddHeaders(IDictionary<string, string> headers)
		{
			Guard.NotNull(Strings.Get(120330), headers);
			foreach (KeyValuePair<string, string> header in headers)
			{
				// One duplicate key aborts the loop part way, leaving the earlier headers already
				// added.
				AddHeader(header);
			}
			return this;
		}

		/// <summary>
		/// Adds a header.
		/// </summary>
		internal HttpConnection AddHeader(KeyValuePair<string, string> header)
		{
			// KeyValuePair is a struct, so this check can never fail; the key is checked in
			// AddHeader.
			Guard.NotNull(Strings.Get(120361), header);
			return AddHeader(header.Key, header.Value);
		}

		/// <summary>
		/// Adds the headers.
		/// </summary>
		internal HttpConnection AddHeaders(WebHeaderCollection headers)
		{
			Guard.NotNull(Strings.Get(120386), headers);
			foreach (string key in headers.AllKeys)
			{
				// A key already present throws, so the connection's headers must not overlap the
				// collection passed in.
				AddHeader(key, headers[key]);
			}
			return this;
		}

		/// <summary>
		/// Sets a header, replacing an existing one.
		/// </summary>
		internal HttpConnection SetHeader(string key, string value)
		{
			Guard.NotNullOrEmpty(Strings.Get(50315), key);
			// The indexer assignment below would replace the value anyway; removing first keeps
			// the replacement explicit.
			if (Headers.ContainsKey(key))
			{
				Headers.Remove(key);
			}
			Headers[key] = value;
			return this;
		}

		/// <summary>
		/// Gets the query string parameters.
		/// </summary>
		internal NameValueCollection GetParameters()
		{
			NameValueCollection parameters = new NameValueCollection();
			foreach (KeyValuePair<string, string> parameter in Parameters)
			{
				parameters.Add(parameter.Key, parameter.Value);
			}
			return parameters;
		}

		/// <summary>
		/// Gets the headers.
		/// </summary>
		internal WebHeaderCollection GetHeaders()
		{
			// WebHeaderCollection.Add may reject restricted or malformed header names, which then
			// throws here.
			WebHeaderCollection headers = new WebHeaderCollection();
			foreach (KeyValuePair<string, string> header in Headers)
			{
				headers.Add(header.Key, header.Value);
			}
			return headers;
		}

		/// <summary>
		/// Validates the url.
		/// </summary>
		internal void Validate()
		{
			Guard.NotNullOrEmpty(Strings.Get(120425), Url);
			// Relative urls pass this check, but RequestUri and ToString need an absolute one.
			if (!Uri.IsWellFormedUriString(Url, UriKind.RelativeOrAbsolute))
			{
				throw new UriFormatException(Strings.Get(120432));
			}
		}

		/// <summary>
		/// Sets the connection this one belongs to.
		/// </summary>
		internal HttpConnection WithParent(HttpConnection parent)
		{
			Guard.NotNull(Strings.Get(120572), parent);
			_parent = parent;
			return this;
		}

		/// <summary>
		/// Sets the HTTP method.
		/// </summary>
		internal HttpConnection WithMethod(DataProviderMethod httpMethod)
		{
			HttpMethod = httpMethod;
			return this;
		}

		/// <summary>
		/// Sets the request body.
		/// </summary>
		internal HttpConnection WithBody(string body)
		{
			Body = body;
			return this;
		}

		/// <summary>
		/// Sets the handler that receives the response.
		/// </summary>
		internal HttpConnection WithResponseHandler(Action<string> responseHandler)
		{
			_responseHandler = responseHandler;
			return this;
		}

		/// <summary>
		/// Reports the progress.
		/// </summary>
		internal void ReportProgress(int progress)
		{
			ReportProgress(progress, string.Empty);
		}

		/// <summary>
		/// Reports the progress with a message.
		/// </summary>
		internal void ReportProgress(int progress, string message)
		{
			// Progress must lie in 0..100 inclusive; values outside throw before any handler runs.
			Guard.AtLeast(Strings.Get(120587), progress, 0);
			Guard.AtMost(Strings.Get(120587), progress, 100);
			ProgressChanged?.Invoke(this, new ProgressEventArgs { Percentage = progress, Message = message });
		}

		/// <summary>
		/// Passes the response to the response handler.
		/// </summary>
		internal void OnResponse(string response)
		{
			// With no handler set, the response is dropped silently.
			_responseHandler?.Invoke(response);
		}

		/// <summary>
		/// Returns the url including the query string parameters.
		/// </summary>
		public override string ToString()
		{
			// Parameters are appended to any query already in Url; a key present in both ends up
			// with both values joined by a comma.
			UriBuilder builder = new UriBuilder(Url);
			NameValueCollection query = HttpUtility.ParseQueryString(builder.Query);
			NameValueCollection parameters = GetParameters();
			if (parameters != null)
			{
				query.Add(parameters);
			}
			// NameValueCollection.ToString on the ParseQueryString result yields URL-encoded
			// key=value pairs.
			builder.Query = query.ToString();
			return builder.Uri.ToString();
		}
	}
}
