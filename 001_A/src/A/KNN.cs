using System;

namespace A
{
	/// <summary>
	/// The Instagram access token under the name of A's Instagram copies (YVL, a copy of Pelvedor.InstagramDataSource;
	/// WVL): Pelvedor's InstagramAccess, with C and D the two calls that Pelvedor.InstagramDataSource makes on it.
	/// </summary>
	internal sealed class KNN : Pelvedor.Dataconnectors.Instagram.InstagramAccess
	{
		/// <summary>
		/// True when a token is at hand (HasAccessToken).
		/// </summary>
		public bool C()
		{
			return HasAccessToken();
		}

		/// <summary>
		/// Gets the token and tells onDone whether it succeeded (GetAccessTokenAsync).
		/// </summary>
		public void D(Action<bool> onDone)
		{
			GetAccessTokenAsync(onDone);
		}
	}
}
