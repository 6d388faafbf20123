/*
 * Holds one set record read from JSON. Json.NET builds it through the internal parameterless
 * constructor, then fills each internal property whose DataMember name matches a key in the
 * incoming object. Each property only reads or writes its private backing field, with no checks. A
 * field keeps its default value (0, false or null) when its key is absent. The nested user object
 * and the tracks array become an SCUser and a list of SCTrack through the same serializer.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// With DataContract on the class, Json.NET serializes only members marked DataMember, and it
    /// includes them even though they are internal. The unmarked private fields below are never
    /// mapped directly.
    /// </summary>
    [DataContract]
    sealed class SCSet
    {
        /// <summary>
        /// The field names mirror the snake_case JSON keys, but only the DataMember names on the
        /// properties decide the mapping, so renaming a field does not change which key fills it.
        /// </summary>
        int id;
        string created_at;
        int user_id;
        int duration;
        string sharing;
        string tag_list;
        string permalink;
        string description;
        bool streamable;
        bool downloadable;
        string genre;
        string release;
        string purchase_url;
        string label_name;
        string type;
        string playlist_type;
        string ean;
        string title;
        string license;
        string uri;
	string permalink_url;
        string artwork_url;
        SCUser user;
        List<SCTrack> tracks;

        /// <summary>
        /// JsonConstructor lets Json.NET call this non-public constructor. It leaves every field at
        /// its default until the matching properties are set.
        /// </summary>
        [JsonConstructor]
        internal SCSet() { }

        /// <summary>
        /// With default serializer settings, a JSON key that matches no DataMember name is skipped,
        /// and a missing key leaves its property at the default rather than raising an error.
        /// </summary>
        [DataMember(Name = "id")]
        internal int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// The creation time stays the raw JSON string, and no date parsing happens here.
        /// </summary>
        [DataMember(Name = "created_at")]
        internal string CreatedAt
        {
            get { return created_at; }
            set { created_at = value; }
        }
        
        [DataMember(Name = "user_id")]
        internal int UserID
        {
            get { return user_id; }
            set { user_id = value; }
        }
        
        [DataMember(Name = "duration")]
        internal int Duration
        {
            get { return duration; }
            set { duration = value; }
        }
        
        [DataMember(Name = "sharing")]
        internal string Sharing
        {
            get { return sharing; }
            set { sharing = value; }
        }
        
        /// <summary>
        /// The tag list stays one unsplit string, so any splitting into single tags is left to the
        /// caller.
        /// </summary>
        [DataMember(Name = "tag_list")]
        internal string TagList
        {
            get { return tag_list; }
            set { tag_list = value; }
        }
        
        [DataMember(Name = "permalink")]
        internal string Permalink
        {
            get { return permalink; }
            set { permalink = value; }
        }
        
        [DataMember(Name = "description")]
        internal string Description
        {
            get { return description; }
            set { description = value; }
        }
        
        /// <summary>
        /// For a missing key, the flags stay false, which cannot be told apart from an explicit
        /// false.
        /// </summary>
        [DataMember(Name = "streamable")]
        internal bool Streamable
        {
            get { return streamable; }
            set { streamable = value; }
        }
        
        [DataMember(Name = "downloadable")]
        internal bool Downloadable
        {
            get { return downloadable; }
            set { downloadable = value; }
        }
        
        [DataMember(Name = "genre")]
        internal string Genre
        {
            get { return genre; }
            set { genre = value; }
        }
        
        [DataMember(Name = "release")]
        internal string Release
        {
            get { return this.release; }
            set { this.release = value; }
        }
        
        [DataMember(Name = "purchase_url")]
        internal string PurchaseUrl
        {
            get { return purchase_url; }
            set { purchase_url = value; }
        }
        
        [DataMember(Name = "label_name")]
        internal string LabelName
        {
            get { return label_name; }
            set { label_name = value; }
        }
        
        [DataMember(Name = "type")]
        internal string Type
        {
            get { return type; }
            set { type = value; }
        }
        
        [DataMember(Name = "playlist_type")]
        internal string PlayListType
        {
            get { return playlist_type; }
            set { playlist_type = value; }
        }
        
        [DataMember(Name = "ean")]
        internal string EAN
        {
            get { return ean; }
            set { ean = value; }
        }
        
        [DataMember(Name = "title")]
        internal string Title
        {
            get { return title; }
            set { title = value; }
        }
        
        [DataMember(Name = "license")]
        internal string License
        {
            get { return license; }
            set { license = value; }
        }
        
        [DataMember(Name = "uri")]
        internal string Uri
        {
            get { return uri; }
            set { uri = value; }
        }
        
        [DataMember(Name = "permalink_url")]
        internal string PermalinkUrl
        {
            get { return this.permalink_url; }
            set { this.permalink_url = value; }
        }

        [DataMember(Name = "artwork_url")]
        internal string ArtworkUrl
        {
            get { return artwork_url; }
            set { artwork_url = value; }
        }
        
        /// <summary>
        /// The nested user object becomes an SCUser, and this stays null when the key is absent or
        /// null.
        /// </summary>
        [DataMember(Name = "user")]
        internal SCUser User
        {
            get { return user; }
            set { user = value;}
        }
        
        /// <summary>
        /// Tracks stays null, not an empty list, when the JSON has no tracks key, so iterating it
        /// without a check throws.
        /// </summary>
        [DataMember(Name = "tracks")]
        internal List<SCTrack> Tracks
        {
            get { return tracks; }
            set { tracks = value; }
        }
    }
}
