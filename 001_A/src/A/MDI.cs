using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    static class MDI
    {
        internal static List<GXI> I(object source, CMI settings)
        {
            if (source == null)
            {
                return null;
            }
            var type = source.GetType();
            // Types are compared with Equals, so a subclass of these types falls through to the
            // null result.
            if (type.Equals(typeof(List<GXI>)))
            {
                return source as List<GXI>;
            }
            if (type.Equals(typeof(BTI)))
            {
                return FromContentList(source as BTI, settings);
            }
            if (type.Equals(typeof(Pelvedor.BaseRssFeed<Pelvedor.MediaRssChannel>)))
            {
                return FromRssFeed(source as Pelvedor.BaseRssFeed<Pelvedor.MediaRssChannel>, settings);
            }
            return null;
        }
        static List<GXI> FromContentList(BTI contents, CMI settings)
        {
            // The lambda below captures trackNr and increments it for each item that passes the
            // Url filter, so the kept items are numbered 1, 2, 3… with no gaps.
            var trackNr = 1;
            Func<Pelvedor.CMSListContent, bool> hasUrl = v => !string.IsNullOrEmpty(v.Url);
            Func<Pelvedor.CMSListContent, GXI> toTrack = v => { var track = new GXI(v, null); track.TrackNr = trackNr++; track.TrackType = GXI.SXI.I; track.IsLikable = QV.R(settings["IsLikable"]); track.IsSharable = QV.R(settings["IsSharable"]); return track; };
            return new List<GXI>(contents.Where(hasUrl).Select(toTrack));
        }
        static List<GXI> FromRssFeed(Pelvedor.BaseRssFeed<Pelvedor.MediaRssChannel> feed, CMI settings)
        {
            Func<Pelvedor.MediaRssChannel, bool> hasItems = v => v.Items != null;
            Func<Pelvedor.MediaRssChannel, IEnumerable<Pelvedor.MediaRssItem>> items = v => v.Items;
            // Artwork comes from the item when it is non-empty, otherwise from the channel's
            // ItunesImage, otherwise from NestedHref.I. Feed tracks are never likable.
            Func<Pelvedor.MediaRssChannel, Pelvedor.MediaRssItem, GXI> toTrack = (v1, v2) => { var track = new GXI { TrackType = GXI.SXI.G }; track.Title = v2.Title; track.Artists = v2.Artist; track.ArtworkUrl = !string.IsNullOrEmpty(v2.ArtworkUrl) ? v2.ArtworkUrl : (v1.ItunesImage ?? Pelvedor.NestedHref.I).Href; track.Duration = v2.Duration; track.PublicationDate = v2.PublicationDate; track.PublicationDateString = v2.CreatedAt; track.StreamUrl = v2.StreamUrl; track.IsLikable = false; track.IsSharable = QV.R(settings["IsSharable"]); return track; };
            // Channels whose Items is null are skipped, and the items of the rest are flattened in
            // channel order.
            return new List<GXI>(feed.Channels.Where(hasItems).SelectMany(items, toTrack));
        }
        /// <summary>
        /// A call such as I(track) binds to the one-parameter overload below, because C# prefers
        /// the candidate that needs no omitted optional argument.
        /// </summary>
        internal static string I(GXI track, bool withHours = false)
        {
            var duration = TimeSpan.FromSeconds((double)track.Duration);
            if (!withHours)
            {
                // Hours are folded into minutes and seconds are not padded: 3725 seconds gives 1 h
                // 2 m 5 s and so "62:5". Zero or negative durations give an empty string.
                return (duration.TotalSeconds > 0d) ? string.Format("{0}:{1}", duration.Hours > 0 ? duration.Minutes + (60 * duration.Hours) : duration.Minutes, duration.Seconds) : string.Empty;
            }
            // The same 3725 seconds gives "01:02:05" here.
            return (duration.TotalSeconds > 0d) ? string.Format("{0:d2}:{1:d2}:{2:d2}", duration.Hours, duration.Minutes, duration.Seconds) : string.Empty;
        }
        internal static string I(GXI track)
        {
            if (track.TrackType == GXI.SXI.V)
            {
                return string.Empty;
            }
            // A positive TrackNr wins. Otherwise a positive TrackNumber is used, and otherwise the
            // result is empty.
            return (track.TrackNr > 0 || (track.TrackNumber != null && track.TrackNumber > 0)) ? (track.TrackNr > 0 ? track.TrackNr : track.TrackNumber.Value).ToString() : string.Empty;
        }
        internal static OZI<GXI> I(CMI settings)
        {
            TXI.I("SortType", settings);
            var sortField = QV.aem(settings["sortField"]);
            // Only values 1 to 3 are cast to MSSortField. Of these, only PublicationDate and Title
            // produce a sorter, so every other value ends in null.
            if (sortField >= 1 && sortField <= 3)
            {
                switch ((Pelvedor.MSSortField)Enum.ToObject(typeof(Pelvedor.MSSortField), sortField))
                {
                    case Pelvedor.MSSortField.PublicationDate:
                        return new OZI<GXI>(JUI.V, v => v.PublicationDate);
                    case Pelvedor.MSSortField.Title:
                        // The Title sort key prefers FI.TextOne when FI is set.
                        return new OZI<GXI>(JUI.V, v => v.FI == null ? v.Title : v.FI.TextOne);
                }
            }
            return null;
        }
    }
}
