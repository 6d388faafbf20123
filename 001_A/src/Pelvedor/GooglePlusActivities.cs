/*
 * Data contracts for Google+ activity, comment and error JSON responses, each nested under a root
 * object. The activity root holds paging data and a list of GooglePlusActivityItem.
 * GooglePlusObject holds counts for replies, plusoners and resharers, a list of attachments and an
 * actor. The comment root holds GooglePlusCommentItem entries, each with an actor, a content
 * object, reply targets and a plusoner count, while errors map to GLPErrorResponse. Properties
 * carry no DataMember names, so their lowercase names are the member names matched against JSON
 * keys, and only published is parsed on input.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using A;

// Its own namespace: the comment classes below are named Image, Actor and Object, which inside namespace
// Pelvedor would hide System.Object (and the like) from every file of the namespace.
namespace Pelvedor.GooglePlus {
    /// <summary>
    /// Each class carries both Serializable, for runtime field serialization, and DataContract,
    /// whose Name sets a contract name apart from the class name; several classes here share
    /// contract names such as Actor, Image, Object, Plusoners and RootObject.
    /// </summary>
    [Serializable]
    [DataContract (Name = "Actor")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusActor
    {
        [DataMember]
        public string id { get; set; }

        [DataMember]
        public string displayName { get; set; }

        [DataMember]
        public string url { get; set; }

        [DataMember]
        public GooglePlusImage image { get; set; }
    }

    [Serializable]
    [DataContract (Name = "Replies")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusActivityReplies
    {
        /// <summary>
        /// Replies, plusoners and resharers each carry a total count and a selfLink, and an absent
        /// totalItems reads 0.
        /// </summary>
        [DataMember]
        public int totalItems { get; set; }

        [DataMember]
        public string selfLink { get; set; }
    }

    [Serializable]
    [DataContract (Name = "Plusoners")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusPlusoners
    {
        [DataMember]
        public int totalItems { get; set; }

        [DataMember]
        public string selfLink { get; set; }
    }

    [Serializable]
    [DataContract (Name = "Resharers")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusResharers
    {
        [DataMember]
        public int totalItems { get; set; }

        [DataMember]
        public string selfLink { get; set; }
    }

    /// <summary>
    /// Although its contract name is Image, this class is GooglePlusPhoto in code, holding url,
    /// type and pixel height and width; the attachment's image and fullImage and each thumbnail's
    /// image use it.
    /// </summary>
    [Serializable]
    [DataContract (Name = "Image")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusPhoto
    {
        [DataMember]
        public string url { get; set; }

        [DataMember]
        public string type { get; set; }

        [DataMember]
        public int height { get; set; }

        [DataMember]
        public int width { get; set; }
    }

    [Serializable]
    [DataContract (Name = "Embed")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusEmbed
    {
        [DataMember]
        public string url { get; set; }

        [DataMember]
        public string type { get; set; }
    }

    [Serializable]
    [DataContract (Name = "Thumbnails")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusThumbnail
    {
        [DataMember]
        public string url { get; set; }

        [DataMember]
        public string description { get; set; }

        [DataMember]
        public GooglePlusPhoto image { get; set; }
    }

    [Serializable]
    [DataContract (Name = "Attachment")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusAttachment
    {
        [DataMember]
        public string objectType { get; set; }

        [DataMember]
        public string displayName { get; set; }

        [DataMember]
        public string content { get; set; }

        [DataMember]
        public string url { get; set; }

        [DataMember]
        public GooglePlusPhoto image { get; set; }

        [DataMember]
        public GooglePlusEmbed embed { get; set; }

        [DataMember]
        public string id { get; set; }

        [DataMember]
        public List <GooglePlusThumbnail> thumbnails { get; set; }

        [DataMember]
        public GooglePlusPhoto fullImage { get; set; }
    }

    [Serializable]
    [DataContract (Name = "Object")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusObject
    {
        [DataMember]
        public string objectType { get; set; }

        [DataMember]
        public string content { get; set; }

        [DataMember]
        public string url { get; set; }

        [DataMember]
        public GooglePlusActivityReplies replies { get; set; }

        [DataMember]
        public GooglePlusPlusoners plusoners { get; set; }

        [DataMember]
        public GooglePlusResharers resharers { get; set; }

        [DataMember]
        public List <GooglePlusAttachment> attachments { get; set; }

        [DataMember]
        public string id { get; set; }

        [DataMember]
        public GooglePlusActor actor { get; set; }

        /// <summary>
        /// Computed rather than read or written, since IgnoreDataMember keeps it out of the
        /// contract. A null list and an empty list both give false, so callers can test this
        /// instead of checking attachments for null.
        /// </summary>
        [IgnoreDataMember]
        public bool HasAttachments {
            get {
                if (attachments == null)
                    return false;

                return attachments.Count > 0;
            }
        }
    }

    [Serializable]
    [DataContract (Name = "Provider")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusProvider
    {
        [DataMember]
        public string title { get; set; }
    }

    [Serializable]
    [DataContract (Name = "Type")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusType
    {
        [DataMember]
        public string type { get; set; }
    }

    [Serializable]
    [DataContract (Name = "Access")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusAccess
    {
        [DataMember]
        public string kind { get; set; }

        [DataMember]
        public string description { get; set; }

        /// <summary>
        /// Access lists its entries as GooglePlusType objects, each wrapping a single type string.
        /// </summary>
        [DataMember]
        public List <GooglePlusType> items { get; set; }
    }

    [Serializable]
    [DataContract (Name = "RootObject")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusActivityRootObject
    {
        [DataMember]
        public string kind { get; set; }

        [DataMember]
        public string etag { get; set; }

        /// <summary>
        /// Kept as the raw string from the response, and it stays null when the key is absent.
        /// </summary>
        [DataMember]
        public string nextPageToken { get; set; }

        [DataMember]
        public string title { get; set; }

        [DataMember]
        public string updated { get; set; }

        [DataMember]
        public List <GooglePlusActivityItem> items { get; set; }
    }

    /// <summary>
    /// Image and Actor below are lighter versions of GooglePlusPhoto and GooglePlusActor used by
    /// comment items: Image holds only a url, and Actor nests this Image rather than
    /// GooglePlusImage.
    /// </summary>
    [Serializable]
    [DataContract (Name = "Image")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class Image
    {
        [DataMember]
        public string url { get; set; }
    }

    [Serializable]
    [DataContract (Name = "Actor")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class Actor
    {
        [DataMember]
        public string id { get; set; }

        [DataMember]
        public string displayName { get; set; }

        [DataMember]
        public string url { get; set; }

        [DataMember]
        public Image image { get; set; }
    }

    /// <summary>
    /// Inside this namespace, the simple name Object means this class, not System.Object. The
    /// keyword object still means System.Object.
    /// </summary>
    [Serializable]
    [DataContract (Name = "Object")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class Object
    {
        /// <summary>
        /// Only the type and the content text of a comment are kept.
        /// </summary>
        [DataMember]
        public string objectType { get; set; }

        [DataMember]
        public string content { get; set; }
    }

    [Serializable]
    [DataContract (Name = "InReplyTo")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class InReplyTo
    {
        [DataMember]
        public string id { get; set; }

        [DataMember]
        public string url { get; set; }
    }

    [Serializable]
    [DataContract (Name = "Plusoners")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class Plusoners
    {
        /// <summary>
        /// Unlike GooglePlusPlusoners, this holds only the count and no selfLink.
        /// </summary>
        [DataMember]
        public int totalItems { get; set; }
    }

    [Serializable]
    [DataContract (Name = "Item")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusCommentItem
    {
        /// <summary>
        /// Holds the raw published text, so the property returns exactly what was set.
        /// </summary>
        string _published;

        public GooglePlusCommentItem () : base ()
        {
        }

        [DataMember]
        public string kind { get; set; }

        [DataMember]
        public string etag { get; set; }

        [DataMember]
        public string verb { get; set; }

        [DataMember]
        public string id { get; set; }

        [DataMember]
        public string published {
            get { return _published; }
            // Setting published also tries to parse the value into Date. A parsable value
            // overwrites Date, while an unparsable one leaves Date as it was, which is MinValue if
            // nothing has parsed before.
            set {
                _published = value;

                DateTime date;
                // DateTime.TryParse uses the current culture, and an ISO 8601 value carrying a Z
                // suffix or an offset comes back converted to local time.
                if (DateTime.TryParse (value, out date))
                    Date = date;
            }
        }

        /// <summary>
        /// A plain field without DataMember, so it is not part of the contract and is set in this
        /// class only by the published setter. MinValue marks that no date has been parsed, and
        /// default(DateTime) is the same value, so the mark holds even when a serializer skips the
        /// initializer.
        /// </summary>
        public DateTime Date = DateTime.MinValue;

        [DataMember]
        public string updated { get; set; }

        [DataMember]
        public Actor actor { get; set; }

        /// <summary>
        /// The verbatim @ lets the keyword serve as a name; the member name is object without the
        /// @, and the type is this namespace's Object class.
        /// </summary>
        [DataMember]
        public Object @object { get; set; }

        [DataMember]
        public string selfLink { get; set; }

        /// <summary>
        /// Kept as a list, so a comment can name more than one reply target, and it stays null when
        /// the key is absent.
        /// </summary>
        [DataMember]
        public List <InReplyTo> inReplyTo { get; set; }

        [DataMember]
        public Plusoners plusoners { get; set; }
    }

    [Serializable]
    [DataContract (Name = "RootObject")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GooglePlusCommentsRootObject
    {
        [DataMember]
        public string kind { get; set; }

        [DataMember]
        public string etag { get; set; }

        [DataMember]
        public string title { get; set; }

        [DataMember]
        public List <GooglePlusCommentItem> items { get; set; }
    }

    [Serializable]
    [DataContract (Name = "Errors")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GLPInternalError
    {
        public GLPInternalError () : base ()
        {
        }

        [DataMember]
        public string domain { get; set; }

        [DataMember]
        public string reason { get; set; }

        [DataMember]
        public string message { get; set; }

        [DataMember]
        public string extendedHelp { get; set; }
    }

    /// <summary>
    /// Top-level error shape: a numeric code, a message, and a list of per-error details, each with
    /// a domain, reason, message and extendedHelp.
    /// </summary>
    [Serializable]
    [DataContract (Name = "Error")]
    [Pelvedor.Preserve (AllMembers = true)]
    internal sealed class GLPErrorResponse
    {
        public GLPErrorResponse () : base ()
        {
        }

        [DataMember]
        public List <GLPInternalError> errors { get; set; }

        [DataMember]
        public int code { get; set; }

        [DataMember]
        public string message { get; set; }
    }
}
