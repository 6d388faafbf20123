/*
 * Data contracts for an Instagram user search reply: a meta object with the status code and a list
 * of matching users, each carrying profile fields. InstagramMetaData holds only the code and is
 * also used by the single-user reply.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Foundation;

namespace Pelvedor
{
    [Serializable, Preserve(AllMembers=true)]
    [DataContract(Name="Meta")]
    class InstagramMetaData
    {
        [DataMember]
        public int code { get; set; }
    }
    
    [Serializable, Preserve(AllMembers=true)]
    [DataContract(Name="Data")]
    class InstagramUserSearchData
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
        /// The user id is kept as a string, so no numeric conversion or range limit applies to it.
        /// </summary>
        [DataMember]
        public string id { get; set; }
    }
    
    [Serializable, Preserve(AllMembers=true)]
    [DataContract(Name="RootObject")]
    class InstagramUserSearchRootObject
    {
        [DataMember]
        public InstagramMetaData meta { get; set; }
        
        [DataMember]
        public List<InstagramUserSearchData> data { get; set; }
    }
}
