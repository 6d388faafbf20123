using System.Runtime.Serialization;

namespace Pelvedor {
    /// <summary>
    /// Album of a track as returned by Deezer. Each DataMember name is the JSON key it is read
    /// from, as in DeezerArtist.
    /// </summary>
    [DataContract ()]
    internal sealed class DeezerAlbum : DeezerBaseModel {
        string id;
        string title;
        string coverUrl;

        public DeezerAlbum () : base ()
        {
        }

        [DataMember (Name = "id")]
        public string Id {
            get { return id; }
            set { id = value; }
        }

        [DataMember (Name = "title")]
        public string Title {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// The album cover is read from the "cover" key; it stays null when the album has none.
        /// </summary>
        [DataMember (Name = "cover")]
        public string CoverUrl {
            get { return coverUrl; }
            set { coverUrl = value; }
        }
    }
}
