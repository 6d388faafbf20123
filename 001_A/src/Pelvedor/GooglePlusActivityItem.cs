using System;
using System.Runtime.Serialization;


namespace Pelvedor.GooglePlus {
    /// <summary>
    /// One activity of a Google+ activity list (GooglePlusActivityRootObject.items). As with the other
    /// classes of GooglePlusActivities.cs, the member names are the JSON keys.
    /// </summary>
    [Serializable]
    [DataContract (Name = "Item")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusActivityItem
    {
        [DataMember]
        public string kind { get; set; }

        [DataMember]
        public string title { get; set; }

        /// <summary>
        /// Kept as the raw string, as GooglePlusActivityRootObject.updated is.
        /// </summary>
        [DataMember]
        public string published { get; set; }

        [DataMember]
        public string updated { get; set; }

        [DataMember]
        public string id { get; set; }

        [DataMember]
        public string url { get; set; }

        [DataMember]
        public GooglePlusActor actor { get; set; }

        [DataMember]
        public string verb { get; set; }

        [DataMember]
        public GooglePlusObject @object { get; set; }

        [DataMember]
        public GooglePlusProvider provider { get; set; }

        [DataMember]
        public GooglePlusAccess access { get; set; }
    }
}
