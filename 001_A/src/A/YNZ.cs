using System.Xml.Linq;

namespace A
{
	/// <summary>
	/// Pelvedor.XmlHelper under the name that RuleSet, a copy of Pelvedor.Logic.LogicEngine, gives it: Z is
	/// GetAttributeValues (an attribute of an element, or the default when it is missing).
	/// </summary>
	internal static class YNZ
	{
		internal static string Z(XElement input, string attributeName, string defaultValue = "")
		{
			return Pelvedor.XmlHelper.GetAttributeValues(input, attributeName, defaultValue);
		}
	}
}
