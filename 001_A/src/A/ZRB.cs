using System;

namespace A
{
	/// <summary>
	/// The Instagram access token under the name of A's Instagram copies (InstagramRequest, InstagramDataSource):
	/// Pelvedor's InstagramAccess, with Y and Z the two calls that Pelvedor.InstagramDataSource makes on it.
	/// </summary>
	internal sealed class ZRB : Pelvedor.Dataconnectors.Instagram.InstagramAccess
	{
	}
}
