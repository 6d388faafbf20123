/*
 * Holds a layout version and maximum width, either defaulted or read from XML attributes, for the
 * settings readers built on them.
 */
using System.Xml.Linq;

namespace A
{
	internal sealed class LWA
	{
		private int version;
		private float maxWidth;
		
		public LWA()
		{
			Version = 1;
			MaxWidth = 320;
		}

		public LWA(XElement element)
		{
			// Each value is read from any of the listed attribute names through XmlHelper and
			// converted with DBInt.
			Version = global::MitaDex.Global.DBInt(Pelvedor.XmlHelper.GetAttributeValues(element, "mode", "version"));
			MaxWidth = global::MitaDex.Global.DBInt(Pelvedor.XmlHelper.GetAttributeValues(element, "dipregularscreenwidth", "grootteregulierescreenbreedte"));
		}
		
		public int Version
		{
			get
			{
				return version;
			}
			private set
			{
				version = value;
			}
		}
		
		public float MaxWidth
		{
			get
			{
				return maxWidth;
			}
			private set
			{
				maxWidth = value;
			}
		}

		/// <summary>
		/// Legacy means versions up to and including 3.
		/// </summary>
		public bool IsLegacyVersion
		{
			get
			{
				return Version <= 3;
			}
		}
	}
}
