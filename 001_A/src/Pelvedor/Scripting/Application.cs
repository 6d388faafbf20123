namespace Pelvedor.Scripting
{
	/// <summary>
	/// The app's commands as the logic statements call them: those of the scripts, and Navigate,
	/// which opens an item as a new screen (where Goto goes back to it).
	/// </summary>
	[Preserve(AllMembers = true)]
	internal sealed partial class Application : AppCommands
	{
		internal void Navigate(ApplicationItem item)
		{
			if (item != null)
				UIManager.StartActivity(item);
		}

		/// <summary>
		/// The "PlayAudio" statement: plays one track from its stream URL (nothing without one) in the app's
		/// audio service, as a screen's own audio does.
		/// </summary>
		internal void PlayMusic(string title, string url, string artists, string image, string purchaseUrl)
		{
			if (string.IsNullOrEmpty(url))
				return;
			var track = new DWTrack
			{
				Title = title,
				StreamUrl = url,
				Artists = artists,
				ArtworkUrl = image,
				PurchaseUrl = purchaseUrl,
			};
			AppData.Services.IAudioService.Play(track, Pelvedor.Services.AudioSource.Internal);
		}

		/// <summary>
		/// The "playtracklist" statement: plays the rows of the list as one album, each row's columns named by the
		/// fields (the stream URL with urlPostFix appended); rows without a URL are left out. Playing starts at the
		/// selected row when it is one of them, else at the first.
		/// </summary>
		internal void PlayAlbum(CMSList list, string urlField, string titleField, string tracknumberField, string imageField,
			string artistsField, string purchaseurlField, string urlPostFix, CMSListContent selectedItem)
		{
			if (list == null)
				return;
			var album = new DWAlbum();
			var start = 0;
			foreach (var content in list)
			{
				var url = Text(content, urlField);
				if (string.IsNullOrEmpty(url))
					continue;
				if (content == selectedItem)
					start = album.Count;
				album.Add(new DWTrack
				{
					StreamUrl = url + (urlPostFix ?? string.Empty),
					Title = Text(content, titleField),
					TrackNr = global::MitaDex.Global.DBInt(Value(content, tracknumberField)),
					ArtworkUrl = Text(content, imageField),
					Artists = Text(content, artistsField),
					PurchaseUrl = Text(content, purchaseurlField),
					Album = album,
					CMSListContent = content,
					SourceId = content.ApplicationItemId,
				});
			}
			if (album.Count > 0)
				AppData.Services.IAudioService.Play(album, start);
		}

		static object Value(CMSListContent content, string field)
		{
			return string.IsNullOrEmpty(field) ? null : content.GetValue(field);
		}

		static string Text(CMSListContent content, string field)
		{
			return global::MitaDex.Global.DBString(Value(content, field));
		}
	}
}
