/*
 * Holds the layout settings read from XML attributes, a version number and a maximum width; the
 * parameterless constructor gives version 1 and width 320.
 */
using System;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Android.Provider;

namespace A
{
	internal sealed class ORI
	{
		public ORI()
		{
			this.Version = 1;
			this.MaxWidth = 320f;
		}

		public ORI(XElement element)
		{
			this.Version = global::MitaDex.Global.DBInt(Pelvedor.XmlHelper.GetAttributeValues(element, WEB.U(246001), WEB.U(84296)));
			this.MaxWidth = global::MitaDex.Global.DBInt(Pelvedor.XmlHelper.GetAttributeValues(element, WEB.U(138022), WEB.U(246016)));
		}

		public int Version { get; private set; }
		public float MaxWidth { get; private set; }

		/// <summary>
		/// True for every version up to 3, including the default version 1.
		/// </summary>
		public bool I {
			get { return this.Version <= 3; }
		}
	}
}
