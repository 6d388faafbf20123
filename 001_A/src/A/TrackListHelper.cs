/*
 * Turns CMS lists and media RSS feeds into CXI track lists, formats durations and track numbers,
 * and builds a sorter from configuration. ToTrackList(object) dispatches on the exact runtime
 * type, so subclasses and any other type give null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;
namespace A
{
	internal static class TrackListHelper
	{
		internal static List<CXI> ToTrackList(object source, ApplicationItem config)
		{
			if (source == null)
			{
				return null;
			}
			Type sourceType = source.GetType();
			if (sourceType.Equals(typeof(List<CXI>)))
			{
				return (List<CXI>)source;
			}
			if (sourceType.Equals(typeof(CMSList)))
			{
				return ToTrackList(source as CMSList, config);
			}
			if (sourceType.Equals(typeof(BaseRssFeed<MediaRssChannel>)))
			{
				return ToTrackList(source as BaseRssFeed<MediaRssChannel>, config);
			}
			return null;
		}
		private static List<CXI> ToTrackList(CMSList items, ApplicationItem config)
		{
			// Captured by the lambda and raised only for items that pass the URL filter, so tracks
			// are numbered 1 to n without gaps.
			int trackNumber = 1;
			return new List<CXI>(items.Where(item => !string.IsNullOrEmpty(item.Url)).Select(item =>
			{
				CXI track = new CXI(item, null);
				track.TrackNr = trackNumber++;
				track.TrackType = CXI.HXI.N;
				// Like and share flags come from the configuration and are the same for every
				// track.
				track.IsLikable = ZRI.T(config[WEB.U(207752)]);
				track.IsSharable = ZRI.T(config[WEB.U(104414)]);
				return track;
			}));
		}
		private static List<CXI> ToTrackList(BaseRssFeed<MediaRssChannel> feed, ApplicationItem config)
		{
			// Channels without items are skipped, and tracks come out flattened in channel order.
			IEnumerable<MediaRssChannel> channels = feed.Channels.Where(channel => channel.Items != null);
			return new List<CXI>(channels.SelectMany(channel => channel.Items, (channel, item) =>
			{
				CXI track = new CXI();
				track.TrackType = CXI.HXI.I;
				track.Title = item.Title;
				track.Artists = item.Artist;
				// An item without artwork takes the channel's ItunesImage, or NestedHref.N when
				// that is null.
				track.ArtworkUrl = !string.IsNullOrEmpty(item.ArtworkUrl) ? item.ArtworkUrl : (channel.ItunesImage ?? NestedHref.N).Href;
				track.Duration = item.Duration;
				track.PublicationDate = item.PublicationDate;
				track.PublicationDateString = item.CreatedAt;
				track.StreamUrl = item.StreamUrl;
				track.IsLikable = false;
				track.IsSharable = ZRI.T(config[WEB.U(104414)]);
				return track;
			}));
		}
		internal static string FormatDuration(CXI track, bool longFormat = false)
		{
			TimeSpan duration = TimeSpan.FromSeconds(track.Duration);
			if (!longFormat)
			{
				// A zero or negative duration gives an empty string in both formats.
				if (!(duration.TotalSeconds > 0d))
				{
					return string.Empty;
				}
				// Hours fold into minutes: 3725 seconds is 1 h 2 min 5 s, so minutes is 62 and
				// seconds is 5.
				return string.Format(WEB.U(487771), duration.Hours > 0 ? duration.Minutes + 60 * duration.Hours : duration.Minutes, duration.Seconds);
			}
			if (!(duration.TotalSeconds > 0d))
			{
				return string.Empty;
			}
			return string.Format(WEB.U(487730), duration.Hours, duration.Minutes, duration.Seconds);
		}
		internal static string FormatTrackNumber(CXI track)
		{
			// Tracks of type U never show a number.
			if (track.TrackType == CXI.HXI.U)
			{
				return string.Empty;
			}
			// A positive TrackNr wins; otherwise a positive TrackNumber is used, else nothing.
			if (track.TrackNr <= 0)
			{
				if (track.TrackNumber.HasValue && track.TrackNumber.Value > 0)
				{
					return track.TrackNumber.Value.ToString();
				}
				return string.Empty;
			}
			return track.TrackNr.ToString();
		}
		internal static NSI<CXI> CreateSorter(ApplicationItem config)
		{
			BHI.N(WEB.U(153652), config);
			int sortField = ZRI.amu(config[WEB.U(202931)]);
			// Only values 1 to 3 are mapped, and only PublicationDate and Title give a sorter;
			// every other value gives null.
			if (sortField >= 1 && sortField <= 3)
			{
				switch ((MSSortField)sortField)
				{
				case MSSortField.PublicationDate:
					return new NSI<CXI>(EAI.Ascending, track => track.PublicationDate);
				case MSSortField.Title:
					// Sorts on QU.TextOne when QU is set, otherwise on the track title.
					return new NSI<CXI>(EAI.Ascending, track => track.QU == null ? track.Title : track.QU.TextOne);
				default:
					return null;
				}
			}
			return null;
		}
	}
}
