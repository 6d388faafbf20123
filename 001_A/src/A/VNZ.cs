using System.Xml.Linq;

namespace A
{
	/// <summary>
	/// The xml parser under the name that RuleSet, a copy of Pelvedor.Logic.LogicEngine, gives it: H is
	/// Pelvedor.XmlParser.Parse (the element of a text, null when it cannot be parsed).
	/// </summary>
	internal static class VNZ
	{
		internal static XElement H(string xml)
		{
			return Pelvedor.XmlParser.Parse(xml);
		}
	}
}
