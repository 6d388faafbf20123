using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.TextTemplate under the names that copies of the framework in this folder give it: a template
	/// text whose placeholders PI fills from the given object (BuildText), as the framework's DataManager
	/// does for a caption with new TextTemplate(caption).BuildText(item).
	/// </summary>
	internal class CCI : TextTemplate
	{
		public CCI(string template = null)
			: base(template)
		{
		}
	}
}
