/*
 * Builds an object from an XML element: a fresh identifier, a caption, and two image addresses
 * read from nested elements and attributes.
 */
using System;
using System.Xml.Linq;
using XB;
using A;

namespace A
{
	[EY(AllMembers = true)]
	sealed class HTC : CTC
	{
		private string imageUrl;
		private string thumbUrl;
		public String ImageUrl
		{
			get { return imageUrl; }
			set { imageUrl = value; }
		}
		public String ThumbUrl
		{
			get { return thumbUrl; }
			set { thumbUrl = value; }
		}
		private string caption;
		public String Caption
		{
			get { return caption; }
			set { caption = value; }
		}

		private string internalGuid;
		public String InternalGuid
		{
			get { return internalGuid; }
			set { internalGuid = value; }
		}

		public HTC(XElement element)
		{
			// Set before the try block, so each instance gets an identifier even when parsing
			// fails.
			InternalGuid = Guid.NewGuid().ToString();
			try
			{
				Caption = NGC.A(element, CED.A(67712), "", true);

				#region images

				// Nested null checks leave ThumbUrl null rather than throwing when any level is
				// missing.
				if (element.Element(CED.A(482517)) != null)
				{
					if (element.Element(CED.A(482517)).Element(CED.A(482540)) != null)
					{
						if (element.Element(CED.A(482517)).Element(CED.A(482540)).Attribute(CED.A(85621)) != null)
						{
							ThumbUrl = element.Element(CED.A(482517)).Element(CED.A(482540))
								.Attribute(CED.A(85621)).Value;
						}
					}
				}

				if (element.Element(CED.A(95684)) != null)
				{
					if (element.Element(CED.A(95684)).Attribute(CED.A(168650)) != null)
					{
						ImageUrl = element.Element(CED.A(95684)).Attribute(CED.A(168650)).Value;
					}
				}

				#endregion

			}
			catch (Exception ex)
			{
#pragma warning disable 168
				// The exception is handed to YPC.A and not rethrown, so construction finishes with
				// whatever was set before the failure.
				YPC dip = YPC.A(ex);
#pragma warning restore 168
			}
		}
	}
}
