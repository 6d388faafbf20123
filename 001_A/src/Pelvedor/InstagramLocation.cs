using System;
using System.Runtime.Serialization;
using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// The place an Instagram media item was tagged with, as the API sends it in "location" (null when untagged).
    /// </summary>
    [DataContract(Name = "Location")]
    [Preserve(AllMembers = true)]
    [Serializable]
    class InstagramLocation
    {
        [DataMember(Name = "id")]
        public string id { get; set; }

        [DataMember(Name = "name")]
        public string name { get; set; }

        [DataMember(Name = "latitude")]
        public double latitude { get; set; }

        [DataMember(Name = "longitude")]
        public double longitude { get; set; }
    }
}
