using System;

namespace A
{
	/// <summary>
	/// The Instagram access token under the name of A's Instagram copies (YVL, a copy of Pelvedor.InstagramDataSource;
	/// WVL): Pelvedor's InstagramAccess.
	/// </summary>
	internal sealed class KNN : Pelvedor.Dataconnectors.Instagram.InstagramAccess
	{
	}
}
