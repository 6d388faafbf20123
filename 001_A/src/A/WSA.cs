using System.Xml.Linq;

namespace A
{
	/// <summary>
	/// The xml helpers under the name that copies of the framework in this folder (LWA, KBA, QTA, Pelvedor's DAN) give
	/// <see cref="Pelvedor.XmlHelper"/>: J is Deserialze (xml text to an object).
	/// </summary>
	internal static class WSA
	{
		internal static T J<T>(string input)
		{
			return Pelvedor.XmlHelper.Deserialze<T>(input);
		}
	}
}
