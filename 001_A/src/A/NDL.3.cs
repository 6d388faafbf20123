using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// NDL's three-line titles (KVL, as MSTitle): J with a track gives what DWTrack.ParseTrackTitle gives,
	/// J with a channel's title, author and copyright is DataExtensions.ParseAlbumTitle.
	/// </summary>
	internal static partial class NDL
	{
		internal static void J(FEL track, out string title, out string subTitle, out string artist)
		{
			title = track.Title ?? string.Empty;
			artist = track.Artists ?? string.Empty;
			subTitle = track.Album != null && track.Album.Title != null ? track.Album.Title : string.Empty;
			var dash = title.IndexOf(" - ", StringComparison.Ordinal);
			if (artist.Length == 0 && dash > 0)
			{
				artist = title.Substring(0, dash).Trim();
				title = title.Substring(dash + 3).Trim();
			}
		}

		internal static void J(string title, string author, string copyright, out string textOne, out string textTwo, out string textThree)
		{
			DataExtensions.ParseAlbumTitle(title, author, copyright, out textOne, out textTwo, out textThree);
		}
	}
}
