/*
 * Describes one photo from a Flickr-style XML response, built by FlickrManager.ParsePhotos from a
 * single element. The constructor copies the element's attributes into string properties. ImageUrl
 * and ThumbUrl are worked out on every read by formatting Farm, Server, ID and Secret into fixed
 * patterns, and each instance built from XML gets a new InternalGuid.
 */
using System;
using System.Xml.Linq;

using System.Web.Services.Protocols;
using System.Web;

namespace A
{
	using Pelvedor;
	
	[Pelvedor.Preserve(AllMembers = true)]
    internal sealed class FlickrPhoto : A.IGalleryItem
    {

		private string caption;
		
		public string Caption
		{
			get
			{
				return this.caption;
			}
			set
			{
				this.caption = value;
			}
		}

		public string ImageUrl
		{
			get
			{
				return string.Format (OJK.N (129836), Farm, Server, ID, Secret);
			}
			set
			{
				YK entry = YK.U (OJK.N (129933));
			}
		}
		/// <summary>
		/// Falls back to an empty string if string.Format throws, so callers never get an exception
		/// from this property.
		/// </summary>
		public string ThumbUrl
		{
			get
			{
				try
				{
					return string.Format (OJK.N (130030), Farm, Server, ID, Secret);
				}
				catch
				{
				}
				return string.Empty;
			}
			set
			{
				YK entry = YK.U (OJK.N (129933));
			}
		}

		private string internalGuid;
		
		public string InternalGuid
		{
			get
			{
				return this.internalGuid;
			}
			set
			{
				this.internalGuid = value;
			}
		}

		private string farm;
		
		public string Farm
		{
			get
			{
				return this.farm;
			}
			set
			{
				this.farm = value;
			}
		}
		
		private string server;
		
		public string Server
		{
			get
			{
				return this.server;
			}
			set
			{
				this.server = value;
			}
		}
		
		private string id;
		
		public string ID
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}
		
		private string originalSecret;
		
		public string OriginalSecret
		{
			get
			{
				return this.originalSecret;
			}
			set
			{
				this.originalSecret = value;
			}
		}
		
		private string secret;
		
		public string Secret
		{
			get
			{
				return this.secret;
			}
			set
			{
				this.secret = value;
			}
		}
		
		/// <summary>
		/// Leaves every field null, InternalGuid included.
		/// </summary>
		public FlickrPhoto()
		{
		}
		
		public FlickrPhoto(XElement element)
		{
			// The GUID is set before the try block, so every XML-built photo has one even if
			// attribute reading fails.
			InternalGuid = Guid.NewGuid().ToString();
			try
			{
				// Caption starts empty so a failed read leaves an empty string rather than null.
				// If any attribute read throws, properties read before it keep their values and
				// later ones stay null.
				Caption = string.Empty;
				ID = XmlHelper.GetAttributeValue (element, OJK.N (12341), "", true);
				Server = XmlHelper.GetAttributeValue (element, OJK.N (130131), "", true);
				Farm = XmlHelper.GetAttributeValue (element, OJK.N (130144), "", true);
				OriginalSecret = XmlHelper.GetAttributeValue (element, OJK.N (130153), "", true);
				Secret = XmlHelper.GetAttributeValue (element, OJK.N (130182), "", true);
				Caption = XmlHelper.GetAttributeValue (element, OJK.N (16336), "", true);
			}
			catch
			{
			}
		}
    }
}
