/*
 * Builds video sources from UStream channel URLs: the constructor settles a developer key, TFU
 * turns an item's URL field into a URL carrying that key, and CreateSource wraps it in a PLU over
 * a shared disk cache whose parse hooks turn fetched XML entries into USVideo objects.
 */
using A;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Pelvedor
{
    [NQH("VideoNew", 4, "UStream")]
	internal sealed class UstreamDataSource : FUH<SVU>
    {
		private string devKey;

        public UstreamDataSource()
        {
			DevKey = string.Empty;
			bool DefaultDevKey = false;

			try {
				var k = WVU.MitaDex.PU.VisualRoot.Children.FirstOrDefault
  				    (i => i.Widget == QCU.O);
				// A missing root child or an empty DevelopersKey triggers the fallback key; a
				// configured key that trims to empty does not, so DevKey stays empty.
				if (k == null || string.IsNullOrEmpty(k["DevelopersKey"])) 
					DefaultDevKey = true;
				else
					DevKey = SPU.amv (k ["DevelopersKey"]).Trim ();
			} catch {
				DefaultDevKey = true;
			}

			if (string.IsNullOrEmpty (DevKey)) {
				if (DefaultDevKey) {
					VLU.UH ("no Personalisation.DevelopersKey!", new object[0]);
					DevKey = KFP.U(578112);
				}
			}
        }

		static readonly PSH<string, string> cache = new PSH<string, string>(string.Empty, new WWH<string, string>(ISH.H), (SWH<string, string>)null, Path.Combine (FSU.Current.BaseDir, "UstreamCache"));

		internal string DevKey {
			get{ return devKey; } 
			set { devKey = value; }
		}

        protected override string DFU(DMU item)
        {
			return item["StreamTitle"];
        }

        protected override SVU TFU(DMU item)
        {
            return CreateSource(this.ParseUstreamChannelName(item[KFP.U(102369)]));
        }

		string ParseUstreamChannelName(string url)
		{
			if (string.IsNullOrEmpty (url))
				return null;

			if (url.StartsWith ("UC"))
				url = "/channel/" + url;

			// Collapses a trailing run of slashes, each optionally followed by one digit or plus
			// sign, into a single slash, so /channel/x/5 becomes /channel/x/.
			url = Regex.Replace(url, @"(/[\d+]?)+$", @"/");
			var key = string.Format ("devKey={0}", DevKey);
			// Non-API URLs get devKey placed first in the query, so a?b=1 becomes a?devKey=K&b=1,
			// while an API URL only has its existing devKey values replaced.
			if (url.IndexOf ("api.ustream.tv", StringComparison.OrdinalIgnoreCase) < 0) {
				int pos = url.IndexOf ('?');
				if (pos < 0)
					url += string.Concat ("?", key);
				else
					url = url.Insert (pos + 1, key + "&");
			} else {
				url = url = Regex.Replace (url, @"devKey=[^&]+", string.Format ("devKey={0}", DevKey));
			}
			return url;
		}

		SVU CreateSource(string url)
		{
		    if (string.IsNullOrEmpty(url)) 
				return null;

			// The cache key and the file name both come from the URL's hash code, so equal URLs
			// share one cache entry.
			var source = new PLU<ParsedDataList<COP>, string, string>(
				cache, new ZSH(url.GetHashCode().ToString(),
					url,
					string.Format(url.GetHashCode().ToString()+".json"),
					"UstreamCache"));

			source.ParseHandler         = DoParseMetaData;
			source.ParseDataAsListDelegate = ParseDataAsList<COP>;
		    return source;
		}

		List<DataType> ParseDataAsList<DataType>(Type targetType, ParsedDataList<DataType> data)
		{
			if (data == null)
				return null;
			return (data.Data);
		}

		ParsedDataList<COP> DoParseMetaData(string input)
        {
			if (string.IsNullOrEmpty (input))
				return null; 

			var rdoc = AKU.H(input);
			if (rdoc == null)
				return null;

			var xdocuments = rdoc.DescendantsAndSelf("entry");
			if (xdocuments != null)
			{
				// When entries hold content children, those become the video elements; otherwise
				// each entry itself is passed to USVideo.
				var content = xdocuments.ToList().Elements(XName.Get("content")).ToList();

				var result = new ParsedDataList<COP>();
				result.Data = (content.Count < 1 ? xdocuments.ToList() : content).Select(x2 => new LFP<XElement, COP>(x2, new Pelvedor.USVideo(x2))).Select(value => value.video).ToList();
				return result;
			}
			return null;
		}
    }

	internal sealed class ParsedDataList<T>
	{
		internal List<T> Data { get; set; }
	}
}
