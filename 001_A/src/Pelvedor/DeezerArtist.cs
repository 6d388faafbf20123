/*
 * Data contract for an artist object in a Deezer JSON response. Each private field is exposed
 * through a property whose DataMember name gives the JSON key it is read from and written to.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelvedor {
    /// <summary>
    /// Under DataContract only members marked DataMember are serialized, so the plain fields take
    /// part only through their properties.
    /// </summary>
    [DataContract ()]
    internal sealed class DeezerArtist : DeezerBaseModel {
        string id;
        string name;
        string deezerUrl;
        string pictureUrl;
        uint   nbAlbums;
        uint   nbFans;
        bool   radio;

        public DeezerArtist () : base ()
        {
        }

        [DataMember (Name = "id")]
        public string Id {
            get { return id; }
            set { id = value; }
        }

        [DataMember (Name = "name")]
        public string Name {
            get { return name; }
            set { name = value; }
        }

        [DataMember (Name = "link")]
        public string DeezerUrl {
            get { return deezerUrl; }
            set { deezerUrl = value; }
        }

        [DataMember (Name = "picture")]
        public string PictureUrl {
            get { return pictureUrl; }
            set { pictureUrl = value; }
        }

        /// <summary>
        /// The snake_case keys nb_album and nb_fans map to the counts, and a key absent from the
        /// JSON leaves its count at 0.
        /// </summary>
        [DataMember (Name = "nb_album")]
        public uint NumberOfAlbums {
            get { return nbAlbums; }
            set { nbAlbums = value; }
        }

        [DataMember (Name = "nb_fans")]
        public uint NumberOfFans {
            get { return nbFans; }
            set { nbFans = value; }
        }

        [DataMember (Name = "radio")]
        public bool RadioAvailable {
            get { return radio; }
            set { radio = value; }
        }
    }
}
