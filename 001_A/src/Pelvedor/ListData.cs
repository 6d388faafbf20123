/*
 * Holds a list layout's version and maximum width, which default to 1 and 320 whether the object
 * is built empty or from XML lacking those attributes.
 */
using System;
using System.Xml.Linq;

namespace Pelvedor
{
	internal sealed class ListData
	{
		public ListData()
		{
			Version = 1;
			MaxWidth = 320;
		}
		public ListData(XElement xml)
		{
			Version = ValueConverter.IntTryParse(XmlHelper.GetAttribute(xml, "version", "1"));
			MaxWidth = ValueConverter.IntTryParse(XmlHelper.GetAttribute(xml, "maxwidth", "320"));
		}

		private int _version;
		public int Version
		{
			get { return _version; }
			private set { _version = value; }
		}

		private float _maxWidth;
		public float MaxWidth
		{
			get { return _maxWidth; }
			private set { _maxWidth = value; }
		}
		public bool IsBugFix
		{
			// Version 3 or lower, including the default 1, gives true, and 4 gives false.
			get { return Version <= 3; }
		}
	}
}
