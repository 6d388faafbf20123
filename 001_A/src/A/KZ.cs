using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.FacebookAccess under the names that A/A.cs's Facebook providers give their session (handed to
	/// FacebookRequest as its authentication): R the access token, D whether there is one.
	/// </summary>
	internal sealed class KZ : FacebookAccess
	{
		internal string R
		{
			get { return AccessToken; }
		}

		internal bool D
		{
			get { return HasAccessToken; }
		}
	}
}
