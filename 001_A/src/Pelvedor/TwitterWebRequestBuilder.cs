using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Pelvedor
{
	/// <summary>
	/// Builds a request to the Twitter API signed with OAuth 1.0a (RFC 5849, HMAC-SHA1): the
	/// Authorization header carries the consumer key, the access token, a nonce, the time and the
	/// signature over the method, the URL and all of its query parameters.
	/// </summary>
	internal sealed class TwitterWebRequestBuilder
	{
		const string SignatureMethod = "HMAC-SHA1";
		const string OAuthVersion = "1.0";

		readonly Uri requestUri;
		readonly HTTPVerb verb;
		readonly OAuthTokens tokens;
		readonly string userAgent;

		public TwitterWebRequestBuilder(Uri requestUri, HTTPVerb verb, OAuthTokens tokens, string userAgent)
		{
			if (requestUri == null)
				throw new ArgumentNullException("requestUri");
			this.requestUri = requestUri;
			this.verb = verb;
			this.tokens = tokens ?? new OAuthTokens();
			this.userAgent = userAgent;
		}

		/// <summary>
		/// The request with its method, user agent (when given) and signed Authorization header; it
		/// is not sent.
		/// </summary>
		public HttpWebRequest PrepareRequest()
		{
#pragma warning disable SYSLIB0014
			var request = (HttpWebRequest)WebRequest.Create(requestUri);
#pragma warning restore SYSLIB0014
			request.Method = verb.ToString();
			if (!string.IsNullOrEmpty(userAgent))
				request.UserAgent = userAgent;
			request.Headers[HttpRequestHeader.Authorization] = AuthorizationHeader(
				Guid.NewGuid().ToString("N"),
				DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture));
			return request;
		}

		/// <summary>
		/// RFC 3986 percent-encoding, as OAuth requires (unreserved characters stay, the rest as %XX of UTF-8).
		/// </summary>
		static string Encode(string value)
		{
			return Uri.EscapeDataString(value ?? string.Empty);
		}

		internal string AuthorizationHeader(string nonce, string timestamp)
		{
			var oauth = new SortedDictionary<string, string>(StringComparer.Ordinal)
			{
				{ "oauth_consumer_key", tokens.ConsumerKey ?? string.Empty },
				{ "oauth_nonce", nonce },
				{ "oauth_signature_method", SignatureMethod },
				{ "oauth_timestamp", timestamp },
				{ "oauth_version", OAuthVersion },
			};
			if (!string.IsNullOrEmpty(tokens.AccessToken))
				oauth.Add("oauth_token", tokens.AccessToken);

			oauth.Add("oauth_signature", Signature(oauth));

			return "OAuth " + string.Join(", ", oauth.Select(p => Encode(p.Key) + "=\"" + Encode(p.Value) + "\""));
		}

		/// <summary>
		/// HMAC-SHA1 over "METHOD&amp;base URL&amp;sorted parameters", keyed with the consumer secret
		/// and the access token secret.
		/// </summary>
		string Signature(IDictionary<string, string> oauth)
		{
			var parameters = new List<KeyValuePair<string, string>>(oauth);
			var query = requestUri.Query;
			if (query.StartsWith("?"))
				query = query.Substring(1);
			foreach (var pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				var name = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
				var value = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
				parameters.Add(new KeyValuePair<string, string>(name, value));
			}

			var normalized = string.Join("&", parameters
				.Select(p => new KeyValuePair<string, string>(Encode(p.Key), Encode(p.Value)))
				.OrderBy(p => p.Key, StringComparer.Ordinal)
				.ThenBy(p => p.Value, StringComparer.Ordinal)
				.Select(p => p.Key + "=" + p.Value));

			var baseUrl = requestUri.GetLeftPart(UriPartial.Path);
			var signatureBase = verb.ToString() + "&" + Encode(baseUrl) + "&" + Encode(normalized);
			var key = Encode(tokens.ConsumerSecret) + "&" + Encode(tokens.AccessTokenSecret);

			using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
			{
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(signatureBase)));
			}
		}
	}
}
