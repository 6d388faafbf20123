/*
 * A playable track: display metadata, source type, stream and purchase URLs, numbering, duration
 * and an optional album, plus an MSTitle created on first use. It is built either empty or from a
 * CMSListContent whose extra fields are converted to numbers. ParseTrackTitle derives the three
 * lines a player shows.
 */
using System;
using System.Diagnostics;
using Android.OS;

namespace Pelvedor
{
    [DebuggerDisplay("{TrackNr}: {Title}")]
    class DWTrack
    {
        /// <summary>
        /// Neither constructor sets TrackType, so a new track reports SollevanCms, the first
        /// member, until a caller changes it.
        /// </summary>
        internal enum DWTrackType
        {
            SollevanCms,
            SoundCloud,
            MediaRSS,
            iTunes,
            Beatport
        }

        public DWTrackType TrackType { get; set; }

        MSTitle dwtitle;
        internal MSTitle DWTitle
        {
            get
            {
                // Created with this track on the first read and reused on every read after that.
                return dwtitle ?? (dwtitle = new MSTitle(this));
            }
        }

        public string Title { get; set; }
        public string Artists { get; set; }
        public string StreamUrl { get; set; }
        public string iTunesUrl { get; set; }
        public string PurchaseUrl { get; set; }

        public string ArtworkUrl { get; set; }

        public Action<Action<string>> GetArtworkUrl { get; set; }

        public string ExternalId { get; set; }

        public double Offset { get; set; }
        public int TrackNr { get; set; }
        public int? DiscNr { get; set; }
        public int? DiscNumber { get; set; }
        public int? TrackNumber { get; set; }

        public int Duration { get; set; }

        public DWAlbum Album { get; set; }

        public CMSListContent CMSListContent { get; set; }

        public bool IsLikable { get; set; }
        public bool IsSharable { get; set; }

        public Guid SourceId { get; set; }

        public string PublicationDateString { get; set; }
        public DateTime PublicationDate { get; set; }

        public DWTrack() { }

        /// <summary>
        /// The three lines a player shows: the title, the album's title and the artists. A title
        /// written as "Artist - Title" without artists of its own is split in two.
        /// </summary>
        internal void ParseTrackTitle(out string title, out string subTitle, out string artist)
        {
            title = Title ?? string.Empty;
            artist = Artists ?? string.Empty;
            subTitle = Album != null && Album.Title != null ? Album.Title : string.Empty;
            // Only the first " - " counts, found by ordinal comparison. Example: Title "Band X -
            // Song" with no artists gives dash 6, so artist becomes "Band X" and title becomes
            // "Song". Because dash must be above 0, a title that starts with " - " is left whole.
            var dash = title.IndexOf(" - ", StringComparison.Ordinal);
            if (artist.Length == 0 && dash > 0)
            {
                artist = title.Substring(0, dash).Trim();
                title = title.Substring(dash + 3).Trim();
            }
        }
        public DWTrack(CMSListContent content, DWAlbum album = null)
        {
            Album = album;
            Title = content.Name;
            StreamUrl = content.Url;
            ArtworkUrl = content.ImageId;
            TrackNr = content.Order;
            Artists = content.ExtraFields.TryGetWithDefault("Artiesten", string.Empty) as string;
            iTunesUrl = content.ExtraFields.TryGetWithDefault("iTunesURL", string.Empty) as string;
            PurchaseUrl = content.ExtraFields.TryGetWithDefault("PurchaseURL", string.Empty) as string;
            // A missing key yields the default 0. A string value is converted using the current
            // culture and throws FormatException if it is not numeric.
            Offset = Convert.ToDouble(content.ExtraFields.TryGetWithDefault("Offset", 0d));
            Duration = Convert.ToInt32(content.ExtraFields.TryGetWithDefault("Lengte", 0));
            // DiscNumber and TrackNumber are nullable, but the conversion always produces a
            // number, so missing fields become 0 rather than null. DiscNr is not set here.
            DiscNumber = Convert.ToInt32(content.ExtraFields.TryGetWithDefault("DiscNumber", 0));
            TrackNumber = Convert.ToInt32(content.ExtraFields.TryGetWithDefault("TrackNumber", 0));
            
            if (!string.IsNullOrEmpty(content.ExternalDataSourceID))
            {
                ExternalId = content.ExternalDataSourceID;
            }

            // The source content is kept on the track, and SourceId comes from its
            // ApplicationItemId.
            this.CMSListContent = content;
            SourceId = content.ApplicationItemId;
        }
    }
}
