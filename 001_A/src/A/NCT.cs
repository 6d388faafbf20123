/*
 * Each member takes an AMWebservice. V, C and J return a DataSet given a JToken, a string or an
 * XDocument. Y's bool O defaults to true.
 */
using System;
using Pelvedor;
using Pelvedor.DataModel;
using Android.Net;
using System.Data;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace A
{
	internal interface NCT
	{
		void Y(DataSet H, AMWebservice T, bool O = true);
		DataSet V(AMWebservice H, JToken T);
		DataSet C(AMWebservice H, string T);
		DataSet J(AMWebservice H, XDocument T);
		void N(AMWebservice H);
		DataSet R(AMWebservice H);
		DataSet R(AMWebservice H, bool T);
		DateTime Z(AMWebservice H);
		string I(AMWebservice H);
		bool W(AMWebservice H);
	}
}
