/*
 * Data contracts for one BandsInTown event record: the root object carries the event's own fields
 * plus a list of artists and a single venue. Each DataMember name gives the key that the property
 * is read from and written under. Almost every value, including coordinates and times, is kept as
 * text, so any parsing is left to whoever reads the object.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pelvedor.DataModels
{
    [System.Serializable]
    [DataContract(Name = "Artist")]
    class BandsInTownArtist
    {
        [DataMember(Name = "image_url")]
        internal string image_url { get; set; }
        [DataMember(Name = "name")]
        internal string name { get; set; }
        [DataMember(Name = "mbid")]
        internal string mbid { get; set; }
        [DataMember(Name = "facebook_tour_dates_url")]
        internal string facebook_tour_dates_url { get; set; }
        [DataMember(Name = "thumb_url")]
        internal string thumb_url { get; set; }
    }
    [System.Serializable]
    [DataContract(Name = "Venue")]
    class BandsInTownVenue
    {
        [DataMember(Name = "city")]
        internal string city { get; set; }
        [DataMember(Name = "name")]
        internal string name { get; set; }
        /// <summary>
        /// Latitude and longitude stay strings here, so numeric use needs a parse by the caller.
        /// </summary>
        [DataMember(Name = "latitude")]
        internal string latitude { get; set; }
        [DataMember(Name = "region")]
        internal string region { get; set; }
        [DataMember(Name = "country")]
        internal string country { get; set; }
        [DataMember(Name = "longitude")]
        internal string longitude { get; set; }
    }
    [System.Serializable]
    [DataContract(Name = "RootObject")]
    class BandsInTownRootObject
    {
        internal BandsInTownRootObject()
        {
        }
        /// <summary>
        /// Nothing here initializes the list, so it stays null when the key is absent.
        /// </summary>
        [DataMember(Name = "artists")]
        internal List<BandsInTownArtist> artists { get; set; }
        [DataMember(Name = "formatted_datetime")]
        internal string formatted_datetime { get; set; }
        [DataMember(Name = "ticket_type")]
        internal string ticket_type { get; set; }
        [DataMember(Name = "formatted_location")]
        internal string formatted_location { get; set; }
        [DataMember(Name = "title")]
        internal string title { get; set; }
        [DataMember(Name = "name")]
        internal string name { get; set; }
        [DataMember(Name = "facebook_share_url")]
        internal string facebook_share_url { get; set; }
        [DataMember(Name = "ticket_status")]
        internal string ticket_status { get; set; }
        [DataMember(Name = "id")]
        internal string id { get; set; }
        /// <summary>
        /// Typed as object rather than string, so whatever value shape the key holds, including
        /// null, is accepted as it is.
        /// </summary>
        [DataMember(Name = "description")]
        internal object description { get; set; }
        [DataMember(Name = "venue")]
        internal BandsInTownVenue venue { get; set; }
        [DataMember(Name = "facebook_rsvp_url")]
        internal string facebook_rsvp_url { get; set; }
        [DataMember(Name = "on_sale_datetime")]
        internal string on_sale_datetime { get; set; }
        /// <summary>
        /// datetime and formatted_datetime are separate keys, both held as raw text; nothing here
        /// converts either to a DateTime.
        /// </summary>
        [DataMember(Name = "datetime")]
        internal string datetime { get; set; }
        [DataMember(Name = "ticket_url")]
        internal string ticket_url { get; set; }
    }
}
