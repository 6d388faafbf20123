using System;
using Pelvedor.DataModel;
using System.Data;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace A
{
	/// <summary>
	/// V defaults to true in H; R is overloaded with and without a bool.
	/// </summary>
	internal interface WZA
	{
		void H(DataSet H, AMWebservice Y, bool V = true);
		DataSet Y(AMWebservice H, JToken Y);
		DataSet V(AMWebservice H, string Y);
		DataSet Q(AMWebservice H, XDocument Y);
		void U(AMWebservice H);
		DataSet R(AMWebservice H);
		DataSet R(AMWebservice H, bool Y);
		DateTime I(AMWebservice H);
		string N(AMWebservice H);
		bool D(AMWebservice H);
	}
}
