using System.Xml.Linq;

namespace A
{
	/// <summary>
	/// The xml parser under the name that KBA, the copy of Pelvedor.Logic.LogicEngine, gives it: J is
	/// Pelvedor.XmlParser.Parse (the element of a text, null when it cannot be parsed).
	/// </summary>
	internal static class LSA
	{
		internal static XElement J(string xml)
		{
			return Pelvedor.XmlParser.Parse(xml);
		}
	}
}
