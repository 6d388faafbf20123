/*
 * Property-only classes whose lowercase, underscore-separated names are the field names they
 * carry, so renaming a property changes the field it maps to. Users holds a list under data, and
 * SummaryObj nests Summary, so a count sits at summary.total_count. Preserve(AllMembers = true)
 * keeps the linker from stripping members that are only reached by reflection.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Foundation;
namespace FacebookModel
{
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Users
    {
        /// <summary>
        /// The list of User entries sits under the key data.
        /// </summary>
        public List<User> data { get; set; }
    }

    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    [DataContract]
    class Cover
    {
        /// <summary>
        /// With [DataContract], only members marked [DataMember] take part in serialization, and
        /// with no Name given each one uses its property name.
        /// </summary>
        [DataMember]
        public string cover_id { get; set; }
        [DataMember]
        public string source { get; set; }
        /// <summary>
        /// Held as an int, unlike the string identifiers beside it.
        /// </summary>
        [DataMember]
        public int offset_y { get; set; }
    }
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Cover_Photo
    {
        public string id { get; set; }
    }
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Action
    {
        public string name { get; set; }
        public string link { get; set; }
    }
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Location
    {
        public string street { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        public string state { get; set; }
        public string zip { get; set; }
        /// <summary>
        /// Coordinates are doubles, so a value that is absent still reads as 0.
        /// </summary>
        public double latitude { get; set; }
        public double longitude { get; set; }
    }

    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class LikeInfo
    {
        public bool can_like { get; set; }
        public int like_count { get; set; }
        public bool user_likes { get; set; }
    }

    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class CommentInfo
    {
        public bool can_comment { get; set; }
        public int comment_count { get; set; }
    }

    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Place
    {
        public string id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Nests a full Location rather than flat address fields.
        /// </summary>
        public Location location { get; set; }
    }

    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Likes
    {
        public bool user_likes { get; set; }
        public int count { get; set; }
    }
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Privacy
    {
        public string description { get; set; }
        public string value { get; set; }
    }

    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Venue
    {
        public string street { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string country { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
    }

    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    [DataContract]
    public class Summary
    {
        [DataMember]
        public int total_count { get; set; }
    }

    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    [DataContract]
    public class SummaryObj
    {
        [DataMember]
        public Summary summary { get; set; }
    }
}
