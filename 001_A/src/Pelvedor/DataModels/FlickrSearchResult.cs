/*
 * Maps a paged Flickr result list: the paging attributes plus the repeated items.
 */
using A;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Pelvedor.DataModels
{
	[Serializable]
	[Pelvedor.Preserve(AllMembers=true)]
	[XmlRoot("photosets", IsNullable=false)]
	public sealed class FlickrSearchResult<T>
	{
		[XmlAttribute("page")]
		public int Page
		{
			get;
			set;
		}

		[XmlAttribute("pages")]
		public int Pages
		{
			get;
			set;
		}

		[XmlAttribute("perpage")]
		public int ItemsPerPage
		{
			get;
			set;
		}

		[XmlAttribute("total")]
		public int Total
		{
			get;
			set;
		}

		/// <summary>
		/// Both photo and photoset child elements land in ResultSet, so one type serves either kind
		/// of list.
		/// </summary>
		[XmlElement("photo")]
		[XmlElement("photoset")]
		public List<T> ResultSet
		{
			get;
			set;
		}
	}
}
