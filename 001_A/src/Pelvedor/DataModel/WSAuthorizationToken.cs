using System.Runtime.Serialization;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// An OAuth2 token as the token endpoint answers it (json). Its DataMember properties are copied to the
	/// service provider's authorization parameters of the same name (AccessToken, RefreshToken, InstanceUrl ...)
	/// or filled into templates such as "OAuth {sp:AccessToken}".
	/// </summary>
	[DataContract]
	internal class WSAuthorizationToken
	{
		[DataMember(Name = "access_token")]
		public string AccessToken { get; set; }

		[DataMember(Name = "refresh_token")]
		public string RefreshToken { get; set; }

		[DataMember(Name = "token_type")]
		public string TokenType { get; set; }

		[DataMember(Name = "expires_in")]
		public string ExpiresIn { get; set; }

		[DataMember(Name = "scope")]
		public string Scope { get; set; }

		[DataMember(Name = "instance_url")]
		public string InstanceUrl { get; set; }
	}
}
