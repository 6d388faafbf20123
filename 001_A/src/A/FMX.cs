using System.Xml.Linq;

namespace A
{
	/// <summary>
	/// The xml parser under the name that CCD, a copy of Pelvedor.Logic.LogicEngine, gives it: X is
	/// Pelvedor.XmlParser.Parse (the element of a text, null when it cannot be parsed).
	/// </summary>
	internal static class FMX
	{
		internal static XElement X(string xml)
		{
			return Pelvedor.XmlParser.Parse(xml);
		}
	}
}
