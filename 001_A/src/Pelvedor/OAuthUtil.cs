using System;
using System.Globalization;

namespace Pelvedor
{
	/// <summary>
	/// The one-legged OAuth 1.0a header of a webservice call: signed as TwitterWebRequestBuilder signs a Twitter
	/// request (HMAC-SHA1 over the method, the URL and its query parameters). The text carries the
	/// "Authorization: " prefix, which callers remove where they set the header by name.
	/// </summary>
	internal static class OAuthUtil
	{
		internal static string GenerateHeader(Uri url, string consumerKey, string consumerSecret, string token, string tokenSecret, string httpMethod)
		{
			var verb = (HTTPVerb)Enum.Parse(typeof(HTTPVerb), httpMethod, true);
			var tokens = new OAuthTokens { ConsumerKey = consumerKey, ConsumerSecret = consumerSecret, AccessToken = token, AccessTokenSecret = tokenSecret };
			var builder = new TwitterWebRequestBuilder(url, verb, tokens, null);
			return "Authorization: " + builder.AuthorizationHeader(
				Guid.NewGuid().ToString("N"),
				DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture));
		}
	}
}
