/*
 * Data contracts for an Instagram reply about one user. The root holds the meta code and a single
 * data object, not a list as in the search reply. Its counts field nests the media, followed_by
 * and follows totals.
 */
using System;
using System.Runtime.Serialization;
using Foundation;

namespace Pelvedor
{
    [Serializable]
    [Preserve(AllMembers=true)]
    [DataContract(Name="Counts")]
    class InstagramUserSelfCounts
    {
        [DataMember]
        public int media { get; set; }
        
        [DataMember]
        public int followed_by { get; set; }
        
        [DataMember]
        public int follows { get; set; }
    }
    
    [Serializable]
    [Preserve(AllMembers=true)]
    [DataContract(Name="data")]
    class InstagramUserSelfData
    {
        [DataMember]
        public string username { get; set; }
        
        [DataMember]
        public string bio { get; set; }
        
        [DataMember]
        public string website { get; set; }
        
        [DataMember]
        public string profile_picture { get; set; }
        
        [DataMember]
        public string full_name { get; set; }
        
        /// <summary>
        /// counts maps to a nested object. If the reply omits it, it stays null, so code that reads
        /// the totals has to check it first.
        /// </summary>
        [DataMember]
        public InstagramUserSelfCounts counts { get; set; }
        
        [DataMember]
        public string id { get; set; }
    }
    
    [Serializable]
    [Preserve(AllMembers=true)]
    [DataContract(Name="RootObject")]
    class InstagramUserSelfRootObject
    {
        [DataMember]
        public InstagramMetaData meta { get; set; }
        
        /// <summary>
        /// Here data is one object, so this root cannot read a reply whose data is an array.
        /// </summary>
        [DataMember]
        public InstagramUserSelfData data { get; set; }
    }
}
