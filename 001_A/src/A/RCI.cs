using Pelvedor;

namespace A
{
	/// <summary>
	/// RCI.J is the name that copies of the framework in this folder give to
	/// <see cref="BasicExtensions"/>.OrWhenNullOrEmpty: the text, or the default when the text is empty.
	/// </summary>
	internal static class RCI
	{
		internal static string J(string str, string value)
		{
			return BasicExtensions.OrWhenNullOrEmpty(str, value);
		}
	}
}
