/*
 * A feed source registered through the ON attribute. CKN reads a setting from the item, or an
 * empty string when it is missing. RKN resolves that setting through LSL.N and builds a media RSS
 * request, or returns null when that fails.
 */
using System;
using System.IO;
using System.Net;
using Pelvedor;

namespace A
{
	[ON("Muziek", 3, "AudioRSS")]
	internal sealed class NVL : YPL<TCL>
	{
		public NVL()
		{
		}

		internal static NPL<string, string> IC = new NPL<string, string>(10, OJK.N(177669), string.Empty, (MemoryStream ss) =>
		{
			using (StreamReader reader = new StreamReader(ss))
			{
				return reader.ReadToEnd();
			}
		}, new TimeSpan(1, 0, 0), 8, null);

		protected override string CKN(GPL item)
		{
			string g = item[OJK.N(130505)];
			if (g == null)
			{
				g = "";
			}
			return g;
		}

		protected override TCL RKN(GPL item)
		{
			string dataUrl;
			if (LSL.N(this.CKN(item), out dataUrl, false, true))
			{
				// The request key and the key selector lambda both use the URL's hash code as
				// text, so they agree for one URL.
				return new ICL<BaseRssFeed<MediaRssChannel>, string, string>(new NetworkRequest(dataUrl, dataUrl.GetHashCode().ToString(), OJK.N(177638), (NetworkCredential)null, (WebHeaderCollection)null), NVL.IC, (NetworkRequest s) => s.Url.GetHashCode().ToString());
			}
			return null;
		}
	}
}
