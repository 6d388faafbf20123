/*
 * Data-contract classes that mirror a JSON response shaped like a paged Vimeo video list, so a
 * DataContract-based serializer can fill them. VimeoRootObject is the entry point: it carries the
 * counts, a VimeoPaging block and a list of VimeoObject entries, each with VimeoPictures (a list
 * of VimeoSize renditions) and VimeoStats. VimeoUser links to VimeoMetadata, which splits into
 * VimeoConnections and VimeoInteractions. No DataMember sets a Name, so each lower-case property
 * name must match its JSON key exactly. Preserve(AllMembers = true) keeps the Xamarin linker from
 * stripping the properties, which are only reached by reflection.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// Links to neighbouring pages of the same result set; a null next can mark the last page.
    /// </summary>
    [DataContract(),Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
    public class VimeoPaging
    {
        [DataMember()]
        public string next { get; set; }

        /// <summary>
        /// Typed object rather than string so that both a JSON null and a link string deserialize
        /// without error.
        /// </summary>
        [DataMember()]
        public object previous { get; set; }

        [DataMember()]
        public string first { get; set; }

        [DataMember()]
        public string last { get; set; }
    }

    [DataContract(), Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
    public class VimeoPrivacy
    {
        [DataMember()]
        public string view { get; set; }

        [DataMember()]
        public string embed { get; set; }

        [DataMember()]
        public bool download { get; set; }

        [DataMember()]
        public bool add { get; set; }

        [DataMember()]
        public string comments { get; set; }
    }

    /// <summary>
    /// One rendition of a picture, with its pixel size and its own link.
    /// </summary>
    [DataContract(), Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
    public class VimeoSize
    {
        [DataMember()]
        public int width { get; set; }

        [DataMember()]
        public int height { get; set; }

        [DataMember()]
        public string link { get; set; }
    }

    [DataContract(), Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
    public class VimeoPictures
    {
        [DataMember()]
        public string uri { get; set; }

        [DataMember()]
        public bool active { get; set; }

        /// <summary>
        /// Stays null when the key is absent, so callers must check before iterating.
        /// </summary>
        [DataMember()]
        public List<VimeoSize> sizes { get; set; }
    }

    [DataContract(), Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
    public class VimeoStats
    {
        /// <summary>
        /// Nullable so that a missing or null count stays null instead of becoming 0.
        /// </summary>
        [DataMember()]
        public int? plays { get; set; }
    }

    /// <summary>
    /// Each related collection is described by the same uri, options and total shape.
    /// </summary>
    [DataContract(), Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
    public class VimeoConnections
    {
        [DataMember()]
        public VimeoConnectionObject comments { get; set; }

        [DataMember()]
        public VimeoConnectionObject credits { get; set; }

        [DataMember()]
        public VimeoConnectionObject likes { get; set; }

        [DataMember()]
        public VimeoConnectionObject pictures { get; set; }

        [DataMember()]
        public VimeoConnectionObject texttracks { get; set; }

        [DataMember()]
        public VimeoConnectionObject activities { get; set; }

        [DataMember()]
        public VimeoConnectionObject albums { get; set; }

        [DataMember()]
        public VimeoConnectionObject channels { get; set; }

        [DataMember()]
        public VimeoConnectionObject feed { get; set; }

        [DataMember()]
        public VimeoConnectionObject followers { get; set; }

        [DataMember()]
        public VimeoConnectionObject following { get; set; }

        [DataMember()]
        public VimeoConnectionObject groups { get; set; }

        [DataMember()]
        public VimeoConnectionObject portfolios { get; set; }

        [DataMember()]
        public VimeoConnectionObject videos { get; set; }

        [DataMember()]
        public VimeoConnectionObject shared { get; set; }
    }

    [DataContract(), Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
    public class VimeoInteractions
    {
        [DataMember()]
        public VimeoInteractionInfo watchlater { get; set; }

        [DataMember()]
        public VimeoInteractionInfo like { get; set; }
    }

    [DataContract(), Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
    public class VimeoMetadata
    {
        [DataMember()]
        public VimeoConnections connections { get; set; }

        [DataMember()]
        public VimeoInteractions interactions { get; set; }
    }

    [DataContract(), Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
    public class VimeoConnectionObject
    {
        [DataMember()]
        public string uri { get; set; }

        [DataMember()]
        public List<string> options { get; set; }

        /// <summary>
        /// Nullable for the same reason as plays: an absent total is not the same as zero.
        /// </summary>
        [DataMember()]
        public int? total { get; set; }
    }

    [DataContract(), Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
    public class VimeoInteractionInfo
    {
        [DataMember()]
        public bool added { get; set; }

        /// <summary>
        /// Typed object because the value may be null or a string; it is not parsed into a date
        /// here.
        /// </summary>
        [DataMember()]
        public object added_time { get; set; }

        [DataMember()]
        public string uri { get; set; }
    }

    /// <summary>
    /// Holds account details; pictures and metadata reuse the same types as the video entries.
    /// </summary>
    [DataContract(), Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
    public class VimeoUser
    {
        [DataMember()]
        public string uri { get; set; }

        [DataMember()]
        public string name { get; set; }

        [DataMember()]
        public string link { get; set; }

        [DataMember()]
        public string location { get; set; }

        [DataMember()]
        public object bio { get; set; }

        /// <summary>
        /// Kept as raw text; any date parsing has to happen in the caller.
        /// </summary>
        [DataMember()]
        public string created_time { get; set; }

        [DataMember()]
        public string account { get; set; }

        [DataMember()]
        public VimeoPictures pictures { get; set; }

        [DataMember()]
        public List<object> websites { get; set; }

        [DataMember()]
        public VimeoMetadata metadata { get; set; }
    }

    /// <summary>
    /// A single video entry within the data list of VimeoRootObject.
    /// </summary>
    [DataContract(), Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
    public class VimeoObject
    {
        [DataMember()]
        public string uri { get; set; }

        [DataMember()]
        public string name { get; set; }

        [DataMember()]
        public string description { get; set; }

        [DataMember()]
        public string link { get; set; }

        /// <summary>
        /// Non-nullable, so a missing duration reads as 0 rather than null; the same holds for
        /// width and height.
        /// </summary>
        [DataMember()]
        public int duration { get; set; }

        [DataMember()]
        public int width { get; set; }

        [DataMember()]
        public int height { get; set; }

        [DataMember()]
        public string created_time { get; set; }

        [DataMember()]
        public string modified_time { get; set; }

        [DataMember()]
        public VimeoPictures pictures { get; set; }
        
        [DataMember()]
        public VimeoStats stats { get; set; }
    }

    /// <summary>
    /// Top-level response; deserialize into this type and read data for the entries.
    /// </summary>
    [DataContract(), Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
    public class VimeoRootObject
    {
        [DataMember()]
        public int total { get; set; }

        /// <summary>
        /// page and per_page together locate this batch within total, for example page 2 with 25
        /// per page covers items 26 to 50.
        /// </summary>
        [DataMember()]
        public int page { get; set; }

        [DataMember()]
        public int per_page { get; set; }

        [DataMember()]
        public VimeoPaging paging { get; set; }

        /// <summary>
        /// Null if the response has no data key; an empty list means a valid page with no entries.
        /// </summary>
        [DataMember()]
        public List<VimeoObject> data { get; set; }
    }
}
