using System.Xml.Serialization;
using System.Xml.Schema;
using System.Web;
using Pelvedor.DataModel;

namespace A
{
	/// <summary>
	/// Five-state enum with implicit values 0 to 4.
	/// </summary>
	internal enum GQE
	{
		I,
		W,
		V,
		J,
		Q
	}
}
