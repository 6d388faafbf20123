using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="TextTemplate"/> under the name that other copies of the framework in this folder (LijstDetail_Fragment,
	/// LTU, DetailViewFragment, DataListController, XFT) give it (XEI is the same class under another copy's name).
	/// </summary>
	internal class BWT : TextTemplate
	{
		internal BWT(string template = null) : base(template)
		{
		}
	}
}
