using System.Xml.Linq;
using Pelvedor;

namespace A
{
	/// <summary>
	/// NDL.I with an element: <see cref="XmlHelper.GetAttributeValue"/> (FlickrPhotoLoader, the twin of FlickrManager,
	/// reads the user's id so).
	/// </summary>
	internal static partial class NDL
	{
		internal static string I(XElement input, string attributeName, string defaultValue, bool optional)
		{
			return XmlHelper.GetAttributeValue(input, attributeName, defaultValue, optional);
		}
	}
}
