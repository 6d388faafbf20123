/*
 * Describes one outgoing HTTP request as a mutable builder holding the URL, method, credentials,
 * body, retry count, header and parameter dictionaries, an optional follow-up call and a response
 * callback. The Add and Set methods return the same instance, so calls can be chained.
 * ToWebHeaderCollection and ToParameterCollection copy the dictionaries into framework
 * collections, and ToString merges the parameters into the URL's query string. Results come back
 * through ReportProgress, which raises Progress, and HandleResponse, which hands the response text
 * to the registered callback.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Pelvedor.DataModel;
using System.Collections.Specialized;
using System.Web;

namespace Pelvedor
{
	sealed class ExternalWebCall
	{
		internal event EventHandler<AMWebserviceProgressEventArgs> Progress;

		/// <summary>
		/// Follow-up call set by SetContinueWith and exposed read-only through ContinueWith; this
		/// class only stores it and never runs it.
		/// </summary>
		private ExternalWebCall continueWith;
		private Action<string> responseCallbackHandler;

		public readonly Dictionary<string, string> Headers;
		public readonly Dictionary<string, string> Parameters;
		internal ExternalWebCall ContinueWith
		{
			get { return continueWith; }
		}

		public NetworkCredential Credentials 
		{ 
			get;
			set;
		}

		public Environment.DataProviderMethod HttpMethod { 
			get;
			set; 
		}

		/// <summary>
		/// A new Uri is built on every read, so a null or relative Url throws here rather than when
		/// it is assigned.
		/// </summary>
		public Uri Uri
		{ 
			get { return new Uri(Url); }
		}

		public string Url 
    	{ 
			get; 
			set; 
		}

		public string Body { get; set; }
		public int RetriesOnFailure { get; set; }

		public ExternalWebCall()
		{
			// The case-insensitive comparer makes "Accept" and "accept" the same key, so
			// AddWebHeader rejects the second one as a duplicate.
			Headers = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);
			Parameters = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);
		}

		public ExternalWebCall(string url)
			: this()
		{
			Arg.NotNullOrWhiteSpace("url", url);
			Url = url;
		}

		public ExternalWebCall(string url, Environment.DataProviderMethod httpMethod): this(url) { HttpMethod = httpMethod; }

		/// <summary>
		/// A key already present, in any casing, throws ArgumentException instead of overwriting
		/// the existing value.
		/// </summary>
		internal ExternalWebCall AddParameter(string key, string value)
		{
			Arg.NotNullOrWhiteSpace("key", key);

			if (Parameters.ContainsKey(key))
			{
				throw new ArgumentException("The key '{0}' is already specified in the parameter collection.", key);
			}

			Parameters[key] = value;
			return this;
		}

		internal ExternalWebCall AddWebHeader(string key, string value)
		{
			Arg.NotNullOrWhiteSpace("key", key);

			if (Headers.ContainsKey(key))
			{
				throw new ArgumentException("The key is already specified in the header collection.", key);
			}

			Headers[key] = value;
			return this;
		}

		/// <summary>
		/// Headers are added one at a time, so a duplicate key throws partway through and leaves
		/// the headers added before it in place.
		/// </summary>
		internal ExternalWebCall AddWebHeaders(IDictionary<string, string> inputDictionary)
		{
			Arg.NotNull("inputDictionary", inputDictionary);

			foreach (var keyValuePair in inputDictionary)
			{
				AddWebHeader(keyValuePair);
			}

			return this;
		}

		internal ExternalWebCall AddWebHeader(KeyValuePair<string,string> keyValuePair)
		{
			Arg.NotNull("keyValuePair", keyValuePair);

			return AddWebHeader(keyValuePair.Key, keyValuePair.Value);
		}

		/// <summary>
		/// The WebHeaderCollection indexer returns a header's values joined by commas, so a header
		/// with several values arrives here as one string.
		/// </summary>
		internal ExternalWebCall AddWebHeaders(WebHeaderCollection webHeaderCollection)
		{
			Arg.NotNull("webHeaderCollection", webHeaderCollection);

			foreach (var key in webHeaderCollection.AllKeys)
			{
				AddWebHeader(key, webHeaderCollection[key]);
			}

			return this;
		}

		/// <summary>
		/// Removing first matters because the Dictionary indexer keeps the old key's casing on
		/// overwrite, while a fresh insert stores the casing of the new key.
		/// </summary>
		internal ExternalWebCall ReplaceWebHeader(string key, string value)
		{
			Arg.NotNullOrWhiteSpace("key",key);

			if (Headers.ContainsKey(key))
			{
				Headers.Remove(key);
			}

			Headers[key] = value;

			return this;
		}

		internal NameValueCollection ToParameterCollection()
		{
		    var parameters = new NameValueCollection();

			foreach (var pair in Parameters)
			{
				parameters.Add(pair.Key, pair.Value);
			}

			return parameters;
		}

		internal WebHeaderCollection ToWebHeaderCollection()
		{
			var httHeaderCollection = new WebHeaderCollection();

			foreach (var pair in Headers)
			{
				httHeaderCollection.Add(pair.Key, pair.Value);
			}

			return httHeaderCollection;
		}

		/// <summary>
		/// Throws when Url is blank or fails Uri.IsWellFormedUriString with
		/// UriKind.RelativeOrAbsolute.
		/// </summary>
		internal void Validate()
		{
			Arg.NotNullOrWhiteSpace("Url",Url);

			if (!Uri.IsWellFormedUriString(Url, UriKind.RelativeOrAbsolute))
			{
				throw new UriFormatException("The specified url is invalid. The url should be a valid absolute url.");
			}
		}

		internal ExternalWebCall SetContinueWith(ExternalWebCall webCall)
		{
			Arg.NotNull("webCall",webCall);

			continueWith = webCall;

			return this;
		}

		internal ExternalWebCall SetHttpMethod(Environment.DataProviderMethod httpMethod)
		{
			HttpMethod = httpMethod;
			return this;
		}

		internal ExternalWebCall SetBody(string body)
		{
			Body = body;
			return this;
		}

        internal ExternalWebCall SetHandleResponseCallback(Action<string> callbackHandler)
		{
		    responseCallbackHandler = callbackHandler;
			return this;
		}

		internal void ReportProgress(int percentage)
		{
			ReportProgress(percentage, string.Empty);
		}

		/// <summary>
		/// Percentage must lie within 0 to 100; copying Progress to a local keeps the null check
		/// and the call on the same delegate even if subscribers change in between.
		/// </summary>
		internal void ReportProgress(int percentage, String message)
		{
			Arg.GreaterThanOrEqualTo("percentage", percentage, 0);
			Arg.LessThanOrEqualTo("percentage", percentage, 100);

			var handler = Progress;

			if (handler != null)
			{
				handler(this, new AMWebserviceProgressEventArgs(percentage, message));
			}
		}

		internal void HandleResponse(string response)
		{
			var handler = responseCallbackHandler;

			if (handler != null)
			{
				handler(response);
			}
		}

        public override string ToString()
        {
            var uri = new UriBuilder(Url);
            var qs = HttpUtility.ParseQueryString(uri.Query);
            var passedParams = ToParameterCollection();

            if (passedParams != null)
                qs.Add(passedParams);

            uri.Query = qs.ToString();
            return uri.Uri.ToString();
        }
    }
}
