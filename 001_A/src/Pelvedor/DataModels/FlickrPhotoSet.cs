/*
 * Maps one Flickr photoset XML element for XmlSerializer. The id, image location parts, counts and
 * dates come from attributes, and the title and description come from child elements. Every value
 * is kept as the raw string with no conversion, including the photo and video counts and both
 * dates.
 */
using A;
using System;
using System.Xml.Serialization;

namespace Pelvedor.DataModels
{
	[Serializable]
	[Pelvedor.Preserve(AllMembers=true)]
	[XmlRoot("photoset", IsNullable=false)]
	public sealed class FlickrPhotoSet
	{
		[XmlAttribute("id")]
		public string ID
		{
			get;
			set;
		}

		[XmlAttribute("primary")]
		public string Primary
		{
			get;
			set;
		}

		[XmlAttribute("secret")]
		public string Secret
		{
			get;
			set;
		}

		[XmlAttribute("server")]
		public string Server
		{
			get;
			set;
		}

		[XmlAttribute("farm")]
		public string Farm
		{
			get;
			set;
		}

		[XmlAttribute("photos")]
		public string NumberOfPhotos
		{
			get;
			set;
		}

		[XmlAttribute("videos")]
		public string NumberOfVideos
		{
			get;
			set;
		}

		[XmlAttribute("date_create")]
		public string DateCreated
		{
			get;
			set;
		}

		[XmlAttribute("date_update")]
		public string DateUpdated
		{
			get;
			set;
		}

		[XmlElement("title")]
		public string Title
		{
			get;
			set;
		}

		[XmlElement("description")]
		public string Description
		{
			get;
			set;
		}
	}
}
