/*
 * XML serialization classes for a Last.fm events reply, read with XmlSerializer. The root lfm
 * element holds a status attribute and one events element; events carries the artist name as an
 * attribute and repeats event elements, each with artists, a venue, images and tags. A venue nests
 * a location whose geo point, with its lat and long elements, sits in the WGS84 position namespace
 * rather than the default one. Preserve(AllMembers = true) keeps the members from being removed by
 * the Xamarin linker, which reflection-based deserialization needs.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Foundation;

using Newtonsoft.Json;
using System.Drawing;
using System.IO;
using Android.Content;
using Android.OS;
using Stream = System.IO.Stream;

using Android.Locations;

namespace Pelvedor.DataModels
{
	[Serializable]
	[XmlRoot("lfm", IsNullable = false)]
	[Preserve(AllMembers = true)]
	public class LastFMResult
	{
		/// <summary>
		/// Has no XML attribute, so XmlSerializer maps it to a child element named Title by
		/// default.
		/// </summary>
		public string Title { get; set; }

		[XmlAttribute(AttributeName = "status")]
        public string Status { get; set; }

        [XmlElement(ElementName = "events")]
		public LastFMEventsData ResultWrapper { get ; set; }
	}
	
	[Serializable]
	[XmlRoot("events", IsNullable = false)]
	[Preserve(AllMembers = true)]
	public class LastFMEventsData
	{
		[XmlAttribute(AttributeName = "artist")]
		public string ArtistName { get; set; }

		/// <summary>
		/// XmlElement on a list means the event elements sit directly under events, with no extra
		/// wrapper element.
		/// </summary>
		[XmlElement(ElementName = "event")]
		public List<LastFMEventData> Events { get; set; }
	}
	
	[Serializable]
	[XmlRoot("event", IsNullable = false)]
	[Preserve(AllMembers = true)]
	public class LastFMEventData
	{
		[XmlElement(ElementName = "id")]
		public string Id { get; set; }
		
		[XmlElement(ElementName = "title")]
		public string Title { get; set; }

        [XmlElement(ElementName = "startDate")]
        public string StartDate { get; set; }
		
		/// <summary>
		/// Only the artist elements go into the list; the headliner, whom the reply names among the
		/// artists as well, is not told apart after deserializing.
		/// </summary>
		[XmlArray(ElementName = "artists")]
        [XmlArrayItem(ElementName = "artist")]
        public List<string> Artists { get; set; }

        [XmlElement(ElementName = "venue")]
		public LastFMArtistVenue Venue { get; set; }
		
		[XmlElement(ElementName = "description")]
		public string Description { get; set; }
		
		/// <summary>
		/// Image is read as a repeated element, so each entry holds a size attribute with its URL
		/// text.
		/// </summary>
		[XmlElement(ElementName = "image")]
		public List<LastFMImages> Images { get; set; }
		
		/// <summary>
		/// Matches a tag element directly under event, unlike Tags, which reads tag elements inside
		/// the tags wrapper; the two do not share elements.
		/// </summary>
		[XmlElement(ElementName = "tag")]
		public string EventTag { get; set; }
		
		[XmlElement(ElementName = "url")]
		public string Url { get; set; }
		
		[XmlElement(ElementName = "website")]
		public string Website { get; set; }
		
		[XmlElement(ElementName = "tickets")]
		public string Tickets { get; set; }

        [XmlArray(ElementName = "tags")]
        [XmlArrayItem(ElementName = "tag")]
        public List<string> Tags { get; set; }
	}

	[Serializable]
	[XmlRoot("venue", IsNullable = false)]
	[Preserve(AllMembers = true)]
	public class LastFMArtistVenue
	{
		[XmlElement(ElementName = "id")]
		public string Id { get; set; }

		[XmlElement(ElementName = "name")]
		public string VenueName { get; set; }
		
		[XmlElement(ElementName = "location")]
		public LastFMVenueLocation Location { get; set; }
		
		[XmlElement(ElementName = "url")]
		public string Url { get; set; }
		
		[XmlElement(ElementName = "website")]
		public string Website { get; set; }
		
		[XmlElement(ElementName = "phonenumber")]
		public string PhoneNumber { get; set; }
	}
	
	/// <summary>
	/// XmlRoot only matters when this type is the document root; nested inside a venue, it is read
	/// from the location element named on its property.
	/// </summary>
	[Serializable]
	[XmlRoot("venue", IsNullable = false)]
	[Preserve(AllMembers = true)]
	public class LastFMVenueLocation
	{
		[XmlElement(ElementName = "city")]
		public string City { get; set; }
		
		[XmlElement(ElementName = "country")]
		public string Country { get; set; }
		
		[XmlElement(ElementName = "street")]
		public string Street { get; set; }
		
		[XmlElement(ElementName = "postalcode")]
		public string PostalCode { get; set; }

        /// <summary>
        /// The point element must carry the WGS84 namespace to match; an unqualified point is
        /// skipped and GeoLocation stays null.
        /// </summary>
        [XmlElement(ElementName = "point", Namespace = "http://www.w3.org/2003/01/geo/wgs84_pos#")]
		public GeoInfo GeoLocation { get; set; }
	}
	
	[Serializable]
	public class GeoInfo
	{
		[XmlElement(ElementName = "lat", Namespace = "http://www.w3.org/2003/01/geo/wgs84_pos#")]
		public string Lattitude { get; set; }
		[XmlElement(ElementName = "long", Namespace = "http://www.w3.org/2003/01/geo/wgs84_pos#")]
		public string Longitude { get; set; }
	}
	
	[Serializable]
	[XmlRoot("image", IsNullable = false)]
	[Preserve(AllMembers = true)]
	public class LastFMImages
	{
		/// <summary>
		/// XmlText takes the element's text content, the image URL, while the size attribute tells
		/// the variants apart.
		/// </summary>
		[XmlText]
		public string Url { get; set; }
		[XmlAttribute(AttributeName = "size")]
		public string Size { get; set; }
	}
}
