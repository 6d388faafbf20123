/*
 * Converts loaded data into lists of FEL tracks and provides display and sorting helpers for them.
 * CastDataToList dispatches on the exact runtime type. An existing List<FEL> passes through, a
 * CMSList or a media feed is converted, and any other type gives null. GetDurationOfItem and
 * GetTrackNumberOfItem build display strings. ListComparer builds a comparer from the MSSortField
 * setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;

namespace A
{
    internal static class PVL
    {
        internal static List<FEL> CastDataToList(object obj, Pelvedor.ApplicationItem configuration)
        {
            if (obj == null) return null;
            // Exact type equality is used, so subclasses of these types fall through to null.
            var type = obj.GetType();

            if (type.Equals(typeof (List<FEL>)))
                return obj as List<FEL>;

            if (type.Equals(typeof (Pelvedor.CMSList)))
                return FromListContent(obj as Pelvedor.CMSList, configuration);

            if (type.Equals(typeof (BaseRssFeed<MediaRssChannel>)))
                return FromMediaFeed(obj as BaseRssFeed<MediaRssChannel>, configuration);

            return null;
        }

        private static List<FEL> FromListContent(Pelvedor.CMSList items, Pelvedor.ApplicationItem configuration)
        {
            var position = 1;
            // Items without a Url are filtered out before position++ runs, so numbering stays
            // consecutive. For example, items a (url), b (none) and c (url) get track numbers 1
            // and 2. The List constructor enumerates the query once, so each number is given once.
            return new List<FEL>(items.Where(item => !string.IsNullOrEmpty(item.Url)).Select(item => new FEL(item, null)
            {
                TrackNr = position++,
                TrackType = FEL.KEL.Q,
                IsLikable = global::MitaDex.Global.DBBool(configuration["IsLikable"]),
                IsSharable = global::MitaDex.Global.DBBool(configuration["IsSharable"])
            }));
        }

        private static List<FEL> FromMediaFeed(BaseRssFeed<MediaRssChannel> feed, Pelvedor.ApplicationItem configuration)
        {
            // Channels whose Items is null are skipped. Every item of the other channels becomes
            // one FEL and keeps access to its channel for the artwork fallback.
            var items = feed.Channels.Where(channel => channel.Items != null).SelectMany(channel => channel.Items, (channel, item) => new FEL
            {
                TrackType = FEL.KEL.T,
                Title = item.Title,
                Artists = item.Artist,
                ArtworkUrl = !string.IsNullOrEmpty(item.ArtworkUrl) ? item.ArtworkUrl : (channel.ItunesImage ?? NestedHref.Empty).Href,
                Duration = item.Duration,
                PublicationDate = item.PublicationDate,
                PublicationDateString = item.CreatedAt,
                StreamUrl = item.StreamUrl,
                IsLikable = false,
                IsSharable = global::MitaDex.Global.DBBool(configuration["IsSharable"])
            });
            return new List<FEL>(items);
        }

        internal static string GetDurationOfItem(FEL item, bool ForceDisplayHours = false)
        {
            // Duration is read as a number of seconds.
            var duration = TimeSpan.FromSeconds(item.Duration);
            if (ForceDisplayHours)
            {
                // Gives hh:mm:ss. For example, 3725 seconds gives "01:02:05". Zero or negative
                // gives an empty string, and whole days are not shown because Hours only runs from
                // 0 to 23.
                return duration.TotalSeconds > 0
                    ? string.Format("{0:00}:{1:00}:{2:00}", duration.Hours, duration.Minutes, duration.Seconds)
                    : string.Empty;
            }
            // Hours are folded into the minutes. For example, 3725 seconds gives "62:05", and 125
            // seconds gives "02:05".
            return (duration.TotalSeconds > 0)
                ? string.Format("{0:00}:{1:00}", duration.Hours > 0 ? duration.Minutes + 60 * duration.Hours : duration.Minutes, duration.Seconds)
                : string.Empty;
        }

        internal static string GetTrackNumberOfItem(FEL item)
        {
            // Items of type N never show a number.
            if (item.TrackType == FEL.KEL.N) return string.Empty;
            // A positive TrackNr takes precedence over TrackNumber.
            if ((item.TrackNr > 0)) return item.TrackNr.ToString();
            return item.TrackNumber == null || item.TrackNumber <= 0 ? string.Empty : item.TrackNumber.Value.ToString();
        }

        internal static IOL<FEL> ListComparer(Pelvedor.ApplicationItem configuration)
        {
            // A null configuration is rejected by Guard.NotNull before any setting is read.
            Guard.NotNull("UI_ListconfigurationCOParser", configuration);
            var dmLsortField = global::MitaDex.Global.DBInt(configuration["MSSortField"]);
            // Only the values 1 to 3 are accepted; anything else, including a missing setting,
            // gives null.
            if (dmLsortField < 1 || dmLsortField > 3)
                return null;

            switch ((MSSortField) Enum.ToObject(typeof (MSSortField), dmLsortField))
            {
                case MSSortField.PublicationDate:
                    return new IOL<FEL>(JWL.N, x => x.PublicationDate);
                case MSSortField.Title:
                    // Title sorting uses x.PL.TextOne when PL is set, and the item's Title
                    // otherwise.
                    return new IOL<FEL>(JWL.N, x => x.PL != null ? x.PL.TextOne : x.Title);
                // Any accepted value other than PublicationDate or Title gives no comparer.
                default:
                    return null;
            }
        }
    }
}
