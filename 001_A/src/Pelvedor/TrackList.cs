/*
 * Holds a list of tracks together with album-style details such as title, artists, links, release
 * date and label. One constructor copies those details from a CMS content item. Every IList member
 * passes straight through to a private List, so order, duplicates and nulls behave as in List<T>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Pelvedor
{
    /// <summary>
    /// The debugger shows the title and the track count, for example "Live: tracks:12".
    /// </summary>
    [DebuggerDisplay( "{Title}: tracks:{Count}" )]
    internal sealed class TrackList : IList<DWTrack>
    {

        public TrackList() { tracks = new List<DWTrack>(); }
        /// <summary>
        /// content must not be null, since its members are read directly.
        /// </summary>
        public TrackList(Pelvedor.CMSListContent content)
        {
            this.tracks = new List<DWTrack>();
            this.Title = content.Name;
            this.StreamUrl = content.Url;
            this.ArtworkUrl = content.ImageId;
            // Extra fields fall back to an empty string when the key is absent; a stored value
            // that is not a string becomes null through the as cast.
            this.Artists = DataExtensions.TryGetWithDefault<string, object>( content.ExtraFields, "Artists", string.Empty ) as string;
            this.iTunesUrl = DataExtensions.TryGetWithDefault<string, object>( content.ExtraFields, "iTunesUrl", string.Empty ) as string;
            this.PurchaseUrl = DataExtensions.TryGetWithDefault<string, object>( content.ExtraFields, "PurchaseUrl", string.Empty ) as string;
            this.ReleaseData = content.PublishDateTime;
            this.RecordLabel = DataExtensions.TryGetWithDefault<string, object>( content.ExtraFields, "RecordLabel", string.Empty ) as string;
            // ExternalId stays null unless the source id is non-empty, so an empty id is never
            // copied.
            if ( !string.IsNullOrEmpty( content.ExternalDataSourceID ) )
            {
                this.ExternalId = content.ExternalDataSourceID;
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }
        public string Artists {
            get
            {
                return this.artists;
            }
            set
            {
                this.artists = value;
            }
        }
        public string StreamUrl {
            get
            {
                return this.streamUrl;
            }
            set
            {
                this.streamUrl = value;
            }
        }
        public string iTunesUrl {
            get
            {
                return this.itunesUrl;
            }
            set
            {
                this.itunesUrl = value;
            }
        }
        public string PurchaseUrl {
            get
            {
                return this.purchaseUrl;
            }
            set
            {
                this.purchaseUrl = value;
            }
        }
        public string ArtworkUrl {
            get
            {
                return this.artworkUrl;
            }
            set
            {
                this.artworkUrl = value;
            }
        }
        public string ExternalId {
            get {
                return this.externalId;
            }
            set {
                this.externalId = value;
            }
        }
        /// <summary>
        /// Comes from the item's PublishDateTime and may be null.
        /// </summary>
        public DateTime? ReleaseData
        {
            get
            {
                return this.releaseData;
            }
            set
            {
                this.releaseData = value;
            }
        }

        public string RecordLabel {
            get
            {
                return this.recordLabel;
            }
            set
            {
                this.recordLabel = value;
            }
        }

        public int IndexOf( DWTrack item )
        {
            return this.tracks.IndexOf( item );
        }

        public void Insert( int index, DWTrack item )
        {
            this.tracks.Insert( index, item );
        }

        public void RemoveAt(int index)
        {
            this.tracks.RemoveAt( index );
        }

        /// <summary>
        /// Adds items one at a time through Add, in the order the sequence yields them; a null
        /// sequence throws as soon as foreach starts.
        /// </summary>
        public void AddRange(IEnumerable<DWTrack> items)
        {
            foreach (var item in items)
            {
                this.Add(item);
            }
        }
        /// <summary>
        /// The index must run from 0 to Count - 1, or the inner List throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public DWTrack this[int index]
        {
            get
            {
                return this.tracks[index];
            }
            set
            {
                this.tracks[index] = value;
            }
        }

        public void Add( DWTrack item )
        {
            this.tracks.Add( item );
        }

        public void Clear()
        {
            this.tracks.Clear();
        }

        /// <summary>
        /// Contains, IndexOf and Remove use DWTrack's default equality. Remove drops only the first
        /// match and returns false when there is none.
        /// </summary>
        public bool Contains( DWTrack item )
        {
            return this.tracks.Contains( item );
        }

        public void CopyTo( DWTrack[] array, int arrayIndex )
        {
            this.tracks.CopyTo( array, arrayIndex );
        }

        public int Count {
            get
            {
                return this.tracks.Count;
            }
        }

        /// <summary>
        /// The list is always writable: every mutating member changes the inner list directly.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove( DWTrack item )
        {
            return this.tracks.Remove( item );
        }

        /// <summary>
        /// Changing the list while enumerating makes the List enumerator throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<DWTrack> GetEnumerator()
        {
            return this.tracks.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.tracks.GetEnumerator();
        }

        /// <summary>
        /// Both constructors create this list, so it is never null for a constructed instance.
        /// </summary>
        private List<DWTrack> tracks;
        private string title;
        private string artists;
        private string streamUrl;
        private string itunesUrl;
        private string purchaseUrl;
        private string artworkUrl;
        private string externalId;
        private DateTime? releaseData;
        private System.String recordLabel;

    }
}
