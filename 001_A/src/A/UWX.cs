using System.Xml.Linq;

namespace A
{
	/// <summary>
	/// The xml helpers under the name that copies of the framework in this folder (SRX, CCD, CrossRestHelper) give
	/// <see cref="Pelvedor.XmlHelper"/>: X is Deserialze (xml text to an object).
	/// </summary>
	internal static class UWX
	{
		internal static T X<T>(string input)
		{
			return Pelvedor.XmlHelper.Deserialze<T>(input);
		}
	}
}
