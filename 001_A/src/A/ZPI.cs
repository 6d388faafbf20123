using System.Xml.Linq;

namespace A
{
	/// <summary>
	/// The xml helpers under the name that copies of the framework in this folder (ListRssItem, ORI, RssContentModuleProvider, NWI, Pelvedor's DFI) give
	/// <see cref="Pelvedor.XmlHelper"/>: N is Deserialze (xml text to an object).
	/// </summary>
	internal static class ZPI
	{
		internal static T N<T>(string input)
		{
			return Pelvedor.XmlHelper.Deserialze<T>(input);
		}
	}
}
