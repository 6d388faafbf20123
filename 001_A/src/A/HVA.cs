using System.Xml.Linq;

namespace A
{
	/// <summary>
	/// The copy's Pelvedor.Logic.Event: a statement list with a name and the type of event it handles (the
	/// element's "type" attribute); KBA keeps the top-level ones and runs them by name and type.
	/// </summary>
	internal class HVA : GVA
	{
		public string Type
		{
			get;
			private set;
		}

		public HVA(XElement element) : base(element)
		{
			this.Type = Pelvedor.XmlHelper.GetAttributeValues(element, "type", null);
		}
	}
}
