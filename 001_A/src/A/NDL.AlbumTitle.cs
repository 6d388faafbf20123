using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// NDL's three-line titles (KVL, as MSTitle): J with a channel's title, author and copyright is
	/// DataExtensions.ParseAlbumTitle (J with a track stands next to KVL, which alone calls it).
	/// </summary>
	internal static partial class NDL
	{
		internal static void J(string title, string author, string copyright, out string textOne, out string textTwo, out string textThree)
		{
			DataExtensions.ParseAlbumTitle(title, author, copyright, out textOne, out textTwo, out textThree);
		}
	}
}
