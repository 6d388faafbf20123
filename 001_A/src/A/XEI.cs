using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="TextTemplate"/> under the name that copies of the framework in this folder (NAI, QKU) give it.
	/// </summary>
	internal class XEI : TextTemplate
	{
		internal XEI(string template = null) : base(template)
		{
		}
	}
}
