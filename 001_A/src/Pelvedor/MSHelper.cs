/*
 * Converts fetched music results into track lists and formats track details for display.
 * ProcessResult dispatches on the exact runtime type, and unknown types give null. GetDuration,
 * GetTrackNumber and GetSortExpression then work on the resulting tracks and widget settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MitaDex;

namespace Pelvedor
{
	/// <summary>
	/// Helper class for the MusicService widget
	/// </summary>
	static class MSHelper
	{
		internal static List<DWTrack> ProcessResult (object result, ApplicationItem item)
		{
			if (result == null)
				return null;

			var t = result.GetType();

			if (t.Equals (typeof (List<DWTrack>)))
				return (List<DWTrack>)result;

			if (t.Equals (typeof (CMSList)))
				return ProcessCMSList (result as CMSList, item);

			if (t.Equals (typeof (BaseRssFeed<MediaRssChannel>)))
				return ProcessMediaRss (result as BaseRssFeed<MediaRssChannel>, item);
		
			return null;
		}

		static List<DWTrack> ProcessCMSList (CMSList input, ApplicationItem item)
		{
			// Only entries with a URL become tracks, and they are numbered 1, 2, 3 in the order
			// they are kept. The counter advances inside the lambda while the list is being built.
			int trackNr = 1;

			return new List<DWTrack> (input.Where(track => !string.IsNullOrEmpty(track.Url))
				.Select (track => new DWTrack (track, null) { TrackNr = trackNr++, TrackType = DWTrack.DWTrackType.SollevanCms,
					IsLikable = item["IsLikable"].DBBool(), IsSharable = item["Share"].DBBool() }
				));
		}

		static List<DWTrack> ProcessMediaRss (BaseRssFeed<MediaRssChannel> input, ApplicationItem item)
		{
			// Tracks are built for each item of each channel that has items. When an item has no
			// artwork, the channel's iTunes image is used. Tracks from this feed are never
			// likable.
			return new List<DWTrack> (input.Channels.Where (c => c.Items != null).SelectMany(channel => channel.Items, (channel, entry) =>
				new DWTrack
				{
					TrackType = DWTrack.DWTrackType.MediaRSS,
					Title = entry.Title,
					Artists = entry.Artist,
					ArtworkUrl = string.IsNullOrEmpty(entry.ArtworkUrl)?(channel.ItunesImage ?? NestedHref.Empty).Href:entry.ArtworkUrl,
					Duration = entry.Duration,
					PublicationDate = entry.PublicationDate,
					PublicationDateString= entry.CreatedAt,
					StreamUrl = entry.StreamUrl,
					IsLikable = false,
					IsSharable = item["Share"].DBBool()
				}));
		}

		internal static string GetDuration (DWTrack track, bool showHours = false)
		{
			// Without hours, the hours are folded into minutes: 3725 seconds gives "62:05". With
			// showHours the same value gives "01:02:05". A zero or negative duration gives an
			// empty string.
			TimeSpan duration = TimeSpan.FromSeconds (track.Duration);

			if (!showHours)
				return duration.TotalSeconds > 0 ? string.Format ("{0:D2}:{1:D2}", duration.Hours > 0 ? duration.Minutes+(60*duration.Hours) : duration.Minutes, 
					duration.Seconds) : string.Empty;

			return duration.TotalSeconds > 0 ? string.Format ("{0:D2}:{1:D2}:{2:D2}", duration.Hours, 
				duration.Minutes, duration.Seconds) : string.Empty;
		}

		internal static string GetTrackNumber (DWTrack track)
		{
			// SoundCloud tracks never show a number. Otherwise TrackNr wins over TrackNumber, and
			// a track where neither is positive shows nothing.
			if (track.TrackType.Equals (DWTrack.DWTrackType.SoundCloud))
				return string.Empty;

			if (track.TrackNr <= 0 && (!track.TrackNumber.HasValue || track.TrackNumber <= 0))
				return string.Empty;

			if (track.TrackNr > 0)
				return track.TrackNr.ToString ();

			return track.TrackNumber.Value.ToString ();
		}

		internal static SortExpression<DWTrack> GetSortExpression (ApplicationItem applicationItem)
		{
			Arg.NotNull ("applicationItem", applicationItem);

			int sortOnceField = applicationItem["SortField"].DBInt();

			// Only values 1 to 3 are read; values other than PublicationDate and Title give no
			// sort. Publication date sorts newest first, title alphabetically.
			if (sortOnceField >= 1 && sortOnceField <= 3)
			{
				switch ((MSSortField)Enum.ToObject (typeof(MSSortField), sortOnceField))
				{
					case MSSortField.PublicationDate:
						return new SortExpression<DWTrack> (SortDirection.Descending, track => track.PublicationDate);
					case MSSortField.Title:
						return new SortExpression<DWTrack> (SortDirection.Ascending, track => (track.DWTitle != null) ? track.DWTitle.TextOne : track.Title);
				}
			}

			return null;
		}
	}
}
