/*
 * Data contracts for Instagram paging fields and comment blocks. Every cursor value and URL stays
 * a string. InstagramComments holds a reported count alongside the list of Caption entries that
 * the reply contains.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Foundation;

namespace Pelvedor
{
    [Serializable]
    [Preserve(AllMembers=true)]
    [DataContract(Name="Pagination")]
    class InstagramPagination {
        
        [DataMember]
        public string next_url { get; set; }
        
        [DataMember]
        public string next_max_id { get; set; }
        
        [DataMember]
        public string next_max_tag_id { get; set; }
        
        [DataMember]
        public string deprecation_warning { get; set; }
        
        [DataMember]
        public string next_min_id { get; set; }
        
        [DataMember]
        public string min_tag_id { get; set; }
    }
    
    [Serializable]
    [Preserve(AllMembers=true)]
    [DataContract(Name="Comments")]
    class InstagramComments {
        
        [DataMember(Name="count")]
        public int count { get; set; }
        
        [DataMember(Name="data")]
        public List<Caption> data { get; set; }
        
        /// <summary>
        /// This property has no DataMember, so it sits outside the contract and deserialization
        /// leaves it false.
        /// </summary>
        public bool can_comment { get; set; }
    }
}
