using System;
using System.Xml.Linq;

namespace A
{
	internal interface IBY
	{
		string H { get; set; }
		int Y { get; set; }
		string V { get; set; }
		DateTime Q { get; set; }
		string U { get; set; }
		string R { get; set; }
		IBY I(XElement H);
	}
}
