using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Web;
using __APP__.Utils;

namespace __APP__
{
    /// <summary>
    /// A simple structure for http request
    /// </summary>
    internal sealed class WebRequest
    {
		#region Members
        private WebRequest _continueOnFailed;
		private Action<string> _onParsingFailed;
		public readonly Dictionary<string, string> Headers;
		public readonly Dictionary<string, string> Parameters;
		private NetworkCredential _credentials;
        private Http.DataProviderMethod _method;
        private string _url;
		private string _body;
		private int _retries;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="__APP__.WebRequest"/> class.
		/// </summary>
		public WebRequest()
		{
            // Header and parameter names compare ignoring case, so names that differ only in case
            // count as duplicates.
            Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="__APP__.WebRequest"/> class.
		/// Simple overload to create a request with url.
		/// </summary>
		/// <param name="url">Url.</param>
		public WebRequest(string url) : this()
		{
			Preconditions.DLAssertNotNullOrEmpty("url", url);
			Url = url;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="__APP__.WebRequest"/> class.
		/// Simple overload to create a request with url an method.
		/// </summary>
		/// <param name="url">Url.</param>
		/// <param name="createMethod">Method.</param>
		public WebRequest(string url, Http.DataProviderMethod createMethod) : this(url)
		{
			HttpMethod = createMethod;
		}
		#endregion
		#region Public accessors
        /// <summary>
        /// Gets the continue with on failed.
        /// </summary>
        /// <value>The continue with on failed.</value>
        internal WebRequest ContinueWithOnFailed
        {
			get { return _continueOnFailed; }
        }

        /// <summary>
        /// Gets or sets the credentials.
        /// </summary>
        /// <value>The credentials.</value>
        public NetworkCredential Credentials
        {
            get { return _credentials; }
            set { _credentials = value; }
        }

        /// <summary>
        /// Gets or sets the HTTP method.
        /// </summary>
        /// <value>The HTTP method.</value>
        public Http.DataProviderMethod HttpMethod
        {
            get { return _method; }
            set { _method = value; }
        }

        /// <summary>
        /// Gets the URI.
        /// </summary>
        /// <value>The URI.</value>
		public System.Uri Uri
		{
			// A new Uri is built on each call, so it throws if Url is null or not absolute.
			get { return new System.Uri(Url); }
		}

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
		public string Url
		{
			get{ return _url; }
			set{ _url = value; }
		}

        /// <summary>
        /// Gets or sets the body of the query.
        /// </summary>
        /// <value>The body.</value>
		public string Body {
			get { return _body; }
			set { _body = value; }
		}

        /// <summary>
        /// Gets or sets the retries on failure.
        /// </summary>
        /// <value>The retries on failure.</value>
		public int RetriesOnFailure {
			get { return _retries; }
			set { _retries = value; }
		}

        internal event EventHandler<RequestRetryEventArgs> OnWebException;
		#endregion
		#region Methods
        /// <summary>
        /// Sets a parameter.
        /// </summary>
        /// <returns>This request object</returns>
        /// <param name="name">Name.</param>
        /// <param name="value">Value.</param>
        internal WebRequest SetParameter (string name, string value)
        {
            Preconditions.DLAssertNotNullOrEmpty("name", name);
			// Adding a name that already exists throws instead of overwriting; use UpdateParameter
			// to replace.
			if (Parameters.ContainsKey(name))
				throw new ArgumentException("name", name);
			Parameters[name] = value;
            return this;
        }
		/// <summary>
		/// Sets an header.
		/// </summary>
		/// <returns>The header.</returns>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		internal WebRequest SetHeader (string name, string value)
        {
            Preconditions.DLAssertNotNullOrEmpty("name", name);
            if (Headers.ContainsKey(name))
                throw new ArgumentException("name", name);
            Headers[name] = value;
            return this;
        }

		/// <summary>
		/// Sets the parameters from a dictionary of values.
		/// </summary>
		/// <returns>This request object</returns>
		/// <param name="parameters">Parameters.</param>
		internal WebRequest SetParameters(IDictionary<string, string> parameters)
		{
			Preconditions.DLAssertNotNull("parameters", parameters);
			// The entries are added as parameters, so a duplicate name throws.
			foreach (var kv in parameters)
				SetParameter(kv.Key, kv.Value);
			return this;
		}

		/// <summary>
		/// Sets the header.
		/// </summary>
		/// <returns>The header.</returns>
		/// <param name="header">Header.</param>
		internal WebRequest SetHeader (KeyValuePair<string, string> header)
		{
			Preconditions.DLAssertNotNull("header", header);
			return SetHeader (header.Key, header.Value);
		}

		/// <summary>
		/// Sets the headers from a web headers.
		/// </summary>
		/// <returns>The headers.</returns>
		/// <param name="headers">Headers.</param>
		internal WebRequest SetHeaders(WebHeaderCollection headers)
		{
			Preconditions.DLAssertNotNull("headers", headers);
			foreach (var key in headers.AllKeys)
			{
				SetHeader(key, headers[key]);
			}
			return this;
		}

		/// <summary>
		/// Updates the parameter.
		/// If a parameter of the same name already exists it will be overwritten
		/// </summary>
		/// <returns>This request object</returns>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		internal WebRequest UpdateParameter(string name, string value)
		{
			Preconditions.DLAssertNotNullOrEmpty("name", name);
			// This writes to Parameters and replaces any existing value.
			if (Parameters.ContainsKey(name))
				Parameters.Remove(name);
			Parameters[name] = value;
			return this;
		}

		/// <summary>
		/// Converts to a native object.
		/// </summary>
		/// <returns>The native.</returns>
		internal NameValueCollection GetNativeParameters()
		{
			var collection = new NameValueCollection();
			foreach (var param in Parameters)
			{
				collection.Add(param.Key, param.Value);
			}
			return collection;
		}

		/// <summary>
		/// Gets the native headers.
		/// </summary>
		/// <returns>The native headers.</returns>
		internal WebHeaderCollection GetNativeHeaders()
		{
			var headers = new WebHeaderCollection();
			foreach (var header in Headers)
			{
				headers.Add (header.Key, header.Value);
			}
			return headers;
		}

        /// <summary>
        /// Validates the URL.
        /// </summary>
        internal void ValidateUrl()
        {
			// Forces the application to check the sanitary of the request url
			Preconditions.DLAssertNotNullOrEmpty("[WS]: {0}", Url);
			// Relative URLs pass this check, so a URL that passes can still fail when a Uri is
			// built from it.
			if (!System.Uri.IsWellFormedUriString(Url, UriKind.RelativeOrAbsolute))
			{
				throw new UriFormatException("url");
			}
        }

		/// <summary>
		/// Chain the specified request.
		/// </summary>
		/// <returns>The request in case the first one failed (continues on failed).</returns>
		/// <param name="request">Request.</param>
		internal WebRequest ContinueOnFailedWith(WebRequest request)
		{
			// Only one fallback is kept; a second call replaces the first.
			Preconditions.DLAssertNotNull("Request", request);
			_continueOnFailed = request;
			return this;
		}

		/// <summary>
		/// Sets the http method.
		/// </summary>
		/// <returns>The http method.</returns>
		/// <param name="method">Method.</param>
		internal WebRequest SetHttpMethod(Http.DataProviderMethod method)
		{
			HttpMethod = method;
			return this;
		}

		/// <summary>
		/// Sets the body.
		/// </summary>
		/// <returns>The body.</returns>
		/// <param name="body">Body.</param>
		internal WebRequest SetBody(string body)
		{
			Body = body;
			return this;
		}

		/// <summary>
		/// Sets the handler called when the parsing failed.
		/// </summary>
		/// <returns>This request object</returns>
		/// <param name="handler">Handler.</param>
		internal WebRequest SetParsingFailedHandler(Action<string> handler)
		{
			_onParsingFailed = handler;
			return this;
		}

        /// <summary>
        /// Raises the query was retried event without error message.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
		internal void Fail(int errorCode)
		{
			Fail(errorCode, string.Empty);
		}

        /// <summary>
        /// Raises the query was retried event.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="error">Error.</param>
		internal void Fail(int errorCode, string error)
		{
            // Error codes must lie in 0 to 100 inclusive.
            Preconditions.DLAssertGreaterOrEqual("errorCode", errorCode, 0);
            Preconditions.DLAssertLowerOrEqual("errorCode", errorCode, 100);

            if (OnWebException != null)
            {
                OnWebException(this, new RequestRetryEventArgs(errorCode, error));
            }
		}

        /// <summary>
        /// Raises the parse failed event.
        /// </summary>
        /// <param name="data">Data.</param>
        internal void OnParseFailed(string data)
        {
			if (_onParsingFailed != null)
			{
				_onParsingFailed(data);
			}
		}
        /// <summary>
        /// Url parameters to string.
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString ()
		{
			// Parameters are appended to any query already in the URL, so a name present in both
			// appears twice.
			var uri = new UriBuilder(Url);
			var query = HttpUtility.ParseQueryString(uri.Query);
			var newValues = GetNativeParameters();
			if (newValues != null)
				query.Add (newValues);
			uri.Query = query.ToString();
			return uri.Uri.ToString();
		}
		#endregion
    }
}
