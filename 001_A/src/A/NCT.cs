using System;
using Pelvedor;
using Android.Net;
using System.Data;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace A
{
	internal interface NCT
	{
		/// <summary>
		/// O defaults to true.
		/// </summary>
		void Y(DataSet H, BXT T, bool O = true);
		/// <summary>
		/// V, C and J build a DataSet from JSON, a string, and XML respectively.
		/// </summary>
		DataSet V(BXT H, JToken T);
		DataSet C(BXT H, string T);
		DataSet J(BXT H, XDocument T);
		void N(BXT H);
		DataSet R(BXT H);
		/// <summary>
		/// R has an extra bool variant.
		/// </summary>
		DataSet R(BXT H, bool T);
		DateTime Z(BXT H);
		string I(BXT H);
		bool W(BXT H);
	}
}
