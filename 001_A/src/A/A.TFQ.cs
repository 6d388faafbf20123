/*
 * Declares a form field exposing validity, title, size, type name and keyed values.
 */
using Pelvedor;

namespace A
{
	internal interface IFormField
	{
		bool IsValid { get; }
		string Title { get; }
		int Width { get; }
		int Height { get; }
		string FieldType { get; }
		object GetValue(string key);
	}
}
