using System;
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
		void H(DataSet H, BJH Y, bool V = true);
		DataSet Y(BJH H, JToken Y);
		DataSet V(BJH H, string Y);
		DataSet Q(BJH H, XDocument Y);
		void U(BJH H);
		DataSet R(BJH H);
		DataSet R(BJH H, bool Y);
		DateTime I(BJH H);
		string N(BJH H);
		bool D(BJH H);
	}
}
