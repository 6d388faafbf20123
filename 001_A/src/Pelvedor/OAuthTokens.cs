namespace Pelvedor
{
	/// <summary>
	/// The four OAuth 1.0a secrets that sign a request to the Twitter API: the app's consumer pair
	/// and the account's access pair.
	/// </summary>
	internal sealed class OAuthTokens
	{
		public string ConsumerKey { get; set; }

		public string ConsumerSecret { get; set; }

		public string AccessToken { get; set; }

		public string AccessTokenSecret { get; set; }
	}
}
