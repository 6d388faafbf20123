using System.Linq;

using MitaDex;

using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// The music commands of the logic statements ("PlayAudio", "playtracklist"): they hand a track or an album made
	/// from a CMS list to the app's audio service.
	/// </summary>
	internal sealed partial class Application
	{
		internal void PlayMusic(string title, string url, string artists, string image, string purchaseUrl)
		{
			// Without a stream there is nothing to play.
			if (string.IsNullOrEmpty(url))
				return;

			var track = new DWTrack { Title = title, StreamUrl = url, Artists = artists, ArtworkUrl = image, PurchaseUrl = purchaseUrl };
			ServiceLocator.Default.Resolve<IAudioService>().Play(track, AudioSource.Internal);
		}

		/// <summary>
		/// Each item of the list with a value in its url field becomes a track, its fields read under the given names,
		/// the url with urlPostFix appended; with a track number field the tracks are ordered by it. Play starts at the
		/// selected item, or at the first track when it is not among them.
		/// </summary>
		internal void PlayAlbum(CMSList list, string urlField, string titleField, string tracknumberField, string imageField, string artistsField, string purchaseurlField, string urlPostFix, CMSListContent selected)
		{
			if (list == null)
				return;

			var album = new DWAlbum();
			int number = 1;
			var tracks = list.Where(content => content != null && !string.IsNullOrEmpty(Field(content, urlField))).Select(content => new DWTrack
			{
				Title = Field(content, titleField) ?? content.Name,
				StreamUrl = Field(content, urlField) + urlPostFix,
				ArtworkUrl = Field(content, imageField),
				Artists = Field(content, artistsField),
				PurchaseUrl = Field(content, purchaseurlField),
				TrackNr = string.IsNullOrEmpty(tracknumberField) ? number++ : content.GetValue(tracknumberField).DBInt(),
				CMSListContent = content,
				Album = album
			}).ToList();

			if (!string.IsNullOrEmpty(tracknumberField))
				tracks = tracks.OrderBy(track => track.TrackNr).ToList();
			if (tracks.Count == 0)
				return;

			album.AddRange(tracks);
			int start = tracks.FindIndex(track => ReferenceEquals(track.CMSListContent, selected));
			ServiceLocator.Default.Resolve<IAudioService>().Play(album, start < 0 ? 0 : start);
		}

		static string Field(CMSListContent content, string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;

			string value = content.GetValue(name).DBString();
			return string.IsNullOrEmpty(value) ? null : value;
		}
	}
}
