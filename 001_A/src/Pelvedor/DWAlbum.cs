/*
 * An album that is itself its own track list: metadata properties plus a private List<DWTrack> to
 * which every IList, ICollection and IEnumerable member forwards unchanged. It is built either
 * empty or from a CMSListContent, reading the name, URL, image id, publish time and several extra
 * fields. Adding a track here does not set that track's Album; the DWTrack constructor takes the
 * album for that purpose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Pelvedor
{
    [DebuggerDisplay("{Title}: tracks:{Count}")]
    class DWAlbum : IList<DWTrack>
    {
        public string Title { get; set; }
        public string Artists { get; set; }
        public string StreamUrl { get; set; }
        public string iTunesUrl { get; set; }
        public string PurchaseUrl { get; set; }
        public string ArtworkUrl { get; set; }
        public string ExternalId { get; set; }
        public DateTime? ReleaseData { get; set; }
        public string RecordLabel { get; set; }

        /// <summary>
        /// Both constructors create this list, so it is never null during the album's lifetime.
        /// </summary>
        private List<DWTrack> tracks;
        public DWAlbum()
        {
            tracks = new List<DWTrack>();
        }

        public DWAlbum(CMSListContent content)
        {
            tracks = new List<DWTrack>();

            Title = content.Name;
            StreamUrl = content.Url;
            ArtworkUrl = content.ImageId;
            // TryGetWithDefault is given string.Empty as its fallback. The "as string" cast turns
            // any stored value that is not a string into null rather than into text.
            Artists = content.ExtraFields.TryGetWithDefault("Artiesten", string.Empty) as string;
            iTunesUrl = content.ExtraFields.TryGetWithDefault("iTunesURL", string.Empty) as string;
            PurchaseUrl = content.ExtraFields.TryGetWithDefault("PurchaseURL", string.Empty) as string;
            ReleaseData = content.PublishDateTime;
            RecordLabel = content.ExtraFields.TryGetWithDefault("RecordLabel", string.Empty) as string;

            // ExternalId is set only when the source id is non-empty; otherwise it stays null.
            if (!string.IsNullOrEmpty(content.ExternalDataSourceID))
            {
                ExternalId = content.ExternalDataSourceID;
            }
        }

        #region IList<DWTrack> Members

        public int IndexOf(DWTrack item)
        {
            return tracks.IndexOf(item);
        }

        public void Insert(int index, DWTrack item)
        {
            tracks.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            tracks.RemoveAt(index);
        }

        /// <summary>
        /// The parameter shadows the tracks field, so the loop enumerates the argument while Add
        /// appends to the field in order. Passing this album to itself would enumerate the backing
        /// list while adding to it, and List's enumerator rejects that with
        /// InvalidOperationException.
        /// </summary>
        public void AddRange(IEnumerable<DWTrack> tracks)
        {
            foreach (var t in tracks)
            {
                Add(t);
            }
        }

        public DWTrack this[int index]
        {
            get
            {
                return tracks[index];
            }
            set
            {
                tracks[index] = value;
            }
        }

        #endregion

        #region ICollection<DWTrack> Members

        public void Add(DWTrack item)
        {
            tracks.Add(item);
        }

        public void Clear()
        {
            tracks.Clear();
        }

        /// <summary>
        /// DWTrack does not override Equals, so Contains, IndexOf and Remove match tracks by
        /// reference.
        /// </summary>
        public bool Contains(DWTrack item)
        {
            return tracks.Contains(item);
        }

        public void CopyTo(DWTrack[] array, int arrayIndex)
        {
            tracks.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return tracks.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(DWTrack item)
        {
            return tracks.Remove(item);
        }

        #endregion

        #region IEnumerable<DWTrack> Members

        public IEnumerator<DWTrack> GetEnumerator()
        {
            return tracks.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return tracks.GetEnumerator();
        }

        #endregion
    }
}
