using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="TextTemplate"/> under the name that other copies of the framework in this folder (LijstDetail_Fragment,
	/// LTU, DetailViewFragment, DataListController, XFT) give it: ZJ fills the template's placeholders from an object,
	/// as <see cref="TextTemplate.BuildText"/> (XEI is the same class under another copy's names).
	/// </summary>
	internal class BWT : TextTemplate
	{
		internal BWT(string template = null) : base(template)
		{
		}
	}
}
