using System;
using System.Data;
using Location = Android.Locations.Location;

using Android.Webkit;
using Pelvedor.Services.Rss;
using System.Xml;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Newtonsoft.Json.Linq;
using Android.Widget;

namespace A{
	internal interface MRB
	{
		/// <summary>
		/// overwrite defaults to true for callers that omit it.
		/// </summary>
		void OC(DataSet data, OFB feed, Boolean overwrite = true);
		/// <summary>
		/// GC, DC and EC each build a DataSet for a feed, from JSON, raw text or an XML document.
		/// </summary>
		DataSet GC(OFB feed, JToken token);
		DataSet DC(OFB feed, String content);
		DataSet EC(OFB feed, System.Xml.Linq.XDocument document);
		void NC(OFB feed);
		DataSet QC(OFB feed);
		DataSet QC(OFB feed, Boolean flag);
		DateTime KC(OFB feed);
		String TC(OFB feed);
		Boolean SC(OFB feed);
	}
}
