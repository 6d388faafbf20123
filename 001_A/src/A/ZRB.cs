using System;

namespace A
{
	/// <summary>
	/// The Instagram access token under the name of A's Instagram copies (InstagramRequest, InstagramDataSource):
	/// Pelvedor's InstagramAccess.
	/// </summary>
	internal sealed class ZRB : Pelvedor.Dataconnectors.Instagram.InstagramAccess
	{
	}
}
