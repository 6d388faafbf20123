using System.Xml.Linq;

namespace A
{
	/// <summary>
	/// J(element, name, default, optional) is XmlHelper.GetAttributeValue under the name that GooglePhoto
	/// (A/instagram.core.cs, a copy of the framework's FeedPhoto) reads its caption by.
	/// </summary>
	internal static partial class NDL
	{
		internal static string J(XElement element, string attributeName, string defaultValue, bool optional)
		{
			return global::Pelvedor.XmlHelper.GetAttributeValue(element, attributeName, defaultValue, optional);
		}
	}
}
