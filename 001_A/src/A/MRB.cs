/*
 * DataSet operations keyed by an AMWebservice: OC takes a DataSet with overwrite defaulting to
 * true; GC, DC and EC return DataSets from a JToken, a string or an XDocument; QC, KC, TC and SC
 * return a DataSet, DateTime, string and Boolean.
 */
using System;
using System.Data;
using Location = Android.Locations.Location;

using Android.Webkit;
using Pelvedor.DataModel;
using System.Xml;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Newtonsoft.Json.Linq;
using Android.Widget;

namespace A{
	internal interface MRB
	{
		void OC(DataSet data, AMWebservice feed, Boolean overwrite = true);
		DataSet GC(AMWebservice feed, JToken token);
		DataSet DC(AMWebservice feed, String content);
		DataSet EC(AMWebservice feed, System.Xml.Linq.XDocument document);
		void NC(AMWebservice feed);
		DataSet QC(AMWebservice feed);
		DataSet QC(AMWebservice feed, Boolean flag);
		DateTime KC(AMWebservice feed);
		String TC(AMWebservice feed);
		Boolean SC(AMWebservice feed);
	}
}
