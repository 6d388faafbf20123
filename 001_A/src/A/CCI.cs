using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.TextTemplate under the name that copies of the framework in this folder give it: a template
	/// text whose placeholders BuildText fills from the given object.
	/// </summary>
	internal class CCI : TextTemplate
	{
		public CCI(string template = null)
			: base(template)
		{
		}
	}
}
