/*
 * Data contracts for a Deezer radio and for a root object holding a list of radio tracks, all read
 * from JSON through DataMember names. DeezerTrackRootObject wraps the list under the data key, and
 * each DeezerRadioTrack nests its own artist and album objects. A track converts itself into
 * either a CMSListContent list row or a DWTrack with its DWAlbum attached. Both conversions read
 * through Artist, and GetAudioItem also reads through Album.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelvedor {
    [DataContract ()]
    internal sealed class DeezerRadio : DeezerBaseModel {
        string id;
        string title;
        string description;
        string pictureUrl;
        string type;

        public DeezerRadio () : base ()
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

        [DataMember (Name = "description")]
        public string Description {
            get { return description; }
            set { description = value; }
        }

        [DataMember (Name = "picture")]
        public string PictureUrl {
            get { return pictureUrl; }
            set { pictureUrl = value; }
        }

        [DataMember (Name = "type")]
        public string Type {
            get { return type; }
            set { type = value; }
        }
    }

    [DataContract ()]
    internal sealed class DeezerTrackRootObject : DeezerBaseModel {
        List <DeezerRadioTrack> tracks;

        public DeezerTrackRootObject () : base ()
        {
        }

        /// <summary>
        /// The property is named data like the JSON key, but the DataMember name is what maps it;
        /// an absent key leaves the list null.
        /// </summary>
        [DataMember (Name = "data")]
        public List <DeezerRadioTrack> data {
            get { return tracks; }
            set { tracks = value; }
        }
    }

    [DataContract ()]
    internal sealed class DeezerRadioTrack : DeezerBaseModel {
        string id;
        string title;
        string deezerUrl;
        uint   duration;
        string previewUrl;
        string streamHash;
        DeezerArtist artist;
        DeezerAlbum album;

        public DeezerRadioTrack () : base ()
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

        [DataMember (Name = "link")]
        public string DeezerUrl {
            get { return deezerUrl; }
            set { deezerUrl = value; }
        }

        [DataMember (Name = "duration")]
        public uint DurationInSeconds {
            get { return duration; }
            set { duration = value; }
        }

        [DataMember (Name = "preview")]
        public string PreviewUrl {
            get { return previewUrl; }
            set { previewUrl = value; }
        }

        [DataMember (Name = "stream")]
        public string StreamHash {
            get { return streamHash; }
            set { streamHash = value; }
        }

        [DataMember (Name = "artist")]
        public DeezerArtist Artist {
            get { return artist; }
            set { artist = value; }
        }

        [DataMember (Name = "album")]
        public DeezerAlbum Album {
            get { return album; }
            set { album = value; }
        }

        /// <summary>
        /// Builds a list row holding the name as "Artist - Title", the URL, the duration as m:ss,
        /// and the id, preview and stream values under fixed extra keys; Artist must be non-null.
        /// </summary>
        internal CMSListContent GetCMSListContent ()
        {
            var ret = new CMSListContent ();
            ret.Name        = String.Format ("{0} - {1}", Artist.Name, Title);
            ret.Url         = DeezerUrl;
            // Whole minutes come first, then the remaining seconds: 185 gives 3 minutes and 185 -
            // 180 = 5 seconds, padded to "3:05". Minutes are neither padded nor capped, so 3725
            // gives "62:05".
            uint durMins    = (uint)Math.Floor ((decimal)DurationInSeconds / 60);
            uint durSecs    = DurationInSeconds - (durMins * 60);
            ret.Description = String.Format ("{0}:{1}{2}", durMins, durSecs < 10 ? "0" : "", durSecs);
            ret.ExtraFields.Add ("DEEZER.TRACK.ID", Id);
            ret.ExtraFields.Add ("DEEZER.TRACK.PREVIEW", PreviewUrl);
            ret.ExtraFields.Add ("DEEZER.TRACK.STREAM", StreamHash);

            return ret;
        }

        /// <summary>
        /// Maps the track to a DWTrack with a DWAlbum attached; both Artist and Album must be
        /// non-null.
        /// </summary>
        internal DWTrack GetAudioItem ()
        {
            var ret = new DWTrack ();
            ret.Title = Title;
            ret.Duration = (int)DurationInSeconds;
            ret.Artists = Artist.Name;
            // Track artwork falls back to the artist picture when the album cover is null, but the
            // DWAlbum below takes the cover as it is and may stay null.
            ret.ArtworkUrl = Album.CoverUrl ?? Artist.PictureUrl;

            var album = new DWAlbum ();
            album.Title = Album.Title;
            album.Artists = Artist.Name;
            album.ArtworkUrl = Album.CoverUrl;
            ret.Album = album;
            return ret;
        }
    }
}
