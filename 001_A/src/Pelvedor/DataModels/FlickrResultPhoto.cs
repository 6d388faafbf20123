/*
 * Maps one Flickr photo XML element and builds image addresses by formatting its farm, server, id
 * and secret.
 */
using A;
using System;
using System.Xml.Serialization;

namespace Pelvedor.DataModels
{
	[Serializable]
	[Pelvedor.Preserve(AllMembers=true)]
	[XmlRoot("photo", IsNullable=false)]
	public sealed class FlickrResultPhoto
	{
		[XmlAttribute("id")]
		public string ID
		{
			get;
			set;
		}

		[XmlAttribute("owner")]
		public string Owner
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

		[XmlAttribute("title")]
		public string Title
		{
			get;
			set;
		}

		/// <summary>
		/// XmlSerializer reads these flags as xs:boolean, so each attribute must be true, false, 1
		/// or 0.
		/// </summary>
		[XmlAttribute("ispublic")]
		public bool IsPublic
		{
			get;
			set;
		}

		[XmlAttribute("isfriend")]
		public bool IsFriend
		{
			get;
			set;
		}

		[XmlAttribute("isfamily")]
		public bool IsFamily
		{
			get;
			set;
		}

		public string ImageUrl
		{
			get
			{
                // A FormatException from the pattern propagates here, whereas ThumbUrl catches it
                // and returns an empty string.
                return string.Format(VSC.A(419353), this.Farm, this.Server, this.ID, this.Secret);
			}
		}

		public string ThumbUrl
		{
			get
			{
				try
				{
                    return string.Format(VSC.A(419547), this.Farm, this.Server, this.ID, this.Secret);
				}
				catch
				{
                    return string.Empty;
				}
			}
		}
	}
}
