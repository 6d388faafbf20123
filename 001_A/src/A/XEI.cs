using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="TextTemplate"/> under the name that copies of the framework in this folder (NAI, QKU) give
	/// it: GU fills the template's placeholders from an object, as <see cref="TextTemplate.BuildText"/>.
	/// </summary>
	internal class XEI : TextTemplate
	{
		internal XEI(string template = null) : base(template)
		{
		}
	}
}
