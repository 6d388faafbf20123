/*
 * Data contracts for an Instagram API error reply: a root whose meta carries the error type, a
 * numeric code and a message. Preserve keeps every member through linking, so deserialization can
 * still set them.
 */
using System;
using System.Runtime.Serialization;
using Foundation;

namespace Pelvedor
{
    [Serializable]
    [Preserve(AllMembers=true)]
    [DataContract(Name="Meta")]
    public class InstagramErrorMeta
    {
        [DataMember]
        public string error_type { get; set; }

        [DataMember]
        public int code { get; set; }

        [DataMember]
        public string error_message { get; set; }
    }
    
    [Serializable]
    [Preserve(AllMembers=true)]
    [DataContract(Name="RootObject")]
    public class InstagramErrorRootObject
    {
        [DataMember]
        public InstagramErrorMeta meta { get; set; }
    }
}
