using System;
using Foundation;

namespace FacebookModel
{
    /// <summary>
    /// An event of a page.
    /// </summary>
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Event
    {
        public string id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string start_time { get; set; }
        public string end_time { get; set; }
        public string timezone { get; set; }
        public string location { get; set; }
        public string ticket_uri { get; set; }
        public Venue venue { get; set; }
        public Place place { get; set; }
        public Cover cover { get; set; }
        public User owner { get; set; }

        /// <summary>
        /// The event as an events list entry, keyed as the other event sources key theirs: the
        /// start as PublishDateTime with its time in "Tijdstip", the end as "einddatum", the place
        /// as "Location" and Lat/Long.
        /// </summary>
        internal Pelvedor.CMSListContent ToCmsItem()
        {
            var item = new Pelvedor.CMSListContent
            {
                Name = name ?? string.Empty,
                Description = description ?? string.Empty,
                Url = string.IsNullOrEmpty(id) ? string.Empty : "https://www.facebook.com/events/" + id,
                ImageId = cover != null ? cover.source : null,
            };
            DateTimeOffset start;
            if (DateTimeOffset.TryParse(start_time, out start))
            {
                item.PublishDateTime = start.LocalDateTime;
                item.ExtraFields["Tijdstip"] = start.LocalDateTime.ToString();
            }
            DateTimeOffset end;
            if (DateTimeOffset.TryParse(end_time, out end))
                item.ExtraFields[Pelvedor.CMSListContent.CMS_END_DATETIME] = end.LocalDateTime;

            var where = place != null && place.location != null ? place.location : null;
            item.ExtraFields["Location"] = place != null ? place.name : location ?? string.Empty;
            if (where != null)
            {
                item.Lat = where.latitude;
                item.Long = where.longitude;
            }
            else if (venue != null)
            {
                item.Lat = venue.latitude;
                item.Long = venue.longitude;
            }
            if (!string.IsNullOrEmpty(ticket_uri))
                item.ExtraFields["Ticket Url"] = ticket_uri;
            return item;
        }
    }
}
