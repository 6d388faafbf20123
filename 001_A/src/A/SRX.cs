/*
 * Holds document-wide settings: a Version, which selects HRX and FJX parsing rules, and a maximum
 * width. By default these are version 1 and width 320; from XML, each comes from the first of two
 * attribute names.
 */
using System.Xml.Linq;

namespace A
{
	internal sealed class SRX
	{
		private int version;

		private float maxWidth;

		public int Version {
			get {
				return version;
			}
			private set {
				version = value;
			}
		}

		public float MaxWidth {
			get {
				return maxWidth;
			}
			private set {
				maxWidth = value;
			}
		}

		public bool C {
			get {
				return Version <= 3;
			}
		}

		public SRX()
		{
			Version = 1;
			MaxWidth = 320f;
		}

		public SRX(XElement element)
		{
			Version = global::MitaDex.Global.DBInt(Pelvedor.XmlHelper.GetAttributeValues(element, HNB.D(97937), HNB.D(3026)));
			MaxWidth = global::MitaDex.Global.DBInt(Pelvedor.XmlHelper.GetAttributeValues(element, HNB.D(49965), HNB.D(97952)));
		}
	}
}
