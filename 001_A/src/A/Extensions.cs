/*
 * Turns feed data held in bindings into list items and formats their values for display.
 * ConvertRssFeedToSongObjects(object) is the entry point. It dispatches on the exact runtime type
 * of the source to a typed overload, and each overload reads its button flags from the same
 * binding. The duration and track-number converters format a single item, and
 * ConvertRssFeedItemToSortDataItem derives an optional sort from the binding's SortField. The text
 * getters share one rule: a null item gives an empty string, otherwise the named field is
 * converted and trimmed.
 */
using Pelvedor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    /// <summary>
    /// helper, um Texte aus dem Binding zu lesen
    /// </summary>
    static class BindingTextHelper
    {
        internal static string GetTitle(DataItem item)
        {
            if (item == null)
            {
                return string.Empty;
            }

            return item["Title"].ToStringOrEmpty().Trim();
        }

        internal static string GetDetailText(DataItem item)
        {
            if (item == null)
            {
                return string.Empty;
            }

            return item["DetailText"].ToStringOrEmpty().Trim();
        }

        internal static string GetSubtitle(DataItem item)
        {
            if (item == null)
            {
                return string.Empty;
            }

            return item["Subtitle"].ToStringOrEmpty().Trim();
        }
    }

    sealed class PlainListItem : IDetailableListItem
    {
        public PlainListItem()
        {
        }
    }

    /// <summary>
    /// helper, um RSS-Feedwerte zu vervollständigen und zu übersetzen
    /// </summary>
    static class RssHelper
    {
       
        internal static List<IDetailableListItem> ConvertRssFeedToSongObjects(object sourceObject, DataItem Binding)
        {
            if (sourceObject == null)
            {
                return null;
            }

            var type = sourceObject.GetType();

            // Types are compared for equality, so only these exact types are recognized. A derived
            // type or any other source yields null, as does a null source.
            if (type.Equals(typeof(List<IDetailableListItem>)))
            {
                return (List<IDetailableListItem>)sourceObject;
            }
            else if (type.Equals(typeof(CMSListComponent)))
            {
                return ConvertRssFeedToSongObjects(sourceObject as CMSListComponent, Binding);
            }
            else if (type.Equals(typeof(BaseRssFeed<MediaRssChannel>)))
            {
                return ConvertRssFeedToSongObjects(sourceObject as BaseRssFeed<MediaRssChannel>, Binding);
            }
            return null;
        }

        private static List<IDetailableListItem> ConvertRssFeedToSongObjects(CMSListComponent baseRssFeed, DataItem Binding)
        {
            int i = 1;

            // The counter advances only for items that pass the Url filter, so track numbers stay
            // consecutive: URLs a, empty, b give TrackNr 1 and 2. Every item is marked as a
            // podcast.
            List<IDetailableListItem> songObjects = new List<IDetailableListItem>(from x in baseRssFeed where !string.IsNullOrEmpty(x.Url) select new IDetailableListItem(x, null) { TrackNr = i++, TrackType = IDetailableListItem.ObjectType.Podcast, IsLikable = Binding["LikeButtons"].Boolify(), IsSharable = Binding["ShareButtons"].Boolify() });

            return songObjects;
        }

        private static List<IDetailableListItem> ConvertRssFeedToSongObjects(BaseRssFeed<MediaRssChannel> baseRssFeed, DataItem Binding)
        {
            // Channels are flattened in order, and channels whose Items is null are skipped. An
            // item without artwork takes the channel's iTunes image href, or the href of
            // NestedHref.Empty when the channel has none. Liking is always off here.
            var songObjects =  new List<IDetailableListItem>(from x in baseRssFeed.Channels where x.Items != null from item in x.Items select new IDetailableListItem() { TrackType = IDetailableListItem.ObjectType.Audio, Title = item.Title, Artists = item.Artist, ArtworkUrl = string.IsNullOrEmpty(item.ArtworkUrl) ? (x.ItunesImage ?? NestedHref.Empty).Href : item.ArtworkUrl, Duration = item.Duration, PublicationDate = item.PublicationDate, PublicationDateString = item.CreatedAt, StreamUrl = item.StreamUrl, IsLikable = false, IsSharable = Binding["ShareButtons"].Boolify() });

            return songObjects;
        }

        /// <summary>
        /// Duration is treated as seconds, and zero or negative durations give an empty string. The
        /// short form folds hours into minutes and the long form keeps them: 3725 seconds is 1 h 2
        /// min 5 s, giving 62:05 or 1:02:05. Hours excludes whole days, so both forms show only the
        /// part below 24 hours.
        /// </summary>
        internal static string ConvertRssDateTimeToDurationString(IDetailableListItem item, bool longstring = false)
        {
            TimeSpan duration = TimeSpan.FromSeconds( item.Duration );
            
            if (!longstring)
            {
                if (duration.TotalSeconds > 0)
                {
                    return string.Format("{0}:{1:00}", duration.Hours > 0 ? duration.Minutes + 60 * duration.Hours : duration.Minutes, duration.Seconds);
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                if (duration.TotalSeconds > 0)
                {
                    return string.Format("{0}:{1:00}:{2:00}", duration.Hours, duration.Minutes, duration.Seconds);
                }
                else
                {
                    return string.Empty;
                }
            }
            
        }

        internal static string ConvertRssTrackNumberToTrackNumberString(IDetailableListItem item)
        {
            // Photos never show a number.
            if (item.TrackType == IDetailableListItem.ObjectType.Foto)
            {
                return string.Empty;
            }

            // TrackNr takes precedence and TrackNumber is the fallback, so TrackNr 0 with
            // TrackNumber 7 gives "7".
            if (item.TrackNr > 0)
            {
                return item.TrackNr.ToString();
            }
            else if (item.TrackNumber.HasValue && item.TrackNumber > 0)
            {
                return item.TrackNumber.Value.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        internal static SortSpec<IDetailableListItem> ConvertRssFeedItemToSortDataItem(DataItem Binding)
        {
            DataException.ThrowIfNull("Binding", Binding);

            // Only SortField values 1 to 3 are mapped to MSSortField. Any other value gives null,
            // and so does a mapped value other than PublicationDate and Title.
            int sortField = Binding["SortField"].ParseInt();

            if (sortField > 0)
            {
                if (sortField <= 3)
                {
                    switch ((MSSortField)Enum.ToObject(typeof(MSSortField), sortField))
                    {
                        case MSSortField.PublicationDate:
                            {
                                return new SortSpec<IDetailableListItem>(ListSortDirection.Descending, (a) => a.PublicationDate);
                            }
                        case MSSortField.Title:
                            {
                                // Both sorts are descending, and the title sort uses the podcast's
                                // TextOne when a podcast is attached.
                                return new SortSpec<IDetailableListItem>(ListSortDirection.Descending, (a) => a.Podcast != null ? a.Podcast.TextOne : a.Title);
                            }
                        default:
                            return null;
                    }
                }
            }
            return null;
        }
    }
}
